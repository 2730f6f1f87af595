using BestHTTP.SignalR.Messages;
using BestHTTP.Extensions;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// params lets server-call arguments arrive as a single array.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    /// <summary>
    /// Each progress report arrives with the original message, so it can be matched to the call
    /// that started it.
    /// </summary>
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);

    /// <summary>
    /// A hub method's result should be received.
    /// </summary>
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);

    /// <summary>
    /// Called when the server was unable to handle the method call, fails to send back the ResultMessage or when the HTTPRequest finishes with an error or times out.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
    /// <summary>
    /// Receives the whole method-call message rather than unpacked arguments.
    /// </summary>
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
}
