namespace ZalraFen.Library
{
    using ZalraFen.Library.EventLogging;
    using ZalraFen.Library.Forms;
    using ZalraFen.Library.Resources;
    using ZalraFen.Library.BusinessObjects;
    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.TransitionModes;
    using ZalraFen.Library.UtilityHelpers;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Maintains the state behaviour of ZalrafenState
    /// </summary>
    public class ZalrafenStateManager : IDisposable, IScreensaverQuery
    {
        // to make it Thread Safe
        private static volatile ZalrafenStateManager instance = null;
        /// <summary>
        /// Set only after Initialize returns, so until then every caller takes the lock and waits
        /// instead of getting a half-built instance.
        /// </summary>
        private static volatile bool initialized = false;
        private static object lockObject = new object();

        private static IAppConfig testConfig = null;
        private static LocalOptions testOptions = null;

        private IAppConfig appConfig;
        private LocalOptions localOptions;
        private string localOptionsFilePath;

        private static Thread cacheManager = null;

        private static NotifyIcon trayIcon = new NotifyIcon();

        private PlayerConfigSettings configuration;

        private IEventLogger logger;

        private SignageMode signageMode;

        private SignageForm signageForm;
        private EngineeringForm engineeringForm;
        private RegistrationForm registrationForm;

        private WindowMode windowMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZalrafenStateManager"/> class
        /// </summary>
        private ZalrafenStateManager()
        {
            // Test mocks take effect only if set before the first Instance read; test options also
            // redirect the options file to testoptions.xml.
            localOptions = (testOptions == null ? new LocalOptions(AppConfigSettings.DefaultZalraFenServerName, AppConfigSettings.RelativeConfigUri) : testOptions);
            localOptionsFilePath = (testOptions == null ? AppConfigSettings.LocalOptionsFile : "testoptions.xml");
            appConfig = (testConfig == null ? new AppConfigStd(localOptions) : testConfig);
        }

        public static ZalrafenStateManager Instance
        {
            get
            {
                if (!initialized)
                {
                    lock (lockObject)
                    {
                        // instance is set before Initialize, so a re-entrant Instance read on this
                        // thread during Initialize (the tray menu does one) gets this object
                        // instead of building a second.
                        if (instance == null)
                        {
                            instance = new ZalrafenStateManager();
                            instance.Initialize();
                            initialized = true;
                        }
                    }
                }

                return instance;
            }
        }

        public static ZalrafenState PreviousState { get; private set; }

        public static ZalrafenState CurrentState { get; private set; }

        public IAppConfig ApplicationConfiguration
        { get { return appConfig; } }

        public LocalOptions LocalOptions
        { get { return localOptions; } }

        public PlayerConfigSettings Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        public Form CurrentForm
        {
            get
            {
                Form form = null;
                // None, or any unlisted state, gives null, and callers then skip screen and mode
                // work.
                switch (CurrentState)
                {
                    case ZalrafenState.Registering:
                        form = registrationForm;
                        break;
                    case ZalrafenState.Signage:
                        form = signageForm;
                        break;
                    case ZalrafenState.Engineering:
                        form = engineeringForm;
                        break;
                }

                return form;
            }
        }

        public bool ShowErrorMarker { get; set; }

        public IEventLogger Logger
        {
            get { return logger; }
        }

        public InteractionMode CurrentInteractionMode { get; set; }

        public WindowMode CurrentWindowMode
        {
            get { return windowMode; }

            set
            {
                windowMode = value;
                // Applies to the form on screen at once.
                CheckApplyWindowMode();
            }
        }

