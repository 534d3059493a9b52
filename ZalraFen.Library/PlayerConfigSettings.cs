/*
 * Holds the player settings received from the server. When the server asks for a different player
 * version, it runs an external bootstrapper to upgrade. SaveConfigSettings copies a Device's
 * configuration into the properties, fills in defaults for the time server and the synchronization
 * mode, and compares the desired version with the running one. SetCurrentManifest later records a
 * manifest and its version, which SaveConfigSettings resets to 0. Server addresses come from the
 * injected IAppConfig; logging and application paths come from the shared ZalrafenStateManager
 * instance.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

using ZalraFen.Library.Resources;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library
{
    public class PlayerConfigSettings
    {
        private IAppConfig appConfig;

        public PlayerConfigSettings(IAppConfig appConfig)
        {
            this.appConfig = appConfig;
            // DeviceKey starts at 0 and changes only through its setter. UpgradeVersion passes
            // whatever value it holds to the bootstrapper.
            this.DeviceKey = 0;
        }

        public long DeviceId { get; set; }

        // device key should be retrieved from Config parameters or from local storage
        public long DeviceKey { get; set; }

        public string DeviceName { get; set; }

        public long ConfigVersion { get; set; }

        public int DownloadIntervalSmall { get; set; }

        public int DownloadInterval { get; set; }

        public int ZoneId { get; set; }

        public string ZoneName { get; set; }

        public int SiteId { get; set; }

        public string SiteName { get; set; }

        public long ManifestVersion { get; set; }

        public bool SynchronizedPlayback { get; set; }

        public SynchronizationMode SynchronizationMethod { get; set; }

        public int SignageRotation { get; set; }

        public bool DownloadProgressBar { get; set; }

        public bool ErrorMarker { get; set; }

        public bool StatisticsOverlay { get; set; }

        public bool DiagnosticsOverlay { get; set; }

        /// <summary>
        /// Only SaveConfigSettings sets this, and it never leaves it blank.
        /// </summary>
        public string NtpServer { get; private set; }

        public Manifest Manifest { get; set; }

        public Uri ZalrafenServerUri() { return this.appConfig.ZalraFenUri(); }

        public Uri RuntimeConfigurationUri() { return this.appConfig.ConfigurationUri(); }

        public void SaveConfigSettings(Device device)
        {
            if (device == null) { throw new ArgumentNullException("device"); }

            this.DeviceId = device.Configuration.DeviceId;
            this.DeviceName = device.Configuration.DeviceName;
            this.ConfigVersion = device.Configuration.ConfigVersion;
            this.DownloadInterval = device.Configuration.DownloadInterval;
            this.ZoneId = device.Configuration.ZoneId;
            this.ZoneName = device.Configuration.ZoneName;
            this.SiteId = device.Configuration.SiteId;
            this.SiteName = device.Configuration.SiteName;
            // ManifestVersion stays 0 until SetCurrentManifest stores a manifest's version.
            this.ManifestVersion = 0;
            // These flags arrive as integers, and only exactly 1 turns a feature on, so values
            // such as 2 or -1 count as off.
            this.DownloadProgressBar = device.Configuration.ShowProgress == 1;
            this.ErrorMarker = device.Configuration.ErrorMarker == 1;
            this.StatisticsOverlay = device.Configuration.ShowStats == 1;
            this.DiagnosticsOverlay = device.Configuration.DebugToast == 1;
            // Set to false here, then recomputed below from the parsed synchronization mode.
            this.SynchronizedPlayback = false;
            this.SignageRotation = device.Configuration.Rotation;

            this.NtpServer = device.Configuration.TimeSync;
            // A null, empty or whitespace TimeSync falls back to the time.windows.com NTP server.
            if (string.IsNullOrWhiteSpace(this.NtpServer))
            {
                this.NtpServer = "time.windows.com";
            }

            var syncMode = SynchronizationMode.None;
            // TryParse also accepts numeric strings. On failure it overwrites syncMode with the
            // enum's zero value, which is not necessarily the None set above, and the failure is
            // logged.
            if (!Enum.TryParse(device.Configuration.SynchronizationMethod, out syncMode))
            {
                ZalrafenStateManager.Instance.LogError(Resources.Resources.SynchParseError);
            }

            this.SynchronizationMethod = syncMode;
            // Playback counts as synchronized for every mode except None.
            this.SynchronizedPlayback = (syncMode != SynchronizationMode.None);

            // setup version - if it's for different version, then
            // we need to get the new version to upgrade

            string currentPlayerVersion = ZalrafenStateManager.Instance.ApplicationConfiguration.PlayerVersion;

            // An empty desired version means no upgrade. The comparison ignores case:
            // WinXP.1.2.3.4 against a running winxp.1.2.3.4 is a match, while winxp.1.2.3.5 starts
            // the upgrader.
            if (!string.IsNullOrWhiteSpace(device.Configuration.DesiredPlayerVersion) &&
                !device.Configuration.DesiredPlayerVersion.Equals(currentPlayerVersion, StringComparison.OrdinalIgnoreCase))
            {
                // The upgrade runs synchronously, so SaveConfigSettings returns only after the
                // bootstrapper exits or fails to start.
                this.UpgradeVersion(device.Configuration.DesiredPlayerVersion);
            }
        }

        /// <summary>
        /// When the manifest is set through this method, ManifestVersion is kept equal to that
        /// manifest's version.
        /// </summary>
        public void SetCurrentManifest(Manifest manifest)
        {
            if (manifest == null) { throw new ArgumentNullException("manifest"); }

            this.Manifest = manifest;
            this.ManifestVersion = manifest.Version;
        }

        /// <summary>
        /// Never throws: every failure inside, such as a missing bootstrapper, is caught and
        /// logged.
        /// </summary>
        private void UpgradeVersion(string desiredVersion)
        {
            try
            {
                string message;

                // desiredVersion has to be something like "winxp.1.2.3.4" for this to work

                if (string.IsNullOrWhiteSpace(desiredVersion) ||
                    !desiredVersion.StartsWith("win", StringComparison.OrdinalIgnoreCase) ||
                    desiredVersion.IndexOfAny(new[] { '"', ' ', '\t', '\r', '\n' }) >= 0)
                {
                    // Versions that do not start with win, or that contain quotes or whitespace,
                    // are rejected before they reach the command line, where such characters would
                    // split or break the argument list.
                    message = string.Format(CultureInfo.InvariantCulture, ZalraFen.Library.Resources.Resources.UnexpectedVersion, desiredVersion);
                    ZalrafenStateManager.Instance.LogWarning(message);
                    return;
                }

                message = string.Format(CultureInfo.InvariantCulture, ZalraFen.Library.Resources.Resources.StartingUpgrader, desiredVersion);
                ZalrafenStateManager.Instance.LogWarning(message);

                string currentExeFullPath = ZalrafenStateManager.Instance.ApplicationConfiguration.CurrentExeFullPath;
                string bootstrapperExe = Path.Combine(ZalrafenStateManager.Instance.ApplicationConfiguration.UpgraderFolder, "ZalraFen.Bootstrap.exe");

                // Arguments are joined by spaces in a fixed order: version, device id, device key,
                // the quoted configuration URI, and the quoted path of the running executable. An
                // example is: winxp.1.2.3.4 42 0 "uri" "path", followed by a trailing space.
                StringBuilder argumentBuilder = new StringBuilder();
                argumentBuilder.AppendFormat("{0} ", desiredVersion);
                argumentBuilder.AppendFormat("{0} ", this.DeviceId);
                argumentBuilder.AppendFormat("{0} ", this.DeviceKey);
                argumentBuilder.AppendFormat("\"{0}\" ", this.RuntimeConfigurationUri());
                argumentBuilder.AppendFormat("\"{0}\" ", currentExeFullPath);

                // The bootstrapper must be in the configured upgrader folder under the fixed name
                // ZalraFen.Bootstrap.exe.
                var processInfo = new ProcessStartInfo(bootstrapperExe);
                processInfo.Arguments = argumentBuilder.ToString();
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;

                var process = Process.Start(processInfo);
                // Blocks the calling thread until the bootstrapper finishes.
                process.WaitForExit();

                // A nonzero exit code is logged as an error and is not retried.
                if (process.ExitCode != 0)
                {
                    message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.ErrorCodeFromUpgrader, process.ExitCode);
                    ZalrafenStateManager.Instance.LogError(message);
                }
            }
            catch (Exception ex)
            {
                ZalrafenStateManager.Instance.Logger.LogError(ex);
            }
        }
    }
}
