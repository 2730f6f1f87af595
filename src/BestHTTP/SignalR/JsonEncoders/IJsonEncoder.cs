using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Decodes to a dictionary, unlike the Socket.IO encoder, which works on lists of values.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Encodes an object to a Json string.
        /// </summary>
        string Encode(object obj);

        /// <summary>
        /// Decodes a Json message. Must return a Key-Value collection.
        /// </summary>
        IDictionary<string, object> DecodeMessage(string json);
    }
}
