using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Interface to receive heartbeat updates.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// This function will be called on the heartbeat thread.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
