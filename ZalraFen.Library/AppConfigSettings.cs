using System.IO;
using System.Windows.Forms;
using ZalraFen.Library.Resources;

namespace ZalraFen.Library
{
    #region References

    using System;
    using System.Configuration;
    using System.Globalization;
    using System.Reflection;

    #endregion

    /// <summary>
    /// This holds the attributes of the configuration file
    /// </summary>
    public static class AppConfigSettings
    {
        #region Fields

        /// <summary>
        /// Download flag
        /// </summary>
        private static bool disableDownload;

        /// <summary>
        /// The current exe path
        /// </summary>
        private static string currentExeFolder;

        /// <summary>
        /// The current exe full path
        /// </summary>
        private static string currentExeFullPath;

        /// <summary>
        /// The primary files folder
        /// </summary>
        private static string primaryFilesFolder;

        /// <summary>
        /// The primary reference files folder
        /// </summary>
        private static string primaryReferenceFilesFolder;

        /// <summary>
        /// The secondary files folder
        /// </summary>
        private static string secondaryFilesFolder;

        /// <summary>
        /// The images folder
        /// </summary>
        private static string imagesFolder;
        
        /// <summary>
        /// The upgrader folder
        /// </summary>
        private static string upgraderFolder;

        /// <summary>
        /// The local Options file name.
        /// </summary>
        private static string localOptionsFile;

        /// <summary>
        /// The default zalrafen server name.
        /// </summary>
        private static string defaultZalraFenServerName;

        /// <summary>
        /// The zalrafen configuration URI.
        /// </summary>
        private static string relativeConfigUri;

        /// <summary>
        /// The zalrafen player version.
        /// </summary>
        private static string playerVersion;

        /// <summary>
        /// The slice limit
        /// </summary>
        private static int limit;

        /// <summary>
        /// Name of the font.
        /// </summary>
        private static string fontName;

        /// <summary>
        /// The size of the font.
        /// </summary>
        private static float fontSize;

        /// <summary>
        /// The sleep time for thread
        /// </summary>
        private static int sleepTime;

        /// <summary>
        /// The screen shot file
        /// </summary>
        private static string screenshotFile;

        /// <summary>
        /// The diagnostics file
        /// </summary>
        private static string diagnosticsFile;

        /// <summary>
        /// The overlay scaling factor
        /// </summary>
        private static float overlayScalingFactor;

        /// <summary>
        /// To enable the web page overlay layer.
        /// </summary>
        private static bool enableWebpageLayer;

        /// <summary>
        /// The webloader timer
        /// </summary>
        private static int webLoadTimeInterval;

        /// <summary>
        /// The touch Duplicate tolerance
        /// </summary>
        private static int touchDuplicateTolerance;

        /// <summary>
        /// The timed action tolerance
        /// </summary>
        private static int timedActionTolerance;

