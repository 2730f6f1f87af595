namespace BestHTTP
{
    /// <summary>
    /// Available HTTP Methods.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Will send a normal HTTP GET request.
        /// </summary>
        Get = 0,
        /// <summary>
        /// Will send a normal HTTP HEAD request.
        /// </summary>
        Head,
        /// <summary>
        /// Will send a normal HTTP POST request.
        /// </summary>
        Post,
        /// <summary>
        /// Will send a normal HTTP PUT request.
        /// </summary>
        Put,
        /// <summary>
        /// Will send a normal HTTP DELETE request.
        /// </summary>
        Delete,
        /// <summary>
        /// Will send a normal HTTP PATCH request.
        /// </summary>
        Patch
    }
}
