using System;

namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// Represents a Hub-message. Should return the Id of the hub invocation.
    /// </summary>
    public interface IHubMessage
    {
        /// <summary>
        /// Uses the same UInt64 type that IHub.HasSentMessageId takes.
        /// </summary>
        UInt64 InvocationId { get; }
    }
}
