namespace BestHTTP.Authentication
{
    /// <summary>
    /// The type of an authentication-entry.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown is 0, so default(AuthenticationTypes) means no scheme has been chosen. The
        /// explicit values keep Basic and Digest stable.
        /// </summary>
        Unknown = 0,
        Basic = 1,
        Digest = 2
    }
}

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
