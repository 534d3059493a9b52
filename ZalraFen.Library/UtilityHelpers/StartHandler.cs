namespace ZalraFen.Library.UtilityHelpers
{
    using System;

    /// <summary>
    /// Reads the player's command line, as a Windows screensaver host, the launcher or a restart give it:
    /// /s runs as a screensaver, /c asks for settings (there are none) and /p asks for a preview (not offered),
    /// both ending the player; anything else, such as nothing or /restart&lt;pid&gt;, runs it normally.
    /// </summary>
    public class StartHandler
    {
        private bool warnAboutScreenSaverConfig;
        private bool shouldProceed = true;
        private bool runAsScreenSaver;

        public void ProcessCommandLine(string[] args)
        {
            // A null or empty args gives an empty string, which matches no prefix, so the player
            // runs normally.
            var first = args != null && args.Length > 0 ? args[0].Trim() : string.Empty;
            // Prefix and case-insensitive, so "/S" and "/s:1234" count too.
            this.runAsScreenSaver = first.StartsWith("/s", StringComparison.OrdinalIgnoreCase);
            this.warnAboutScreenSaverConfig = first.StartsWith("/c", StringComparison.OrdinalIgnoreCase);
            // /c and /p both stop the player; only /c asks for the settings warning.
            this.shouldProceed = !this.warnAboutScreenSaverConfig && !first.StartsWith("/p", StringComparison.OrdinalIgnoreCase);
        }

        public bool GetWarnAboutScreenSaverConfig()
        {
            return this.warnAboutScreenSaverConfig;
        }

        public bool GetShouldProceed()
        {
            return this.shouldProceed;
        }

        public bool GetRunAsScreenSaver()
        {
            return this.runAsScreenSaver;
        }
    }
}
