namespace BestHTTP.Forms
{
    /// <summary>
    /// Automatic is the first member, so it is 0 and the default for an unset field. Pick Unity
    /// only when the WWWForm has already set Content-Type.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// The plugin will autodetect form's use by scaning the fields of the form for BinaryData fields. If it doesn't find any then it will use UrlEncoded 
        /// usage if it does then it will switch to Multipart usage. 
        /// </summary>
        Automatic,

        /// <summary>
        /// In this use case the data will be an Url encoded string passed to the server in the request's body.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Full multipart usage with headers, and boundary between fields.
        /// </summary>
        Multipart,

        /// <summary>
        /// Unity's WWWForm generated forms. When using this option the form already set the correct ContentType header.
        /// </summary>
        Unity
    }
}
