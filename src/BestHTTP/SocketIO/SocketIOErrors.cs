namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Possible error codes reported by a Socket.IO server or by the plugin.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// Only UnknownTransport is numbered explicitly. The rest follow as 1 to 6, so inserting a
        /// member renumbers those after it.
        /// </summary>
        UnknownTransport = 0,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User,
        Custom
    }
}
