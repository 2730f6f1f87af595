namespace MelraZo.DataArcadeSDK
{
    /// <summary>
    /// Data that can be written into a log entry.
    /// </summary>
    public interface ILogData
    {
        /// <summary>
        /// Convert the data to a string for the given timestamp.
        /// </summary>
        /// <param name="timestamp">The timestamp of the entry.</param>
        string ToString(double timestamp);
    }
}
