using System;
using System.Collections.Generic;

namespace ZalraFen.Library.EventLogging
{
    /// <summary>
    /// Logs the player's events and keeps the latest of each kind for the diagnostics.
    /// </summary>
    public interface IEventLogger
    {
        /// <summary>
        /// In EventLogger, each collection is a read-only copy, oldest first.
        /// </summary>
        IReadOnlyCollection<string> ErrorMessages { get; }

        IReadOnlyCollection<string> WarningMessages { get; }

        IReadOnlyCollection<string> InformationMessages { get; }

        IReadOnlyCollection<string> DiagnosticMessages { get; }

        /// <summary>
        /// In EventLogger, every LogError overload sets the state manager's error marker, even for
        /// null or empty input.
        /// </summary>
        void LogError(string message, Exception exception);

        void LogError(Exception exception);

        void LogError(string message);

        void LogWarning(string message);

        void LogWarning(string message, Exception exception);

        void LogInformation(string message);

        void LogDebug(string debugInfo);
    }
}
