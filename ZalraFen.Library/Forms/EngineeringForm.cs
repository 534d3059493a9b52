namespace ZalraFen.Library.Forms
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using ZalraFen.Library.Resources;
    using UtilityHelpers;

    #endregion

    /// <summary>
    /// Defines the <see cref="EngineeringForm" />
    /// </summary>
    public partial class EngineeringForm : Form
    {
        #region Fields

        /// <summary>
        /// Defines the stateManager
        /// </summary>
        private ZalrafenStateManager stateManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringForm"/> class.
        /// </summary>
        /// <param name="stateManager">The stateManager<see cref="ZalrafenStateManager"/></param>
        public EngineeringForm(ZalrafenStateManager stateManager)
        {
            this.stateManager = stateManager;
            this.InitializeComponent();
            this.SetTextForControls();
            this.InitializeControls();
            // The form sees key presses before the focused control, so KeyPressHandler gets them
            // whichever control has focus.
            this.KeyPreview = true;
            this.KeyPress += this.EngineeringKeyPress;
            // Closing this form ends the whole application.
            this.FormClosed += this.EngineeringFormClosed;
        }

        #endregion

        #region Methods
        

        /// <summary>
        /// Defines the <see cref="OnActivated" />
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The values are refreshed on every activation, for example after the settings dialog
            // closes, so saved edits show. This also rebuilds the fonts each time.
            this.InitializeControls();
            if (this.stateManager.ShowErrorMarker)
            {
                // The copy is oldest first, so the last entry is the newest; it is null when the
                // queue is empty.
                string recentErrorMessage = this.stateManager.Logger.ErrorMessages.LastOrDefault();
                if (!string.IsNullOrWhiteSpace(recentErrorMessage))
                {
                    this.recentError.Text = string.Format(CultureInfo.InvariantCulture, "{0}", recentErrorMessage);
                    this.recentError.Visible = true;
                    this.recentErrorCaption.Visible = true;
                    return;
                }
            }
            else
            {
                this.recentErrorCaption.Visible = false;
                this.recentError.Visible = false;
            }
        }

        /// <summary>
        /// Defines the <see cref="EditSettings" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void EditSettings(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // frees it, including its label font.
            using (EditLocalSettings form = new EditLocalSettings(this.stateManager))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Defines the <see cref="ViewDiagnostics" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void ViewDiagnostics(object sender, EventArgs e)
        {
            // Disposed here for the same reason as the settings dialog.
            using (ViewDiagnostics form = new ViewDiagnostics(this.stateManager))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Defines the <see cref="ClearSignageData" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void ClearSignageData(object sender, EventArgs e)
        {
            // The warning is logged before the purge, so it is recorded even if the purge throws.
            this.LogWarnings(Resources.DataPurgeWarning);
            ZalrafenStateManager.Instance.ClearSignageData(false);
        }

        /// <summary>
        /// Defines the <see cref="UnregisterDevice" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void UnregisterDevice(object sender, EventArgs e)
        {
            ZalrafenStateManager.Instance.UnregisterDevice();
        }

        /// <summary>
        /// Defines the <see cref="ExitPlayer" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void ExitPlayer(object sender, EventArgs e)
        {
            this.LogWarnings(Resources.PlayerTerminationWarning);
            UIUtilities.ExitApplication();
        }
        
        /// <summary>
        /// Defines the <see cref="Done" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="EventArgs" /></param>
        protected void Done(object sender, EventArgs e)
        {
            // Only a previous state of Signage or Registering leads back. Any other previous state
            // leaves the form open, although the warning has already been logged.
            this.LogWarnings(Resources.ExitEngineeringModeWarning);
            if (ZalrafenStateManager.PreviousState == ZalrafenState.Signage)
            {
                this.stateManager.Transition(ZalrafenState.Signage);
            }
            else if (ZalrafenStateManager.PreviousState == ZalrafenState.Registering)
            {
                this.stateManager.Transition(ZalrafenState.Registering);
            }
        }

        /// <summary>
        /// Defines the <see cref="SetTextForControls" />
        /// </summary>
        private void SetTextForControls()
        {
            this.deviceIdCaption.Text = Resources.DeviceId;
            this.playerVersionCaption.Text = Resources.PlayerVersion;
            this.addressCaption.Text = Resources.IPAddress;
            this.siteZoneCaption.Text = Resources.SiteZone;
            this.recentErrorCaption.Text = Resources.MostRecentError;
            this.edit.Text = Resources.EditLocalSettings;
            this.viewDiagnostics.Text = Resources.ViewDiagnostics;
            this.clearData.Text = Resources.ClearData;
            this.unregister.Text = Resources.UnregisterDevice;
            this.exit.Text = Resources.ExitPlayer;
            this.done.Text = Resources.Done;
            // The caption stays hidden until OnActivated finds an error to show.
            this.recentErrorCaption.Visible = false;
        }

        /// <summary>
        /// Defines the <see cref="InitializeControls" />
        /// </summary>
        private void InitializeControls()
        {
            // A DeviceId of zero or less is shown as unregistered.
            this.deviceId.Text = this.stateManager.Configuration.DeviceId > 0 ? this.stateManager.Configuration.DeviceName : Resources.Unregistered;
            this.playerVersion.Text = ZalrafenStateManager.Instance.ApplicationConfiguration.PlayerVersion;
            // Only null falls back to the placeholder; an empty address shows as empty.
            this.address.Text = TransitionModes.EngineeringMode.GetInternetAddress ?? Resources.Unknown;
            // Shown as "SiteName / ZoneName".
            this.siteZone.Text = string.Format(CultureInfo.InvariantCulture, "{0} / {1}", this.stateManager.Configuration.SiteName, this.stateManager.Configuration.ZoneName);
            this.SetControlLocation();
        }

        /// <summary>
        /// Defines the <see cref="SetControlLocation" />
        /// </summary>
        private void SetControlLocation()
        {
            // Captions start 15% down, in rows 30 px apart, with values Width / 5 to their right.
            // A Height of 600 puts the rows at 90 to 210. From a Height of 800, the error row at
            // yCaption + 120 reaches the first button at 240.
            int yCaption = (int)(this.Height * .15);
            this.deviceIdCaption.Location = new Point(this.Width / 2, yCaption);
            this.playerVersionCaption.Location = new Point(this.Width / 2, yCaption + 30);
            this.addressCaption.Location = new Point(this.Width / 2, yCaption + 60);
            this.siteZoneCaption.Location = new Point(this.Width / 2, yCaption + 90);
            this.recentErrorCaption.Location = new Point(this.Width / 2, yCaption + 120);
            this.deviceId.Location = new Point((this.Width / 5) + this.deviceIdCaption.Location.X, yCaption);
            this.playerVersion.Location = new Point((this.Width / 5) + this.playerVersionCaption.Location.X, yCaption + 30);
            this.address.Location = new Point((this.Width / 5) + this.addressCaption.Location.X, yCaption + 60);
            this.siteZone.Location = new Point((this.Width / 5) + this.siteZoneCaption.Location.X, yCaption + 90);
            this.recentError.Location = new Point((this.Width / 5) + this.recentErrorCaption.Location.X, yCaption + 120);
            this.edit.Location = new Point(this.Width / 2, 240);
            this.viewDiagnostics.Location = new Point(this.Width / 2, 280);
            this.clearData.Location = new Point(this.Width / 2, 320);
            this.unregister.Location = new Point(this.Width / 2, 360);
            this.exit.Location = new Point(this.Width / 2, 400);
            this.done.Location = new Point(this.Width / 2, 440);
            // The old fonts are kept so the ones from the previous call can be disposed after
            // replacement.
            Font previousLabelFont = this.deviceIdCaption.Font, previousButtonFont = this.edit.Font;
            // A new pair of fonts is made on every call, one shared by all labels at 12 pt and one
            // by all buttons at 10 pt.
            this.deviceIdCaption.Font = this.playerVersionCaption.Font = this.addressCaption.Font = this.siteZoneCaption.Font = this.recentErrorCaption.Font = this.deviceId.Font = this.playerVersion.Font = this.address.Font = this.siteZone.Font = this.recentError.Font = new Font(ZalrafenStateManager.Instance.ApplicationConfiguration.FontName, 12.0f);
            this.edit.Font = this.viewDiagnostics.Font = this.clearData.Font = this.unregister.Font = this.exit.Font = this.done.Font = new Font(ZalrafenStateManager.Instance.ApplicationConfiguration.FontName, 10.0f);
            if (previousLabelFont != this.Font)
            {
                // the fonts of an earlier call, not the form's own that the controls had before the first
                previousLabelFont.Dispose();
                // The button font is disposed under the same test as the labels, since both pairs
                // are replaced together.
                previousButtonFont.Dispose();
            }
        }

        /// <summary>
        /// Defines the <see cref="LogWarnings" />
        /// </summary>
        /// <param name="message">The message<see cref="string" /></param>
        private void LogWarnings(string message)
        {
            this.stateManager.LogWarning(message);
        }

        /// <summary>
        /// Defines the <see cref="EngineeringFormClosed" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="FormClosedEventArgs" /></param>
        private void EngineeringFormClosed(object sender, FormClosedEventArgs e)
        {
            UIUtilities.ExitApplication();
        }

        /// <summary>
        /// Defines the <see cref="EngineeringKeyPress" />
        /// </summary>
        /// <param name="sender">The sender<see cref="object" /></param>
        /// <param name="e">The e<see cref="KeyPressEventArgs" /></param>
        private void EngineeringKeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key press goes to KeyPressHandler together with the state manager.
            KeyPressHandler.ProcessKeyPress(this.stateManager, e.KeyChar);
        }

        #endregion
    }
}
