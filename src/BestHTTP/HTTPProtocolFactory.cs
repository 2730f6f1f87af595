using BestHTTP.Logger;

namespace BestHTTP
{
    /// <summary>
    /// Identifies the supported protocols by the plugin.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// No information is available about the protocol.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The protocol is an HTTP/1-1 protocol. Can be used for proxy connections.
        /// </summary>
        HTTP,

        /// <summary>
        /// The protocol is the WebSocket protocol. https://tools.ietf.org/html/rfc6455
        /// </summary>
        WebSocket,

        /// <summary>
        /// The protocol is the ServerSentEvents (EventSource) protocol. https://www.w3.org/TR/2009/WD-eventsource-20090421/
        /// </summary>
        ServerSentEvents
    }

    /// <summary>
    /// A protocol that handles its events on the main thread.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Lets the owner tell whether this protocol has finished.
        /// </summary>
        bool IsClosed { get; }
        /// <summary>
        /// Per the interface summary, events are handled on the main thread, so handlers may use
        /// Unity objects.
        /// </summary>
        void HandleEvents();
    }
}
