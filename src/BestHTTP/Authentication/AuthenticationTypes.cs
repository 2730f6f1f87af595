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