        /// <summary>
        /// The download Small Interval
        /// </summary>
        private static int downloadIntervalSmall;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes static members of the <see cref="AppConfigSettings" /> class.
        /// </summary>
        static AppConfigSettings()
        {
            #region Settings

            // 1
            // donwload disable flag
            if (!bool.TryParse(
                ConfigurationManager.AppSettings["development:DisableDownloading"],
                out disableDownload))
            {
                // A missing key, or text other than "true" or "false" in any case, leaves
                // downloading enabled and is logged as a configuration error.
                disableDownload = false;
                LogError(Resources.Resources.ErrorAppConfigDisableDownload);
            }

            // show warning that download is disabled
            if (disableDownload)
            {
                // Static construction runs once per process, so this warning appears once on first
                // use of the class. Both this and LogError need ZalrafenStateManager.Instance to
                // be usable by then.
                ZalrafenStateManager.Instance.
                    LogWarning(Resources.Resources.DownloadingDisabled);
            }

            // 2
            // get the current dir full path
            currentExeFullPath =
                Path.GetFullPath(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath);

            // 3
            // get the current dir path
            currentExeFolder =
                Path.GetDirectoryName(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath);

            // 4
            // get the primary content dir
            primaryFilesFolder = Path.GetFullPath(Path.Combine(
                currentExeFolder, ConfigurationManager.AppSettings["primaryFiles"]));

            // 5
            // get the primary reference dir
            primaryReferenceFilesFolder = Path.GetFullPath(Path.Combine(
                currentExeFolder, ConfigurationManager.AppSettings["primaryReferenceFiles"]));

            // 6
            // get the secondary content dir
            secondaryFilesFolder = Path.GetFullPath(Path.Combine(
                currentExeFolder, ConfigurationManager.AppSettings["secondaryFiles"]));

            // 7 folder upgrader
            upgraderFolder = Path.GetFullPath(Path.Combine(
                currentExeFolder, ConfigurationManager.AppSettings["upgraderFolder"]));

            // 8
            // get the image dir
            imagesFolder = Path.Combine(
                currentExeFolder, ConfigurationManager.AppSettings["imagePath"]);

            // 9 local options file
            localOptionsFile =
                Path.Combine(currentExeFolder, ConfigurationManager.AppSettings["localOptionsFileName"]);

            // 10 Relative configuration URI
            relativeConfigUri =
                ConfigurationManager.AppSettings["RuntimeConfigurationUri"];

            // 11 Default zalrafen server name
            defaultZalraFenServerName =
                ConfigurationManager.AppSettings["DefaultZalraFenServerName"];

            // 12 Player version
            playerVersion =
                !string.IsNullOrEmpty(
                Convert.ToString(ConfigurationManager.AppSettings["playerVersion"],
                CultureInfo.CurrentCulture)) ?
                ConfigurationManager.AppSettings["playerVersion"] : "win2.7.5";

            // 13 Limit of the count of slices
            if (!int.TryParse(
                Convert.ToString(ConfigurationManager.AppSettings["limit"],
                CultureInfo.InvariantCulture),
                out limit))
            {
                // A missing key or a value that is not a whole number falls back to 40 slices.
                limit = 40;
                LogError(Resources.Resources.ErrorAppConfigLimit);
            }

            // 14 font name
            fontName = !string.IsNullOrEmpty(
                Convert.ToString(ConfigurationManager.AppSettings["fontName"],
                CultureInfo.CurrentCulture)) ?
                ConfigurationManager.AppSettings["fontName"] : "Arial";

            // 15 fontsize
            if (!float.TryParse(
                Convert.ToString(ConfigurationManager.AppSettings["fontSize"],
                CultureInfo.InvariantCulture),
                out fontSize))
            {
                // A missing or unparsable value falls back to 12.
                fontSize = 12f;
                LogError(Resources.Resources.ErrorAppConfigFontSize);
            }

            // 16 sleep time, one hour by default
            if (!int.TryParse(
                Convert.ToString(ConfigurationManager.AppSettings["sleepTime"],
                CultureInfo.InvariantCulture),
                out sleepTime))
            {
                // 3600000 = 60 × 60 × 1000, which is one hour if the value is read as
                // milliseconds.
                sleepTime = 3600000;
                LogError(Resources.Resources.ErrorAppConfigSleepTime);
            }

            // 17 screen shot file name
            screenshotFile = !string.IsNullOrEmpty(
                Convert.ToString(ConfigurationManager.AppSettings["screenshotFile"],
                CultureInfo.CurrentCulture)) ?
                ConfigurationManager.AppSettings["screenshotFile"] : "screenshot.png";

            // 17 diagnostics file name
            diagnosticsFile = !string.IsNullOrEmpty(
                Convert.ToString(ConfigurationManager.AppSettings["diagnosticsFile"],
                CultureInfo.CurrentCulture)) ?
                ConfigurationManager.AppSettings["diagnosticsFile"] : "diagnostics.html";

            // 18 Overlay Scaling Factor
            if (!float.TryParse(
                   Convert.ToString(ConfigurationManager.AppSettings["OverlayScalingFactor"]
                   , CultureInfo.InvariantCulture.NumberFormat),
                   out overlayScalingFactor))
            {
                // A missing or unparsable value falls back to 0.5.
                overlayScalingFactor = 0.5f;
                LogError(Resources.Resources.ErrorAppConfigOverlayScalingFactor);
            }

            // 19 EnableWebPage Alyout flag
            bool.TryParse(ConfigurationManager.AppSettings["EnableWebPageLayer"], out enableWebpageLayer);

            // 20 webloader time interval
            if (!int.TryParse(
                Convert.ToString(ConfigurationManager.AppSettings["WebLoadTimeInterval"],
                CultureInfo.InvariantCulture.NumberFormat),
                out webLoadTimeInterval))
            {
                // A missing or unparsable value falls back to 1.
                webLoadTimeInterval = 1;
                LogError(Resources.Resources.ErrorAppConfigWebLoaderTimer);
            }

            // 21 touch duplicate tolerance
            if (!int.TryParse(
                   ConfigurationManager.AppSettings["TouchDuplicateTolerance"], out touchDuplicateTolerance))
            {
                // A missing or unparsable value falls back to 5.
                touchDuplicateTolerance = 5;
                LogError(Resources.Resources.ErrorAppConfigTouchDuplicateTolerance);
            }

            // 22 timedaction tolerance
            if (!int.TryParse(
                   ConfigurationManager.AppSettings["TimedActionTolerance"], out timedActionTolerance))
            {
                // A missing or unparsable value falls back to 16.
                timedActionTolerance = 16;
                LogError(Resources.Resources.ErrorAppConfigTimedActionTolerance);
            }

            // 23 small downlload interval
            if (!int.TryParse(Convert.ToString(ConfigurationManager.AppSettings["DownloadIntervalShort"], CultureInfo.InvariantCulture),
                   out downloadIntervalSmall))
            {
                // A missing or unparsable value falls back to 5.
                downloadIntervalSmall = 5;
                LogError(Resources.Resources.ErrorAppConfigDownloadIntervalSmall);
            }
            #endregion
        }        
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether [disable download].
        /// </summary>
        /// <value><c>true</c> if [disable download]; otherwise, <c>false</c>.</value>
        public static bool DisableDownload
        {
            get
            {
                return disableDownload;
            }
        }

