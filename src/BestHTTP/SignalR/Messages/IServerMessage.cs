using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        /// <summary>
        /// Identifies which MessageTypes kind this message is.
        /// </summary>
        MessageTypes Type { get; }

        /// <summary>
        /// This function will be called with the parsed data portion of the message.
        /// </summary>
        void Parse(object data);
    }
}
