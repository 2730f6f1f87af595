/*
 * Defines the lifecycle states an EventSource moves through and the callback signatures it raises
 * for messages, errors, retries, named events and state changes.
 */
namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Possible states of an EventSource object.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }

    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    /// <summary>
    /// Unlike the other callbacks, this one returns a bool, so the handler hands a value back to
    /// its caller.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
