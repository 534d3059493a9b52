namespace ZalraFen.Library.BusinessObjects
{
    #region References

    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Text;

    #endregion

    /// <summary>
    /// This is kind of utility class that prepares the request
    /// query string.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", 
        "SA1602:EnumerationItemsMustBeDocumented", 
        Justification = "Reviewed. Suppression is OK here since it's obvious.")]
    public sealed class Request
    {
        #region Constructors and Destructors

        /// <summary>
        /// Prevents a default instance of the <see cref="Request"/> class from being created.
        /// </summary>
        private Request()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the internet address.
        /// </summary>
        /// <value>The internet address.</value>
        public static string InternetAddress
        {
            get
            {
                return InternetAddressField;
            }
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Gets the current time in seconds.
        /// </summary>
        /// <value>The current time in seconds.</value>
        private static int CurrentTimeInSeconds
        {
            get
            {
                DateTime currentTime = DateTime.Now;
                return ((currentTime.Hour * 60) + currentTime.Minute) * 60 +
                    currentTime.Second;
            }
        }

        /// <summary>
        /// Gets the up time of the machine.
        /// </summary>
        /// <value>The up time of the machine.</value>
        private static long UpTime
        {
            get
            {
                using (var ctrSystemUpTime =
                    new PerformanceCounter("System", "System Up Time"))
                {
                    ctrSystemUpTime.NextValue();
                    return Convert.ToInt64(ctrSystemUpTime.NextValue());
                }
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Creates the configuration retrieval request.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>Gets the request query string.</returns>
        public static string CreateConfigRetrievalRequest(
            PlayerConfigSettings configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            string request = string.Empty;
            if (configuration.DeviceId <= 0)
            {
                request = string.Format(CultureInfo.InvariantCulture,
                "{0}?action=config&device_id=0&device_key={1}",
                configuration.RuntimeConfigurationUri().ToString(),
                    configuration.DeviceKey);
            }
            else
            {
                int diskInfo = Convert.ToInt32((100D * drive.TotalFreeSpace) /
                   drive.TotalSize);
                var parameters = new StringBuilder();
                parameters.Append("action=config");
                parameters.Append("&device_id=" + configuration.DeviceId);
                parameters.Append("&device_key=" + configuration.DeviceKey);
                parameters.Append("&config_version=" + configuration.ConfigVersion);
                parameters.Append("&intip=" + InternetAddress);
                parameters.Append("&mac=" + MacAddress);
                parameters.Append("&uptime=" + UpTime);
                parameters.Append("&temp=-274");
                parameters.Append("&localtime=" + CurrentTimeInSeconds);
                parameters.Append("&content_ver=" + configuration.ManifestVersion);
                parameters.Append("&disk=" + diskInfo);
                parameters.Append("&mem_total=-1");
                parameters.Append("&mem_free=-1");
                parameters.Append("&mem_max=-1");
                parameters.Append("&mem_ctrl_dalvik=-1");
                parameters.Append("&mem_ctrl_native=-1");
                parameters.Append("&mem_app_dalvik=-1");
                parameters.Append("&mem_app_native=-1");
                parameters.Append("&app_version=" +
                    ZalrafenStateManager.Instance.ApplicationConfiguration.PlayerVersion);

                request = string.Format(CultureInfo.InvariantCulture,
                "{0}?{1}",
                configuration.RuntimeConfigurationUri().ToString(),
                    parameters.ToString());
            }

            return request;
        }

        /// <summary>
        /// Creates the manifest download request.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="forceNewManifest">if set to <c>true</c> [force new manifest].</param>
        /// <returns>Gets the request query string.</returns>
        public static string CreateManifestDownloadRequest(
            PlayerConfigSettings configuration, bool forceNewManifest)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            var parameters = new StringBuilder();
            parameters.Append("device_id=" + configuration.DeviceId);
            parameters.Append("&device_key=" + configuration.DeviceKey);
            parameters.Append("&action=manifest");
            parameters.Append("&zoneid=" + configuration.ZoneId);
            long manifestVersion = forceNewManifest ? 0 : configuration.ManifestVersion;
            parameters.Append("&version=" + manifestVersion);

            string request = string.Format(CultureInfo.InvariantCulture,
                "{0}?{1}",
                configuration.RuntimeConfigurationUri().ToString(),
                    parameters.ToString());

            return request;
        }

        /// <summary>
        /// Creates the file download request.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="type">The type.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>The request string.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// configuration or type is passed null
        /// </exception>
        public static string CreateFileDownloadRequest(PlayerConfigSettings configuration,
            string type, string fileName)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type");
            }

            var parameters = new StringBuilder();
            parameters.Append("device_id=" + configuration.DeviceId);
            parameters.Append("&device_key=" + configuration.DeviceKey);

            if (type.Equals("slice", StringComparison.OrdinalIgnoreCase))
            {
                parameters.Append("&action=sliceinfo");
            }
            else {
                parameters.Append("&action=file");
            }

            parameters.Append("&type=" + type);
            parameters.Append("&name=" + Uri.EscapeDataString(fileName));

            string request = string.Format(CultureInfo.InvariantCulture,
                "{0}?{1}",
                configuration.RuntimeConfigurationUri().ToString(),
                    parameters.ToString());

            return request;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the drive info.
        /// </summary>
        private static DriveInfo GetDriveInfo()
        {
            string drivePathInfo = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location).Substring(0, 1);
            return new DriveInfo(drivePathInfo);
        }

        /// <summary>
        /// Gets the internet address.
        /// </summary>
        /// <returns>Gets the ip address from the host.</returns>
        private static string GetInternetAddress()
        {
            string localIpAddress = string.Empty;
            IPAddress[] ipHostInfo = Dns.GetHostAddresses(Dns.GetHostName());
            IPAddress ipAddress = ipHostInfo.FirstOrDefault(a =>
                a.AddressFamily == AddressFamily.InterNetwork);
            if (ipAddress != null)
            {
                localIpAddress = ipAddress.ToString();
            }

            return localIpAddress;
        }

        /// <summary>
        /// Gets the mac address.
        /// </summary>
        /// <returns>Gets the mac address.</returns>
        private static string GetMacAddress()
        {
            string macAddress = string.Empty;
            System.Net.NetworkInformation.NetworkInterface networkInterface =
                System.Net.NetworkInformation.NetworkInterface.
                GetAllNetworkInterfaces().FirstOrDefault();
            if (networkInterface != null)
            {
                macAddress = networkInterface.GetPhysicalAddress().ToString();
            }

            return macAddress;
        }
        #endregion
        private static readonly string MacAddress = GetMacAddress();

        private static readonly string InternetAddressField = GetInternetAddress();

        private static DriveInfo drive = GetDriveInfo();
    }
}