        public static void RestartApp()
        {
            string args = string.Empty;
            string[] argsAll = Environment.GetCommandLineArgs();

            // Starts at 1 to skip the executable path. Example: args "/s", pid 42 give "/s
            // /restart42"; with no args the first argument is "/restart42", which StartHandler
            // runs normally.
            for (int i = 1; i < argsAll.Length; i++)
            {
                args = args + argsAll[i] + " ";
            }

            Process.Start(Application.ExecutablePath, args + "/restart" + Process.GetCurrentProcess().Id);
            // Kill ends the process at once, with no Dispose or finally blocks run, so nothing
            // after RestartApp executes.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// releases memory
        /// </summary>
        public static void CheckDispose()
        {
            if (instance != null)
            {
                instance.Dispose();
            }
        }

        /// <summary>
        /// If the current form is not null, it is applied with monitor and window mode as selected by the user
        /// </summary>
        public void CheckApplyWindowMode()
        {
            if (CurrentForm != null)
            {
                this.ShowOnPreferredScreen(CurrentForm);
                FormManipulator.ApplyWindowMode(CurrentForm, windowMode);
                // The signage form also lays itself out again for the new screen.
                if (CurrentForm == signageForm)
                {
                    this.SignageResized();
                }
            }
        }

        /// <summary>
        /// transitions the state of Zalrafen player
        /// </summary>
        /// <param name="moveToState">represents the state that the player is to be moved in</param>
        public void Transition(ZalrafenState moveToState)
        {
            // The Start methods run while CurrentState still holds the old state, which
            // StartSignageMode and StartEngineeringMode read; updating it first would change their
            // decisions.
            switch (moveToState)
            {
                case ZalrafenState.Registering:
                    this.StartRegistrationMode();
                    break;
                case ZalrafenState.Signage:
                    this.StartSignageMode();
                    break;
                case ZalrafenState.Engineering:
                    this.StartEngineeringMode();
                    break;
                case ZalrafenState.None:
                default:
                    break;
            }

            // Updated even when the state does not change, so Signage to Signage leaves
            // PreviousState as Signage.
            PreviousState = CurrentState;
            CurrentState = moveToState;

            // apply the right window mode to the current form
            this.CheckApplyWindowMode();
        }

        /// <summary>
        /// stores the preferred screen in the local options and saves them
        /// </summary>
        /// <param name="screenName">represents the name of the screen</param>
        public void SetPreferredScreen(string screenName)
        {
            LocalOptions.ScreenName = screenName;
            // Saved right away, so the choice outlives a restart.
            WriteLocalOptionsToFile();
        }

        /// <summary>
        /// displays the current form on the preferred screen
        /// </summary>
        /// <param name="form">represents the form to be displayed</param>
        public void ShowOnPreferredScreen(Form form)
        {
            // A null screen name leaves the form where it is.
            string screenName = LocalOptions.ScreenName;
            ShowOnScreen(form, screenName);
        }

        /// <summary>
        /// responds to signage form when screen is changed
        /// </summary>
        public void SignageResized()
        {
            if (signageForm != null)
            {
                signageForm.ScreenChange();
            }
        }

        /// <summary>
        /// reads business objects from located local options file
        /// </summary>
        public void ReadLocalOptionsFromFile()
        {
            var filePath = localOptionsFilePath;
            LocalOptionsStorage storage = new LocalOptionsStorage(logger);
            storage.ReadFromFile(filePath, localOptions);
        }

        /// <summary>
        /// writes local options that are created to the local options file
        /// </summary>
        public void WriteLocalOptionsToFile()
        {
            var filePath = localOptionsFilePath;
            LocalOptionsStorage storage = new LocalOptionsStorage(logger);
            storage.WriteToFile(localOptions, filePath);
        }

        public void ServerChanged()
        {
            this.UnregisterDevice();
        }

        /// <summary>
        /// Unregisters the device, clears its data and restarts the application
        /// </summary>
        public void UnregisterDevice()
        {
            // Clears and logs before RestartApp, which kills this process; nothing placed after it
            // would run.
            signageForm.UnregisterDevice();
            ClearSignageData(true);
            LogWarning(Resources.Resources.UnregisteringDevice);
            RestartApp();
        }

        /// <summary>
        /// Clears signage data
        /// </summary>
        /// <param name="deleteConfig">Request to delete configuration</param>
        public void ClearSignageData(bool deleteConfig)
        {
            if (deleteConfig)
            {
                // Rebuilds the configuration from the files still in the primary folder, then
                // empties that folder.
                InitializePlayerConfiguration();
                CacheManagement.ClearCache(appConfig.PrimaryFilesFolder);
            }
            else
            {
                // clear signage and manifest
                Configuration.Manifest = null;
                Configuration.ManifestVersion = 0;
                signageForm.ClearSignageData();
                CacheManagement.ClearFile(appConfig.PrimaryFilesFolder + Resources.Resources.ManifestFileName);
            }

            // Reference and secondary caches are emptied in both cases.
            CacheManagement.ClearCache(appConfig.PrimaryReferenceFilesFolder);
            CacheManagement.ClearCache(appConfig.SecondaryFilesFolder);
        }

        /// <summary>
        /// For determining whether screensaver mode is active
        /// </summary>
        public bool IsInScreensaverMode()
        {
            return this.CurrentInteractionMode == InteractionMode.Screensaver;
        }

        /// <summary>
        /// For logging the characteristics based on the state of the player
        /// </summary>
        /// <param name="message">represents the reason for logging</param>
        public void LogInformation(string message)
        {
            logger.LogInformation(message);
        }

        /// <summary>
        /// For logging the characteristics based on the state of the player
        /// </summary>
        /// <param name="message">represents the reason for logging</param>
        public void LogWarning(string message)
        {
            logger.LogWarning(message);
        }

        /// <summary>
        /// For logging the characteristics based on the state of the player
        /// </summary>
        /// <param name="message">represents the reason for logging</param>
        public void LogError(string message)
        {
            logger.LogError(message);
        }

        /// <summary>
        /// Locates zalrafen setting configfile and reads the configuration
        /// regardless of registration.
        /// </summary>
        private void Initialize()
        {
            PreviousState = ZalrafenState.None;
            CurrentState = ZalrafenState.None;
            // The logger exists before the options storage and configuration loading that receive
            // it.
            logger = new EventLogger();

            LocalOptionsStorage storage = new LocalOptionsStorage(logger);
            storage.ReadFromFile(localOptionsFilePath, localOptions);

            // Configuration must exist before the SignageMode below takes it.
            InitializePlayerConfiguration();

            // initialize forms
            engineeringForm = new EngineeringForm(this);
            registrationForm = new RegistrationForm(this);
            signageForm = new SignageForm(this);
            signageForm.Activate();

            // initialize transition modes
            signageMode = new SignageMode(Configuration, signageForm);

            string imagesDirectory = appConfig.PrimaryFilesFolder;
            string primaryReferenceFilesDirectory = appConfig.PrimaryReferenceFilesFolder;
            string secondaryFilesDirectory = appConfig.SecondaryFilesFolder;

            // trayIcon is static, shared by every instance, and disposed in Dispose.
            trayIcon.Icon = Icon.ExtractAssociatedIcon(appConfig.CurrentExeFullPath);
            // Reads Instance, which already refers to this object while Initialize runs.
            UIUtilities.InitializeSystemTrayIcon(trayIcon);

            // if directory does not exist, create one
            if (!Directory.Exists(imagesDirectory))
            {
                Directory.CreateDirectory(imagesDirectory);
            }

            // if directory does not exist, create one
            if (!Directory.Exists(primaryReferenceFilesDirectory))
            {
                Directory.CreateDirectory(primaryReferenceFilesDirectory);
            }

            // if directory does not exist, create one
            if (!Directory.Exists(secondaryFilesDirectory))
            {
                Directory.CreateDirectory(secondaryFilesDirectory);
            }
        }

        /// <summary>
        /// Initializes the player configuration variables from primary files.
        /// </summary>        
        private void InitializePlayerConfiguration()
        {
            configuration = new PlayerConfigSettings(appConfig);
            configuration.DownloadInterval = 60;
            configuration.DownloadIntervalSmall = appConfig.DownloadIntervalSmall;

            // With no cached config file ResponseXml is null and the defaults above stay; the
            // manifest is loaded only after a device configuration was read.
            BusinessObjects.Response response = NetworkManager.GetLastDownloadedPrimaryFile(appConfig.PrimaryFilesFolder + Resources.Resources.ConfigFileName);

            // local config file exists
            if (response.ResponseXml != null)
            {
                // Deserialize gives null for XML that is not a Device, which the check below
                // handles.
                Device localConfigFile = (Device)XmlSerializerHelper.Deserialize(response.ResponseXml, typeof(Device));
                if (localConfigFile != null && localConfigFile.Configuration != null)
                {
                    configuration.SaveConfigSettings(localConfigFile);

                    // load manifest from cache

                    BusinessObjects.Response manifestResponse = NetworkManager.GetLastDownloadedPrimaryFile(appConfig.PrimaryFilesFolder + Resources.Resources.ManifestFileName);
                    if (manifestResponse.ResponseXml != null)
                    {
                        Manifest localManifest = (Manifest)XmlSerializerHelper.Deserialize(manifestResponse.ResponseXml, typeof(Manifest));
                        if (localManifest != null)
                        {
                            configuration.SetCurrentManifest(localManifest);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the registration mode by signalling the form to automatically start registering and
        /// hides engineering and signage forms.
        /// </summary>
        private void StartRegistrationMode()
        {
            this.LogWarning(Resources.Resources.RegistrationStartedWarning);
            RegistrationMode mode = new RegistrationMode(configuration, registrationForm);
            mode.StartDeviceRegistrationProcess();
            //// to retrieve current config settings i.e., device name, zone name
            mode.GetCurrentConfigSettings();
            registrationForm.Show();
            engineeringForm.Hide();
            signageForm.Hide();
        }

        /// <summary>
        /// Starts the signage mode, so that the registration and player forms are hidden.
        /// </summary>
        private void StartSignageMode()
        {
            this.LogWarning(Resources.Resources.SignageStartedWarning);

            // signage form has to get shown first for the sake of unregistation
            signageForm.Show();

            // True only when neither the old state nor the one before was Signage. Registering to
            // Signage plays; Signage to Engineering to Signage does not, and just resumes below.
            bool manifestChanged = (CurrentState != ZalrafenState.Signage && PreviousState != ZalrafenState.Signage);

            if (manifestChanged && Configuration.Manifest != null)
            {
                Action action = () =>
                {
                    signageMode.AttemptPlay(configuration.Manifest);
                };

                // AttemptPlay runs on a pool thread; Transition does not wait for it, and an
                // exception it throws is not seen here.
                Task.Run(action);
            }

            // Cleared on every entry, undoing the suspension set when leaving for Engineering.
            signageForm.SuspendProcessing = false;
            engineeringForm.Hide();
            registrationForm.Hide();
        }

        /// <summary>
        /// Starts the engineering mode, so that the registration and player forms are hidden.
        /// </summary>
        private void StartEngineeringMode()
        {
            this.LogWarning(Resources.Resources.EngineeringModeStartedWarning);

            // Only a signage form that was running gets suspended.
            if (CurrentState == ZalrafenState.Signage)
            {
                signageForm.SuspendProcessing = true;
            }

            engineeringForm.Show();
            signageForm.Hide();
            registrationForm.Hide();
        }

        /// <summary>
        /// Shows the specified form on the specified screen
        /// </summary>
        /// <param name="form">Form to show on screen.</param>
        /// <param name="screenNameOrNull">Name of the screen or null.</param>
        private void ShowOnScreen(Form form, string screenNameOrNull)
        {
            // No saved screen name leaves the form where it is.
            if (screenNameOrNull == null)
            {
                return;
            }

            Screen desiredScreen = UIUtilities.GetScreenNamed(screenNameOrNull);
            if (desiredScreen != null)
            {
                ShowOnScreen(form, desiredScreen);
            }
        }

        /// <summary>
        /// Shows the specified form on the specified screen
        /// </summary>
        /// <param name="form">Form to show on screen</param>
        /// <param name="desiredScreen">Screen on which to show form</param>
        private void ShowOnScreen(Form form, Screen desiredScreen)
        {
            if (desiredScreen != null)
            {
                string screenDeviceName = desiredScreen.DeviceName;
                logger.LogInformation(String.Format(CultureInfo.InvariantCulture, Resources.Resources.SwitchScreenFormat, screenDeviceName));
                // WorkingArea excludes the taskbar, so the form starts at the usable top-left
                // corner.
                FormManipulator.ShowOnScreen(form, desiredScreen.WorkingArea.Location);
            }
        }

        public void Dispose()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // dispose resources

                if (cacheManager != null)
                {
                    cacheManager.Abort();
                }

                if (trayIcon != null)
                {
                    trayIcon.Icon = null;
                    trayIcon.Dispose();
                }

                if (signageMode != null)
                {
                    signageMode.Dispose();
                }

                // dispose all windows from zalrafen
                if (signageForm != null)
                {
                    signageForm.Dispose();
                }

                if (engineeringForm != null)
                {
                    engineeringForm.Dispose();
                }

                if (registrationForm != null)
                {
                    registrationForm.Dispose();
                }

                // clear testing options
                testOptions = null;
                testConfig = null;
            }
        }

        /// <summary>
        /// Must run before the first Instance read; afterwards the constructor has already run and
        /// these values are not used.
        /// </summary>
        internal static void SetUnitTestMocks(IAppConfig settingsSource, LocalOptions options)
        {
            testConfig = settingsSource;
            testOptions = options;
        }
    }
}