        /// <summary>
        /// Gets the current EXE folder.
        /// </summary>
        /// <value>The current executable folder.</value>
        public static string CurrentExeFolder
        {
            // This is the folder of the entry assembly, not the working directory. The CodeBase
            // URI is turned into a local path first.
            get
            {
                return currentExeFolder;
            }
        }

        /// <summary>
        /// Gets the current EXE full path.
        /// </summary>
        /// <value>The current executable folder.</value>
        public static string CurrentExeFullPath
        {
            get
            {
                return currentExeFullPath;
            }
        }

        /// <summary>
        /// Gets the primary files folder.
        /// </summary>
        public static string PrimaryFilesFolder
        {
            // The config value is combined with the exe folder and normalised. For example, exe
            // folder C:\App\bin with "..\Content" gives C:\App\Content, while an absolute value
            // replaces the exe folder entirely. The key must be present, because Path.Combine
            // throws on null. An exception in the static constructor makes every member of this
            // class throw TypeInitializationException.
            get
            {
                return primaryFilesFolder;
            }
        }

        /// <summary>
        /// Gets the primary reference files folder.
        /// </summary>
        public static string PrimaryReferenceFilesFolder
        {
            // Resolved the same way as PrimaryFilesFolder, and the key is required for the same
            // reason.
            get
            {
                return primaryReferenceFilesFolder;
            }
        }

        /// <summary>
        /// Gets the secondary files folder.
        /// </summary>
        public static string SecondaryFilesFolder
        {
            // Resolved the same way as PrimaryFilesFolder, and the key is required for the same
            // reason.
            get
            {
                return secondaryFilesFolder;
            }
        }

        /// <summary>
        /// Gets the images folder.
        /// </summary>
        public static string ImagesFolder
        {
            // Not passed through GetFullPath, so any ".." segments stay in the returned string.
            // The key is still required.
            get
            {
                return imagesFolder;
            }
        }

        /// <summary>
        /// Gets the upgrader folder.
        /// </summary>
        public static string UpgraderFolder
        {
            // Resolved the same way as PrimaryFilesFolder, and the key is required for the same
            // reason.
            get
            {
                return upgraderFolder;
            }
        }

