namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// Identifiers of the logged events.
    /// </summary>
    public enum EventID
    {
        /// <summary>
        /// Numbering starts at 1, so no event uses 0. The explicit values stay fixed if members are
        /// reordered.
        /// </summary>
        GameSessionStart = 1,
        GameSessionEnd = 2,
        LevelStart = 3,
        LevelEnd = 4,
        Pause = 5,
        Resume = 6,
        GameClick = 7,
        UIClick = 8,
    }
}
