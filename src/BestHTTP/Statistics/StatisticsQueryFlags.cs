using System;

namespace BestHTTP.Statistics
{
    /// <summary>
    /// Flags to select which statistics to collect.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 0x01,
        Cache = 0x02,
        Cookies = 0x04,
        /// <summary>
        /// All sets every bit, so it also covers flags added later in the unused bits.
        /// </summary>
        All = 0xFF
    }
}
