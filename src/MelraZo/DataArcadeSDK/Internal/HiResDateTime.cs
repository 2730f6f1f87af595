using System;

namespace MelraZo.DataArcadeSDK.Internal
{
    internal static class HiResDateTime
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Gets the time now, in seconds since the Unix epoch.
        /// </summary>
        public static double UnixTimestamp
        {
            get { return (DateTime.UtcNow - UnixEpoch).TotalSeconds; }
        }
    }
}
