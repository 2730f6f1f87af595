/*
 * Declares the terms a SignalR connection works with: the transport that carries it, the protocol
 * version, the kind of each HTTP request it makes, and its connection states. It also declares the
 * callback signatures for connecting, closing, errors, state changes, non-hub data and request
 * preparation.
 */
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.JsonEncoders;

using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;
using BestHTTP.Logger;
using BestHTTP.Extensions;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// The transport that is connected.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// The major version of the library.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// The byte backing keeps each version to one byte, with Protocol_2_0 as 0.
        /// </summary>
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }

    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    /// <summary>
    /// The handler gets the request type together with the request, so it can treat each kind of
    /// request differently.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
