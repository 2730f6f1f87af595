using UnityEngine;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// An outlet that can receive samples.
    /// </summary>
    public interface ILSLOutlet
    {
        /// <summary>
        /// Write the Vector2 in the LSL outlet.
        /// </summary>
        /// <param name="value">The vector to write.</param>
        void Write(Vector2 value);
    }
}
