using System;

using BestHTTP.SignalR.Messages;
using BestHTTP.Extensions;

namespace BestHTTP.SignalR.Hubs
{
    public interface IHub
    {
        /// <summary>
        /// Reference to the connection so the clients can send messages to the server.
        /// </summary>
        Connection Connection { get; set; }
        void Close();

        void OnMessage(IServerMessage msg);
        void OnMethod(MethodCallMessage msg);
        /// <summary>
        /// Ids are unsigned 64-bit, the same type as IHubMessage.InvocationId.
        /// </summary>
        bool HasSentMessageId(UInt64 id);
        /// <summary>
        /// This function will be called when the client calls a function on the hub.
        /// </summary>
        bool Call(ClientMessage msg);
    }
}
