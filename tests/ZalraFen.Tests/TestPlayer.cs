using System;
using System.IO;
using System.Linq;
using ZalraFen.Library;

namespace ZalraFen.Tests
{
    /// <summary>
    /// The library's state manager as the tests share it: the settings of a player whose folders are in a folder of
    /// the tests' own (the test host is no player exe, so the App.config reading cannot run here), through the
    /// state manager's own hook for them.
    /// </summary>
    internal static class TestPlayer
    {
        public static readonly string Folder = TestSupport.NewFolder();
        public static readonly LocalOptions Options = new LocalOptions("localhost:1", "api/device");
        private static readonly object Gate = new object();

        public static ZalrafenStateManager Instance
        {
            get
            {
                // The mocks are set again before every read, under one lock, so that no two reads
                // through this property interleave setting and reading.
                lock (Gate)
                {
                    ZalrafenStateManager.SetUnitTestMocks(new Settings(), Options);
                    return ZalrafenStateManager.Instance;
                }
            }
        }

        /// <summary>Hides the forms the tests showed, so that they take no keys meant for a player the next tests run.</summary>
        public static void HideForms()
        {
            // Copied to a list first, so the loop does not enumerate OpenForms itself while the
            // forms change.
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                form.Hide();
            }
        }

        public static string Content(params string[] parts)
        {
            return Path.Combine(TestSupport.Repo("stubs", "ZalraFenServer", "Content"), Path.Combine(parts));
        }

        private class Settings : IAppConfig
        {
            public bool DisableDownload { get { return true; } }
            public string CurrentExeFolder { get { return Folder; } }
            /// <summary>
            /// The Bootstrap gets this path as the program to restart;
            /// ANewDesiredVersionStartsTheBootstrap expects it in the Bootstrap's log.
            /// </summary>
            public string CurrentExeFullPath { get { return typeof(TestPlayer).Assembly.Location; } }
            /// <summary>
            /// The folders end with "/", so a file name joined to them by plain concatenation lands
            /// inside the folder.
            /// </summary>
            public string PrimaryFilesFolder { get { return Path.Combine(Folder, "Data") + "/"; } }
            public string PrimaryReferenceFilesFolder { get { return Path.Combine(Folder, "Data", "Reference") + "/"; } }
            public string SecondaryFilesFolder { get { return Path.Combine(Folder, "Data", "Media") + "/"; } }
            public string ImagesFolder { get { return Path.Combine(Folder, "Images") + "/"; } }
            public string UpgraderFolder { get { return Path.Combine(Folder, "Upgrader") + "/"; } }
            /// <summary>
            /// Differs from 'win2.7.6', the desired version the upgrade test sets.
            /// </summary>
            public string PlayerVersion { get { return "win2.7.5"; } }
            public int Limit { get { return 5; } }
            public string FontName { get { return "DejaVu Sans"; } }
            public float FontSize { get { return 12; } }
            public int SleepTime { get { return 3600000; } }
            public string ScreenshotFile { get { return "screenshot.png"; } }
            public string DiagnosticsFile { get { return "diagnostics.html"; } }
            public float OverlayScalingFactor { get { return 0.5f; } }
            public int WebLoadTimeInterval { get { return 1; } }
            public bool EnableWebpageLayer { get { return false; } }
            public int TouchDuplicateTolerance { get { return 5; } }
            public int TimedActionTolerance { get { return 16; } }
            public int DownloadIntervalSmall { get { return 5; } }
            public Uri ZalraFenUri() { return Options.GetServerUri(); }
            public Uri ConfigurationUri() { return Options.GetConfigurationUri(); }
        }
    }
}
