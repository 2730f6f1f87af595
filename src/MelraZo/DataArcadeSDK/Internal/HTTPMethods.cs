namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// Available HTTP Methods.
    /// </summary>
    internal enum HTTPMethods : byte
    {
        /// <summary>
        /// These values match BestHTTP.HTTPMethods in order, so a numeric cast between the two
        /// keeps the method.
        /// </summary>
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5,
    }
}