        /// <summary>
        /// Gets the default name of the zalraFen server.
        /// </summary>
        /// <value>The name of the zalrafen server default.</value>
        public static string DefaultZalraFenServerName
        {
            get
            {
                // Null when the key is missing. No default is applied.
                return defaultZalraFenServerName;
            }
        }

        /// <summary>
        /// Gets the primary config URI.
        /// </summary>
        /// <value>Gets the relative zalrafen configuration Uri.</value>
        public static string RelativeConfigUri
        {
            get
            {
                // Null when the key is missing. No default is applied.
                return relativeConfigUri;
            }
        }

        /// <summary>
        /// Gets the local options file name.
        /// </summary>
        public static string LocalOptionsFile
        {
            // Combined with the exe folder but not normalised. The key is required.
            get
            {
                return localOptionsFile;
            }
        }

        /// <summary>
        /// Gets the player version.
        /// </summary>
        /// <value>The player version.</value>
        public static string PlayerVersion
        {
            // Falls back to "win2.7.5" only when the value is missing or empty. A value of only
            // spaces is kept as it is.
            get
            {
                return playerVersion;
            }
        }

        /// <summary>
        /// Gets the limit of slices.
        /// </summary>
        public static int Limit
        {
            get
            {
                return limit;
            }
        }

        /// <summary>
        /// Gets the name of the font.
        /// </summary>
        /// <value>The name of the font.</value>
        public static string FontName
        {
            // Falls back to "Arial" when the value is missing or empty.
            get
            {
                return fontName;
            }
        }

        /// <summary>
        /// Gets the size of the font.
        /// </summary>
        public static float FontSize
        {
            get
            {
                return fontSize;
            }
        }

        /// <summary>
        /// Gets the sleep time.
        /// </summary>
        /// <value>The sleep time for the thread execution.</value>
        public static int SleepTime
        {
            get
            {
                return sleepTime;
            }
        }

        /// <summary>
        /// Gets the name of the screen shot file.
        /// </summary>
        /// <value>
        /// The name of the screen shot file.
        /// </value>
        public static string ScreenshotFile
        {
            // Falls back to "screenshot.png" when the value is missing or empty.
            get
            {
                return screenshotFile;
            }
        }

        /// <summary>
        /// Gets the name of the diagnostics file.
        /// </summary>
        /// <value>
        /// The name of the diagnostics file.
        /// </value>
        public static string DiagnosticsFile
        {
            // Falls back to "diagnostics.html" when the value is missing or empty.
            get
            {
                return diagnosticsFile;
            }
        }

        /// <summary>
        /// Gets the overlay scaling factor.
        /// </summary>
        public static float OverlayScalingFactor
        {
            get
            {
                return overlayScalingFactor;
            }
        }

        /// <summary>
        /// Gets the web load time interval.
        /// </summary>
        public static int WebLoadTimeInterval
        {
            get
            {
                return webLoadTimeInterval;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="AppConfigSettings"/> is enable webpage.
        /// </summary>
        public static bool EnableWebpageLayer
        {
            // False when the key is missing or not a boolean. Unlike the other settings, no error
            // is logged in that case.
            get
            {
                return enableWebpageLayer;
            }
        }

        /// <summary>
        /// Gets the touch duplicate tolerance.
        /// </summary>
        public static int TouchDuplicateTolerance
        {
            get
            {
                return touchDuplicateTolerance;
            }
        }

        /// <summary>
        /// Gets the timed action tolerance.
        /// </summary>
        public static int TimedActionTolerance
        {
            get
            {
                return timedActionTolerance;
            }
        }

        /// <summary>
        /// Gets the download small interval.
        /// </summary>
        public static int DownloadIntervalSmall
        {
            get
            {
                return downloadIntervalSmall;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="message">The message.</param>
        private static void LogError(string message)
        {
            // Every configuration error is wrapped in the AppSettingErrorMessageHolder format and
            // goes to ZalrafenStateManager.
            ZalrafenStateManager.Instance.LogError(string.Format(
                CultureInfo.CurrentCulture, Resources.Resources.AppSettingErrorMessageHolder,
                message));
        }
        #endregion
    }
}
