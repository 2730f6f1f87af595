namespace BestHTTP
{
    /// <summary>
    /// Notifies its observers when the connection is recycled.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
