using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Type of a received server message.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Keep alive message.
        /// </summary>
        KeepAlive,

        /// <summary>
        /// Non-hub mesages. The parsed data is JSon encoded by the server.
        /// </summary>
        Data,

        /// <summary>
        /// More than one messages packed together to a single string.
        /// </summary>
        Multiple,

        /// <summary>
        /// A method result from a hub method.
        /// </summary>
        Result,

        /// <summary>
        /// A method failed from a hub method or our method call request.
        /// </summary>
        Failure,

        /// <summary>
        /// A new method called by the server on one of the hubs that the client connected to.
        /// </summary>
        MethodCall,

        /// <summary>
        /// A progress report by the server for a method called by the client.
        /// </summary>
        Progress
    }
}
