using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered from most verbose to silent, All (0) to None (5). Inserting a level renumbers the
    /// ones after it.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// All vebose information.
        /// </summary>
        All,

        /// <summary>
        /// Informational messages.
        /// </summary>
        Information,

        /// <summary>
        /// Warnings.
        /// </summary>
        Warning,

        /// <summary>
        /// Recoverable errors that doesn't stop the application from working correctly.
        /// </summary>
        Error,

        /// <summary>
        /// Exceptions.
        /// </summary>
        Exception,

        /// <summary>
        /// Not logs any message.
        /// </summary>
        None
    }
}
