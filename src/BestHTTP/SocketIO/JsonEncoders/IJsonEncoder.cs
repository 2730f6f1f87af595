using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    /// <summary>
    /// Works on lists of values, unlike the SignalR encoder, which decodes to a dictionary.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Converts an object to its Json representation.
        /// </summary>
        string Encode(List<object> obj);

        /// <summary>
        /// Converts a string to its object representation.
        /// </summary>
        List<object> Decode(string json);
    }
}
