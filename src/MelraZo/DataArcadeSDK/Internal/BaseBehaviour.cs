using UnityEngine;

namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// The base of the SDK's behaviours: logging through Debug, each line with the log prefix.
    /// </summary>
    public abstract class BaseBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Gets the log prefix.
        /// </summary>
        protected virtual string LogPrefix { get { return "[DataArcade] "; } }

        protected internal void Log(string message)
        {
            Debug.Log(LogPrefix + message);
        }

        protected internal void LogF(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        protected internal void LogError(string message)
        {
            Debug.LogError(LogPrefix + message);
        }

        protected internal void LogErrorF(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }
    }
}
