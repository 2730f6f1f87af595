namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// The part of every answer that tells whether the request succeeded.
    /// </summary>
    [System.Serializable]
    internal class ResponseData
    {
        public DataArcade.ErrorCodes error_code;
        public string error;
    }
}
