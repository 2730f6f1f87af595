using UnityEngine;

namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// A wrapped outlet that behaves more like the default one.
    /// </summary>
    public class LSLOutlet : ILSLOutlet
    {
        /// <summary>
        /// The inner outlet.
        /// </summary>
        private Internal.LSL.liblsl.StreamOutlet m_outlet;

        /// <summary>
        /// Initialize a new instance of <see cref="LSLOutlet"/>.
        /// </summary>
        /// <param name="streamInfo">The stream info with which this object will be initialized.</param>
        public LSLOutlet(Internal.LSL.liblsl.StreamInfo streamInfo)
        {
            // A liblsl outlet becomes visible to resolvers on the network as soon as it is
            // constructed.
            m_outlet = new Internal.LSL.liblsl.StreamOutlet(streamInfo);
        }

        /// <summary>
        /// Write the Vector2 in the LSL outlet.
        /// </summary>
        /// <param name="value">The vector to write.</param>
        public void Write(Vector2 value)
        {
            // Every sample carries exactly two float values (x, y), so the stream info should
            // declare two channels. A new array is allocated per call.
            m_outlet.push_sample(new float[] { value.x, value.y });
        }
    }
}
