namespace ZalraFen.Library
{
    #region References

    using System;

    #endregion

    /// <summary>
    /// This holds the attributes of the configuration file
    /// </summary>
    public class AppConfigStd : IAppConfig
    {
        private LocalOptions localOptions;
        public AppConfigStd(LocalOptions localOptions)
        {
            this.localOptions = localOptions;
        }
        #region Properties

        /// <summary>
        /// Gets a value indicating whether download is disabled.
        /// </summary>
        /// <value><c>true</c> if [disable download]; otherwise, <c>false</c>.</value>
        public bool DisableDownload
        {
            get
            {
                return AppConfigSettings.DisableDownload;
            }
        }

        /// <summary>
        /// Gets the current EXE folder.
        /// </summary>
        /// <value>The current executable folder.</value>
        public string CurrentExeFolder
        {
            get
            {
                return AppConfigSettings.CurrentExeFolder;
            }
        }

        /// <summary>
        /// Gets the current EXE full path.
        /// </summary>
        /// <value>The current executable folder.</value>
        public string CurrentExeFullPath
        {
            get
            {
                return AppConfigSettings.CurrentExeFullPath;
            }
        }

        /// <summary>
        /// Gets the primary files folder.
        /// </summary>
        public string PrimaryFilesFolder
        {
            get
            {
                return AppConfigSettings.PrimaryFilesFolder;
            }
        }

        /// <summary>
        /// Gets the primary reference files folder.
        /// </summary>
        public string PrimaryReferenceFilesFolder
        {
            get
            {
                return AppConfigSettings.PrimaryReferenceFilesFolder;
            }
        }

        /// <summary>
        /// Gets the secondary files folder.
        /// </summary>
        public string SecondaryFilesFolder
        {
            get
            {
                return AppConfigSettings.SecondaryFilesFolder;
            }
        }

        /// <summary>
        /// Gets the images folder.
        /// </summary>
        public string ImagesFolder
        {
            get
            {
                return AppConfigSettings.ImagesFolder;
            }
        }

        /// <summary>
        /// Gets the upgrader folder.
        /// </summary>
        public string UpgraderFolder
        {
            get
            {
                return AppConfigSettings.UpgraderFolder;
            }
        }

        /// <summary>
        /// Gets the player version.
        /// </summary>
        /// <value>The player version.</value>
        public string PlayerVersion
        {
            get
            {
                return AppConfigSettings.PlayerVersion;
            }
        }

        /// <summary>
        /// Gets the limit of slices.
        /// </summary>
        public int Limit
        {
            get
            {
                return AppConfigSettings.Limit;
            }
        }

        /// <summary>
        /// Gets the name of the font.
        /// </summary>
        /// <value>The name of the font.</value>
        public string FontName
        {
            get
            {
                return AppConfigSettings.FontName;
            }
        }

        /// <summary>
        /// Gets the size of the font.
        /// </summary>
        public float FontSize
        {
            get
            {
                return AppConfigSettings.FontSize;
            }
        }

        /// <summary>
        /// Gets the sleep time.
        /// </summary>
        /// <value>The sleep time for the thread execution.</value>
        public int SleepTime
        {
            get
            {
                return AppConfigSettings.SleepTime;
            }
        }

        /// <summary>
        /// Gets the name of the screen shot file.
        /// </summary>
        /// <value>
        /// The name of the screen shot file.
        /// </value>
        public string ScreenshotFile
        {
            get
            {
                return AppConfigSettings.ScreenshotFile;
            }
        }

        /// <summary>
        /// Gets the name of the diagnostics file.
        /// </summary>
        /// <value>
        /// The name of the diagnostics file.
        /// </value>
        public string DiagnosticsFile
        {
            get
            {
                return AppConfigSettings.DiagnosticsFile;
            }
        }

        /// <summary>
        /// Gets the overlay scaling factor.
        /// </summary>
        public float OverlayScalingFactor
        {
            get
            {
                return AppConfigSettings.OverlayScalingFactor;
            }
        }

        /// <summary>
        /// Gets the web load time interval.
        /// </summary>
        public int WebLoadTimeInterval
        {
            get
            {
                return AppConfigSettings.WebLoadTimeInterval;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="AppConfigSettings"/> is enable webpage.
        /// </summary>
        public bool EnableWebpageLayer
        {
            get
            {
                return AppConfigSettings.EnableWebpageLayer;
            }
        }

        /// <summary>
        /// Gets the touch duplicate tolerance property
        /// </summary>
        public int TouchDuplicateTolerance
        {
            get
            {
                return AppConfigSettings.TouchDuplicateTolerance;
            }
        }

        /// <summary>
        /// Gets the timed action tolerance property
        /// </summary>
        public int TimedActionTolerance
        {
            get
            {
                return AppConfigSettings.TimedActionTolerance;
            }
        }

        /// <summary>
        /// Gets the download small interval
        /// </summary>
        public int DownloadIntervalSmall
        {
            get
            {
                return AppConfigSettings.DownloadIntervalSmall;
            }
        }
        #endregion

        /// <summary>
        /// Get the zalrafen URL from the local options.
        /// </summary>
        /// <returns>an url</returns>
        public Uri ZalraFenUri()
        {
            return localOptions.GetServerUri();
        }

        /// <summary>
        /// Get the zalrafen config URL from the local options.
        /// </summary>
        /// <returns>an url</returns>
        public Uri ConfigurationUri()
        {
            return localOptions.GetConfigurationUri();
        }
    }
}
