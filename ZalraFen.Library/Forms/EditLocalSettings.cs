/*
 * Lets the user view and edit the state manager's local options and configuration values in a
 * borderless, screen-centred dialog. The constructor creates the controls, fills in their captions
 * from resources, then loads the current values and arranges the controls in two columns. Saving
 * copies the edited values back: a changed server name or start mode is written to the options
 * file, while the interval and display flags go to the in-memory configuration. The form then
 * closes. Discarding only closes the form.
 */
using ZalraFen.Library.Resources;

namespace ZalraFen.Library.Forms
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A form that is used to edit the local settings.
    /// </summary>
    public class EditLocalSettings : Form        
    {
        /// <summary>
        /// The state manager.
        /// </summary>
        private ZalrafenStateManager stateManager;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each label sits in the left column and is paired by row with the input control placed to
        /// its right in SetControlLocation.
        /// </summary>
        private Label signServer;
        private Label downloadInterval;
        private Label syncPlayback;
        private Label downloadProgress;
        private Label errorMarker;
        private Label statOverlay;
        private Label diagOverlay;
        private Label startUpMode;
        private CheckBox syncPlaybackCheck;
        private CheckBox downloadPBCheck;
        private CheckBox errorMarkCheck;
        private CheckBox statOverlayCheck;
        private CheckBox diagOverlayCheck;
        private TextBox signServerText;
        private TextBox downloadIntervalText;
        private Button discardSetting;
        private Button saveSetting;
        private ComboBox startUpModeCombo;
              
        /// <summary>
        /// Initializes a new instance of the EditLocalSettings class, and takes the form's current local configuration, and the states it can transition to.
        /// </summary>
        /// <param name="stateManager">The managee of all the visual forms this class must be connected to.</param>
        public EditLocalSettings(ZalrafenStateManager stateManager)
        {
            // The state manager is stored first because InitializeControls reads from it.
            // SetTextForControls and InitializeControls both use controls, so they can only run
            // after InitializeComponent has created them.
            this.stateManager = stateManager;
            this.InitializeComponent();
            this.SetTextForControls();
            // This also lays the form out, which depends on the form width that
            // InitializeComponent sets through ClientSize.
            this.InitializeControls();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
            // One Font object is shared by all eight labels, so disposing it through a single
            // label releases it for all of them.
            if (disposing)
            {
                // the labels' font, made for this form in SetControlLocation
                this.signServer.Font.Dispose();
            }
        }

        /// <summary>
        /// Saves the current settings, and notifies the StateManager of the changes.
        /// </summary>
        /// <param name="sender">Where the event came from.</param>
        /// <param name="e">Event args.</param>
        private void SaveSettings(object sender, EventArgs e)
        {
            LocalOptions options = this.stateManager.LocalOptions;

            string newServerName = this.signServerText.Text.Trim();
            // Blank or whitespace-only input keeps the current server name. The comparison ignores
            // case, so changing "Server" to "server" counts as no change and triggers no write or
            // notification.
            if (!string.IsNullOrEmpty(newServerName) && !newServerName.Equals(options.GetServerName(), StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // These steps run in order, and the first one that throws skips the rest. For
                    // example, if the file write fails, the options already hold the new name in
                    // memory, but ServerChanged is not called.
                    options.SetZalraFenServerName(newServerName);
                    this.stateManager.WriteLocalOptionsToFile();
                    this.stateManager.ServerChanged();
                }
                catch (Exception ex)
                {
                    // don't need to do anything here. It is already logged.
                    this.stateManager.Logger.LogError(ex);
                }
            }

            // The combo only lists the three titles added in InitializeControls, so the selected
            // title maps back to one of those modes.
            string start = this.startUpModeCombo.SelectedItem.ToString();
            StartMode mode = StartModeLookup.GetModeForTitle(start);
            // The options file is written only when the mode really changes. A server-name change
            // above may already have written it once.
            if (options.StartMode != mode)
            {
                options.StartMode = mode;
                this.stateManager.WriteLocalOptionsToFile();
            }

            // An empty box leaves the interval as it is.
            if (!string.IsNullOrEmpty(this.downloadIntervalText.Text))
            {
                int newDownloadInterval = this.stateManager.Configuration.DownloadInterval;
                // On a failed parse, such as "abc" or "1.5", the interval is left unchanged. The
                // text " 30 " parses to 30 and is applied.
                if (int.TryParse(this.downloadIntervalText.Text, out newDownloadInterval))
                {
                    this.stateManager.Configuration.DownloadInterval = newDownloadInterval;
                }
            }

            // The check-box values are copied every time, whether or not they changed. They go
            // only to Configuration, and this method writes no file for them.
            this.stateManager.Configuration.SynchronizedPlayback = this.syncPlaybackCheck.Checked;
            this.stateManager.Configuration.DownloadProgressBar = this.downloadPBCheck.Checked;
            this.stateManager.Configuration.ErrorMarker = this.errorMarkCheck.Checked;
            this.stateManager.Configuration.StatisticsOverlay = this.statOverlayCheck.Checked;
            this.stateManager.Configuration.DiagnosticsOverlay = this.diagOverlayCheck.Checked;
            // A warning with the same resource text is logged on every save.
            this.LogWarnings(Resources.Resources.InsertedConfigSettingWarning);
            this.Close();
        }

        /// <summary>
        /// Discards changes made on the form and leaves.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DiscardSetting(object sender, EventArgs e)
        {
            // Nothing is copied back, so all edits made on the form are dropped.
            this.Close();
        }

        /// <summary>
        /// Sets the text for all of the controls.
        /// </summary>
        private void SetTextForControls()
        {
            // The labels are AutoSize, so their widths follow these resource strings.
            this.signServer.Text = Resources.Resources.ZalraFenServer;
            this.downloadInterval.Text = Resources.Resources.DownloadInterval;
            this.syncPlayback.Text = Resources.Resources.SynchronisedPlayback;
            this.downloadProgress.Text = Resources.Resources.DownloadProgressBar;
            this.errorMarker.Text = Resources.Resources.ErrorMarker;
            this.statOverlay.Text = Resources.Resources.StatisticsOverlay;
            this.diagOverlay.Text = Resources.Resources.DiagnosticsOverlay;
            this.saveSetting.Text = Resources.Resources.SaveChanges;
            this.discardSetting.Text = Resources.Resources.DiscardChanges;
            this.startUpMode.Text = Resources.Resources.StartUpMode;
        }

        /// <summary>
        /// Sets the initial start values for all the controls.
        /// </summary>
        private void InitializeControls()
        {
            this.signServerText.Text = this.stateManager.LocalOptions.GetServerName();
            // Invariant formatting produces plain digits such as "30", which the int.TryParse in
            // SaveSettings reads back unchanged.
            this.downloadIntervalText.Text = this.stateManager.Configuration.DownloadInterval.ToString(CultureInfo.InvariantCulture);            
            this.syncPlaybackCheck.Checked = this.stateManager.Configuration.SynchronizedPlayback;
            this.downloadPBCheck.Checked = this.stateManager.Configuration.DownloadProgressBar;
            this.errorMarkCheck.Checked = this.stateManager.Configuration.ErrorMarker;
            this.statOverlayCheck.Checked = this.stateManager.Configuration.StatisticsOverlay;
            this.diagOverlayCheck.Checked = this.stateManager.Configuration.DiagnosticsOverlay;
            // DropDownList stops the user typing free text, so only the listed titles can be
            // chosen.
            this.startUpModeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.startUpModeCombo.Items.Add(StartModeLookup.FullScreenTitle);
            this.startUpModeCombo.Items.Add(StartModeLookup.WindowTitle);
            this.startUpModeCombo.Items.Add(StartModeLookup.AskUserTitle);
            StartMode currentMode = this.stateManager.LocalOptions.StartMode;
            string currentModeTitle = StartModeLookup.GetTitleForMode(currentMode);
            // FindStringExact returns -1 when the title matches no item, and that leaves nothing
            // selected.
            this.startUpModeCombo.SelectedIndex = this.startUpModeCombo.FindStringExact(currentModeTitle);

            this.SetControlLocation();
        }

        /// <summary>
        /// Sets the location of the controls relative to eachother, and on the screen.
        /// </summary>
        private void SetControlLocation()
        {
            // The designer positions are replaced here. For a width of 667, integer division gives
            // a left column at x = 166 and a right column at x = 333 + 20 = 353.
            int leftColumn = this.Width / 4;
            int rightColumn = (this.Width / 2) + 20;
            // The row step is measured before the font change at the end of this method. With the
            // designer height of 17 the step is 27, so the rows fall at y = 27, 54, …, 216 and the
            // buttons at 270.
            int itemHeight = this.signServer.Height + 10;
            int nextY = 0;
            nextY += itemHeight;
            this.signServer.Location = new System.Drawing.Point(leftColumn, nextY);
            this.signServerText.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.downloadInterval.Location = new System.Drawing.Point(leftColumn, nextY);
            this.downloadIntervalText.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.syncPlayback.Location = new System.Drawing.Point(leftColumn, nextY);
            this.syncPlaybackCheck.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.downloadProgress.Location = new System.Drawing.Point(leftColumn, nextY);
            this.downloadPBCheck.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.errorMarker.Location = new System.Drawing.Point(leftColumn, nextY);
            this.errorMarkCheck.Location = new System.Drawing.Point(rightColumn, (nextY));
            nextY += itemHeight;
            this.statOverlay.Location = new System.Drawing.Point(leftColumn, nextY);
            this.statOverlayCheck.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.diagOverlay.Location = new System.Drawing.Point(leftColumn, nextY);
            this.diagOverlayCheck.Location = new System.Drawing.Point(rightColumn, nextY);
            nextY += itemHeight;
            this.startUpMode.Location = new System.Drawing.Point(leftColumn, nextY);
            this.startUpModeCombo.Location = new System.Drawing.Point(rightColumn, nextY);
            // Stepping two rows leaves an empty row between the last setting and the buttons.
            nextY += itemHeight * 2;
            this.discardSetting.Location = new System.Drawing.Point(leftColumn, nextY);
            this.saveSetting.Location = new System.Drawing.Point(rightColumn, nextY);
            
            // A single 10-point Font instance is assigned to all eight labels. Its name comes from
            // the singleton's ApplicationConfiguration, not from the stateManager field.
            this.signServer.Font = this.downloadInterval.Font = this.syncPlayback.Font = this.downloadProgress.Font = this.errorMarker.Font = this.statOverlay.Font = this.diagOverlay.Font = this.startUpMode.Font = new System.Drawing.Font(ZalrafenStateManager.Instance.ApplicationConfiguration.FontName, 10.0f);
        }

        /// <summary>
        /// Connects warning errors from the configuration settings to the rest of Zalrafen.
        /// </summary>
        /// <param name="message">The details of the warning to be logged.</param>
        private void LogWarnings(string message)
        {
            // Warnings are passed on to the state manager, which does the logging for the rest of
            // the program.
            this.stateManager.LogWarning(message);
        }

        /// <summary>
        /// Creates every control and hooks the save and discard buttons to their Click handlers.
        /// The fixed locations set here are overwritten later by SetControlLocation.
        /// </summary>
        private void InitializeComponent()
        {
            this.signServer = new Label();
            this.downloadInterval = new Label();
            this.syncPlayback = new Label();
            this.downloadProgress = new Label();
            this.errorMarker = new Label();
            this.statOverlay = new Label();
            this.diagOverlay = new Label();
            this.startUpMode = new Label();
            this.syncPlaybackCheck = new CheckBox();
            this.downloadPBCheck = new CheckBox();
            this.errorMarkCheck = new CheckBox();
            this.statOverlayCheck = new CheckBox();
            this.diagOverlayCheck = new CheckBox();
            this.saveSetting = new Button();
            this.signServerText = new TextBox();
            this.downloadIntervalText = new TextBox();
            this.discardSetting = new Button();
            this.startUpModeCombo = new ComboBox();
            this.SuspendLayout();
            // 
            // signServer
            // 
            this.signServer.AutoSize = true;
            this.signServer.Location = new System.Drawing.Point(41, 38);
            this.signServer.Margin = new Padding(4, 0, 4, 0);
            this.signServer.Name = "signServer";
            this.signServer.Size = new System.Drawing.Size(0, 17);
            this.signServer.TabIndex = 0;
            // 
            // downloadInterval
            // 
            this.downloadInterval.AutoSize = true;
            this.downloadInterval.Location = new System.Drawing.Point(41, 73);
            this.downloadInterval.Margin = new Padding(4, 0, 4, 0);
            this.downloadInterval.Name = "downloadInterval";
            this.downloadInterval.Size = new System.Drawing.Size(0, 17);
            this.downloadInterval.TabIndex = 1;
            // 
            // syncPlayback
            // 
            this.syncPlayback.AutoSize = true;
            this.syncPlayback.Location = new System.Drawing.Point(41, 108);
            this.syncPlayback.Margin = new Padding(4, 0, 4, 0);
            this.syncPlayback.Name = "syncPlayback";
            this.syncPlayback.Size = new System.Drawing.Size(0, 17);
            this.syncPlayback.TabIndex = 2;
            // 
            // downloadProgress
            // 
            this.downloadProgress.AutoSize = true;
            this.downloadProgress.Location = new System.Drawing.Point(41, 144);
            this.downloadProgress.Margin = new Padding(4, 0, 4, 0);
            this.downloadProgress.Name = "downloadProgress";
            this.downloadProgress.Size = new System.Drawing.Size(0, 17);
            this.downloadProgress.TabIndex = 3;
            // 
            // errorMarker
            // 
            this.errorMarker.AutoSize = true;
            this.errorMarker.Location = new System.Drawing.Point(41, 180);
            this.errorMarker.Margin = new Padding(4, 0, 4, 0);
            this.errorMarker.Name = "errorMarker";
            this.errorMarker.Size = new System.Drawing.Size(0, 17);
            this.errorMarker.TabIndex = 4;
            // 
            // statOverlay
            // 
            this.statOverlay.AutoSize = true;
            this.statOverlay.Location = new System.Drawing.Point(41, 215);
            this.statOverlay.Margin = new Padding(4, 0, 4, 0);
            this.statOverlay.Name = "statOverlay";
            this.statOverlay.Size = new System.Drawing.Size(0, 17);
            this.statOverlay.TabIndex = 5;
            // 
            // diagOverlay
            // 
            this.diagOverlay.AutoSize = true;
            this.diagOverlay.Location = new System.Drawing.Point(41, 249);
            this.diagOverlay.Margin = new Padding(4, 0, 4, 0);
            this.diagOverlay.Name = "diagOverlay";
            this.diagOverlay.Size = new System.Drawing.Size(0, 17);
            this.diagOverlay.TabIndex = 6;
            // 
            // startUpMode
            // 
            this.startUpMode.AutoSize = true;
            this.startUpMode.Location = new System.Drawing.Point(41, 249);
            this.startUpMode.Margin = new Padding(4, 0, 4, 0);
            this.startUpMode.Name = "startUpMode";
            this.startUpMode.Size = new System.Drawing.Size(0, 17);
            this.startUpMode.TabIndex = 7;
            // 
            // syncPlaybackCheck
            // 
            this.syncPlaybackCheck.AutoSize = true;
            this.syncPlaybackCheck.Location = new System.Drawing.Point(215, 108);
            this.syncPlaybackCheck.Margin = new Padding(4);
            this.syncPlaybackCheck.Name = "syncPlaybackCheck";
            this.syncPlaybackCheck.Size = new System.Drawing.Size(18, 17);
            this.syncPlaybackCheck.TabIndex = 8;
            this.syncPlaybackCheck.UseVisualStyleBackColor = true;
            // 
            // downloadPBCheck
            // 
            this.downloadPBCheck.AutoSize = true;
            this.downloadPBCheck.Location = new System.Drawing.Point(215, 144);
            this.downloadPBCheck.Margin = new Padding(4);
            this.downloadPBCheck.Name = "downloadPBCheck";
            this.downloadPBCheck.Size = new System.Drawing.Size(18, 17);
            this.downloadPBCheck.TabIndex = 9;
            this.downloadPBCheck.UseVisualStyleBackColor = true;
            // 
            // errorMarkCheck
            // 
            this.errorMarkCheck.AutoSize = true;
            this.errorMarkCheck.Location = new System.Drawing.Point(215, 180);
            this.errorMarkCheck.Margin = new Padding(4);
            this.errorMarkCheck.Name = "errorMarkCheck";
            this.errorMarkCheck.Size = new System.Drawing.Size(18, 17);
            this.errorMarkCheck.TabIndex = 10;
            this.errorMarkCheck.UseVisualStyleBackColor = true;
            // 
            // statOverlayCheck
            // 
            this.statOverlayCheck.AutoSize = true;
            this.statOverlayCheck.Location = new System.Drawing.Point(215, 209);
            this.statOverlayCheck.Margin = new Padding(4);
            this.statOverlayCheck.Name = "statOverlayCheck";
            this.statOverlayCheck.Size = new System.Drawing.Size(18, 17);
            this.statOverlayCheck.TabIndex = 11;
            this.statOverlayCheck.UseVisualStyleBackColor = true;
            // 
            // diagOverlayCheck
            // 
            this.diagOverlayCheck.AutoSize = true;
            this.diagOverlayCheck.Location = new System.Drawing.Point(215, 242);
            this.diagOverlayCheck.Margin = new Padding(4);
            this.diagOverlayCheck.Name = "diagOverlayCheck";
            this.diagOverlayCheck.Size = new System.Drawing.Size(18, 17);
            this.diagOverlayCheck.TabIndex = 12;
            this.diagOverlayCheck.UseVisualStyleBackColor = true;
            // 
            // saveSetting
            // 
            this.saveSetting.AutoSize = true;
            this.saveSetting.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.saveSetting.Location = new System.Drawing.Point(457, 370);
            this.saveSetting.Margin = new Padding(4);
            this.saveSetting.Name = "saveSetting";
            this.saveSetting.Size = new System.Drawing.Size(6, 6);
            this.saveSetting.TabIndex = 13;
            this.saveSetting.UseVisualStyleBackColor = true;
            this.saveSetting.Click += new EventHandler(this.SaveSettings);
            // 
            // signServerText
            // 
            this.signServerText.Location = new System.Drawing.Point(215, 38);
            this.signServerText.Margin = new Padding(4);
            this.signServerText.Name = "signServerText";
            this.signServerText.Size = new System.Drawing.Size(185, 22);
            this.signServerText.TabIndex = 14;
            // 
            // downloadIntervalText
            // 
            this.downloadIntervalText.Location = new System.Drawing.Point(215, 73);
            this.downloadIntervalText.Margin = new Padding(4);
            this.downloadIntervalText.Name = "downloadIntervalText";
            this.downloadIntervalText.Size = new System.Drawing.Size(47, 22);
            this.downloadIntervalText.TabIndex = 15;
            // 
            // discardSetting
            // 
            this.discardSetting.AutoSize = true;
            this.discardSetting.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.discardSetting.Location = new System.Drawing.Point(117, 370);
            this.discardSetting.Margin = new Padding(4, 431, 4, 4);
            this.discardSetting.Name = "discardSetting";
            this.discardSetting.Size = new System.Drawing.Size(6, 6);
            this.discardSetting.TabIndex = 16;
            this.discardSetting.UseVisualStyleBackColor = true;
            this.discardSetting.Click += new EventHandler(this.DiscardSetting);
            // 
            // startUpModeCombo
            // 
            this.startUpModeCombo.FormattingEnabled = true;
            this.startUpModeCombo.Location = new System.Drawing.Point(215, 277);
            this.startUpModeCombo.Name = "startUpModeCombo";
            this.startUpModeCombo.Size = new System.Drawing.Size(121, 24);
            this.startUpModeCombo.TabIndex = 17;
            // 
            // EditLocalSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(667, 384);
            this.Controls.Add(this.startUpModeCombo);
            this.Controls.Add(this.discardSetting);
            this.Controls.Add(this.downloadIntervalText);
            this.Controls.Add(this.signServerText);
            this.Controls.Add(this.saveSetting);
            this.Controls.Add(this.diagOverlayCheck);
            this.Controls.Add(this.statOverlayCheck);
            this.Controls.Add(this.errorMarkCheck);
            this.Controls.Add(this.downloadPBCheck);
            this.Controls.Add(this.syncPlaybackCheck);
            this.Controls.Add(this.diagOverlay);
            this.Controls.Add(this.startUpMode);
            this.Controls.Add(this.statOverlay);
            this.Controls.Add(this.errorMarker);
            this.Controls.Add(this.downloadProgress);
            this.Controls.Add(this.syncPlayback);
            this.Controls.Add(this.downloadInterval);
            this.Controls.Add(this.signServer);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4);
            this.Name = "EditLocalSettings";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
