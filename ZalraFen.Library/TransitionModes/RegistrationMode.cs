/*
 * Drives device registration as a series of steps, each decided by shared configuration state. A
 * background thread pings the server every three seconds until it answers and sets isConnected. A
 * Windows Forms timer then calls SendRequestToServerForConfigRetrieval on every tick, and each
 * tick does one step. The steps are: get a device ID, wait until the server assigns a zone ID,
 * mark configuration done, then stop the timer and switch the form to signage mode. Each server
 * reply is saved into the shared PlayerConfigSettings object, and the form gets image and
 * status-text updates along the way.
 */
namespace ZalraFen.Library.TransitionModes
{
    using ZalraFen.Library.BusinessObjects;
    using ZalraFen.Library.Forms;
    using ZalraFen.Library.Resources;
    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.UtilityHelpers;
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    public class RegistrationMode
    {
        private PlayerConfigSettings configuration;
        private RegistrationForm form;
        private System.Windows.Forms.Timer configRetrievalTimer;
        /// <summary>
        /// Written by the background thread and read on each timer tick; ticks do nothing while it
        /// is false.
        /// </summary>
        private bool isConnected = false;
        /// <summary>
        /// Lets the Configuration step run once, so the tick after it falls through to the final
        /// branch.
        /// </summary>
        private bool hasRegistrationDone = false;
        private Thread registrationProcessThread;

        public RegistrationMode(PlayerConfigSettings configuration, Form form)
        {
            this.configuration = configuration;
            this.form = (RegistrationForm)form;
        }

        public void StartDeviceRegistrationProcess()
        {
            // Only a device without a positive ID shows the registration UI and starts the
            // connectivity thread.
            if (configuration.DeviceId <= 0)
            {
                form.StartRegistration();
                registrationProcessThread = new Thread(ConnectingToCloud);
                // A background thread does not keep the process alive on exit.
                registrationProcessThread.IsBackground = true;
                registrationProcessThread.Start();
            }
        }

        public void GetCurrentConfigSettings()
        {
            // delays updation since there is no device registration
            configRetrievalTimer = new System.Windows.Forms.Timer();
            configRetrievalTimer.Tick += new EventHandler(SendRequestToServerForConfigRetrieval);
            // Interval is in milliseconds, so a DownloadIntervalSmall of 5 gives a tick every 5000
            // ms.
            configRetrievalTimer.Interval = configuration.DownloadIntervalSmall * 1000;
            configRetrievalTimer.Start();
        }

        /// <summary>
        /// Starts from an empty Device, so a reply without XML still returns an object whose
        /// Configuration callers must check; deserialization itself may return null.
        /// </summary>
        private Device GetResponse(string requestUrl)
        {
            // initializes new device
            Device device = new Device();

            Uri uri = new Uri(requestUrl);
            Response response = NetworkManager.GetResponseFromServer(uri);

            LogErrors(response.ErrorMessage);

            if (response != null && response.ResponseXml != null)
            {
                // gets device obj
                device = (Device)XmlSerializerHelper.Deserialize(response.ResponseXml, typeof(Device));

                // When the reply carries no positive DeviceId, any command sent by the server is
                // passed to CommandHelper with the state manager.
                if (device == null || device.Configuration == null || device.Configuration.DeviceId <= 0)
                {
                    if (device != null && device.Command != null)
                    {
                        CommandHelper.ProcessCommand(device.Command, form.StateManager);
                    }
                }
            }

            return device;
        }

        private void ConnectingToCloud()
        {
            while (!isConnected)
            {
                // The server URI is read from the configuration on every pass.
                String pingAddress = configuration.ZalrafenServerUri().ToString();
                isConnected = NetworkManager.IsConnected(new Uri(pingAddress));
                // The loop ends only once IsConnected returns true, trying again every 3000 ms.
                Thread.Sleep(3000);
            }
            if (isConnected == true)
            {
                registrationProcessThread.Abort();
            }
        }

        /// <summary>
        /// Example trace: connected with DeviceId 0 acquires an ID. A later tick sees DeviceId 12
        /// and ZoneId 0 and waits. With ZoneId 3 and configuration not yet done, it runs
        /// Configuration. The tick after that stops the timer and switches to signage.
        /// </summary>
        private void SendRequestToServerForConfigRetrieval(object sender, EventArgs e)
        {
            if (!isConnected)
            {
                return;
            }
            else if (isConnected == true && configuration.DeviceId <= 0)
            {
                // modifying image
                form.UpdateImage(RegistrationState.Connected, ZalrafenStateManager.Instance.ApplicationConfiguration.ImagesFolder + Resources.CheckedImage);

                form.SetRegistrationStatusText(RegistrationState.Connected, Resources.AcquiringId);

                AcquiringId();
            }
            else if (configuration.DeviceId > 0 && configuration.ZoneId <= 0)
            {
                WaitingForRegistration();
            }
            else if (configuration.DeviceId > 0 && configuration.ZoneId > 0 && !hasRegistrationDone)
            {
                this.Configuration();
            }
            else
            {
                configRetrievalTimer.Stop();

                // The updated configuration is handed to the state manager before the switch so
                // signage mode uses it.
                form.StateManager.Configuration = configuration;
                form.TransitionToSignageMode();
            }
        }

        private void AcquiringId()
        {
            Device response = this.GetResponse(Request.CreateConfigRetrievalRequest(configuration));
            // Only a positive DeviceId is saved; otherwise nothing changes and the next tick asks
            // again.
            if (response != null && response.Configuration != null && response.Configuration.DeviceId > 0)
            {
                configuration.SaveConfigSettings(response);

                form.UpdateImage(RegistrationState.AcquiredId, ZalrafenStateManager.Instance.ApplicationConfiguration.ImagesFolder + Resources.CheckedImage);

                String addressTxt = String.Format(CultureInfo.InvariantCulture, Resources.PleaseVisit, configuration.ZalrafenServerUri().ToString());

                // Builds three lines of status text: the address to visit, the registration prompt
                // and the device name.
                String infoTxt = String.Format(
                    CultureInfo.InvariantCulture,
                    "{0}\n{1}\n{2}",
                    addressTxt,
                    Resources.RegisterYourDeviceID,
                    response.Configuration.DeviceName);

                form.SetRegistrationStatusText(RegistrationState.AcquiredId, infoTxt);
            }
        }

        private void WaitingForRegistration()
        {
            Device response = this.GetResponse(Request.CreateConfigRetrievalRequest(configuration));
            if (response != null && response.Configuration != null && response.Configuration.ZoneId > 0)
            {
                // Writes the reply to the config file in the primary files folder, where the state
                // manager looks for it at startup.
                XmlSerializerHelper.SaveXml(response, ZalrafenStateManager.Instance.ApplicationConfiguration.PrimaryFilesFolder + Resources.ConfigFileName);

                configuration.SaveConfigSettings(response);

                form.UpdateImage(RegistrationState.WaitOver, ZalrafenStateManager.Instance.ApplicationConfiguration.ImagesFolder + Resources.CheckedImage);

                form.SetRegistrationStatusText(RegistrationState.WaitOver, Resources.Configuring);
            }
        }

        private void Configuration()
        {
            // modifying image
            form.UpdateImage(RegistrationState.Configuring, ZalrafenStateManager.Instance.ApplicationConfiguration.ImagesFolder + Resources.CheckedImage);
            // Setting this sends the next tick to the final branch, which stops the timer and
            // switches to signage.
            hasRegistrationDone = true;

            LogWarnings(Resources.NewConfigReceivedWarning);
        }

        private void LogWarnings(string message)
        {
            form.StateManager.LogWarning(message);
        }

        private void LogErrors(string message)
        {
            // Null or empty messages are skipped, so replies without errors log nothing.
            if (!string.IsNullOrEmpty(message))
            {
                form.StateManager.LogError(message);
            }
        }
    }
}
