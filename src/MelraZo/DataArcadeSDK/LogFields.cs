namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// Field names used in log entries.
    /// </summary>
    internal static class LogFields
    {
        /// <summary>
        /// Changing any value changes the key that every reader of these log entries must expect.
        /// </summary>
        public const string EventId = "event_id";
        public const string LevelTime = "level_time";
        public const string Level = "level";
        public const string Data = "data";
        public const string Timestamp = "timestamp";
    }
}
