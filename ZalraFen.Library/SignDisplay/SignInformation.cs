using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Globalization;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The Sign Diagnostic information
    /// </summary>
    internal class SignInformation
    {
        private DateTime processLastUpdated = DateTime.Now;
        private Process currentProcess = Process.GetCurrentProcess();

        /// <summary>
        /// Gets the diagnostics text.
        /// </summary>
        /// <returns>The Messages requested.</returns>
        public static string GetDiagnosticsText()
        {
            IReadOnlyCollection<string> messages = ZalrafenStateManager.Instance.Logger.DiagnosticMessages;
            StringBuilder behindData = new StringBuilder();
            foreach (string message in messages)
            {
                // Each message ends with a line break, and an empty collection gives an empty
                // string.
                behindData.Append(message).AppendLine();
            }

            return behindData.ToString();
        }

        /// <summary>
        /// Gets the statistics text.
        /// </summary>
        /// <param name="frameRate">The frame rate.</param>
        /// <returns>A string that will be displayed in front of the current sign display.</returns>
        public string GetStatisticsText(int frameRate)
        {
            DateTime stopTime = DateTime.Now;
            TimeSpan span = stopTime.Subtract(processLastUpdated);
            // Process values such as WorkingSet64 are cached once read, so a fresh Process is
            // fetched at most once per second to keep the memory figure current without querying
            // every frame.
            if (span.TotalMilliseconds > 1000)
            {
                currentProcess = Process.GetCurrentProcess();
                processLastUpdated = DateTime.Now;
            }

            // Integer division truncates to whole megabytes, e.g. 157,286,400 bytes gives 150.
            long workingSetMem = currentProcess.WorkingSet64 / 1024 / 1024;
            string statisticsText = string.Format(CultureInfo.InvariantCulture, "Device ID: {0}\r\nFPS: {1}\r\nMemory: {2} Mb", ZalrafenStateManager.Instance.Configuration.DeviceName, frameRate, workingSetMem);
            return statisticsText;
        }

    }
}
