using UnityEngine;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// A null outlet implementation.
    /// </summary>
    public class LSLNullOutlet : ILSLOutlet
    {
        /// <summary>
        /// Write the Vector2 in the LSL outlet.
        /// </summary>
        /// <param name="value">The vector to write.</param>
        public void Write(Vector2 value)
        {
            // Do nothing.
        }
    }
}
