using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AxWMPLib;
using SlimDX.Windows;
using ZalraFen.Library;
using ZalraFen.Library.EventLogging;
using ZalraFen.Library.SignDisplay;
using ZalraFen.Library.SignDisplay.Scheduling;
using ZalraFen.Library.UtilityHelpers;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.Forms
{
	/// <summary>
	/// Outputs a fullscreen SlimDX window for the digital signage to be rendered.
	/// </summary>
	public class SignageForm : TouchRenderForm, IPercentComplete
	{
        private SignRenderer signRenderer;
        private ZalrafenStateManager stateManager;
        private IBundlePlayer bundlePlayer;
        private IManifestPlayer manifestPlayer;
        private IPlayEngine playEngine;
        private TimeManager timeManager;
        private ScreensaverManager screensaverManager;
        private MaximiseDetector maximiseDetector;
        private AxWindowsMediaPlayer mediaPlayerControl;
        private System.ComponentModel.IContainer components;
        private static IEventLogger eventLogger = ZalrafenStateManager.Instance.Logger;	

        /// <summary>
		/// Initialises a new instance of the SignageForm class.
		/// </summary>
		public SignageForm()
		{
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialises a new instance of the SignageForm class, with the zalrafen state manager.
        /// </summary>
        /// <param name="stateManager">The zalrafen state manager.</param>
        public SignageForm(ZalrafenStateManager stateManager)
            : this()
        {
            this.screensaverManager = new ScreensaverManager(new TerminatorMain(), stateManager);
            this.maximiseDetector = new MaximiseDetector();
            this.StateManager = stateManager;
            this.KeyPress += this.FormKeyPress;
            this.FormClosed += this.SignageFormClosed;
            this.MouseMove += this.FormMouseMove;
            this.mediaPlayerControl.KeyDownEvent += this.MediaPlayerKeyDown;
            this.mediaPlayerControl.MouseDownEvent += this.MediaPlayerMouseDownEvent;
            this.mediaPlayerControl.MouseUpEvent += this.MediaPlayerMouseUpEvent;
            this.mediaPlayerControl.MouseMoveEvent += this.MediaPlayerMouseMove;
            this.mediaPlayerControl.PlayStateChange += this.MediaPlayerPlayStateChange;
            this.mediaPlayerControl.Ctlenabled = false;
            Application.Idle += this.ApplicationIdle;
            this.TouchUp += this.FormTouchUp;
            this.TouchDown += this.FormTouchDown;
        }

        /// <summary>
        /// Gets or sets the zalrafen state manager.
        /// </summary>
        public ZalrafenStateManager StateManager
        {
            get
            {
                return this.stateManager;
            }

            set
            {
                this.stateManager = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to suspend processing of the form.
        /// </summary>
        public bool SuspendProcessing { get; set; }

        /// <summary>
        /// Gets the media player control.
        /// </summary>
        internal AxWindowsMediaPlayer MediaPlayerControl
        {
            get
            {
                return this.mediaPlayerControl;
            }
        }

        /// <summary>
        /// Updates the loading animation with the specified percentage.
        /// </summary>
        /// <param name="percentage">The percentage to update the loading animation to.</param>
        public void UpdatePercentComplete(float percentage)
        {
            // perform this on the ui thread
            Action action = () =>
            {
                this.signRenderer.UpdateLoadingProgress(percentage);
            };
            this.Invoke(action);
        }

        /// <summary>
        /// Stops the currently displaying signage and clears the window screen.
        /// </summary>
        public void ClearSignageData()
        {
            Action action = () =>
            {
                this.PlaySignageData(null, new List<ISignData>(), new BoolHolder(false));
            };
            this.Invoke(action);
        }

        /// <summary>
        ///  Plays the given sign data onto the Signage window.
        /// </summary>
        /// <param name="manifest">The manifest to play back.</param>
        /// <param name="signData">The data for the sign to be rendered.</param>
        /// <param name="errorOccured">
        /// The output variable that flags whether or not an error occured 
        /// during the playback.
        /// </param>
        public void PlaySignageData(
            Manifest manifest, 
            IList<ISignData> signData,
            BoolHolder errorOccured)
        {
            Action action = () =>
            {
                try
                {
                    this.SuspendProcessing = false;
                    this.manifestPlayer.PlayManifest(manifest, signData);
                }
                catch (Exception e)
                {
                    eventLogger.LogError(e);
                    this.SuspendProcessing = true;
                    errorOccured.SetValue(true);
                }
            };
            this.Invoke(action);
        }

        /// <summary>
        /// Unregisters the device from the server.
        /// </summary>
        public void UnregisterDevice()
        {
            this.bundlePlayer.PlayMessageSign("Unregistering device");
            System.Threading.Thread.Sleep(1000);  // allow the form to print out the message before returning.
        }

        /// <summary>
        /// Method is used to handle screen resolution changes on the SignageForm. 
        /// This method is useful because a screen resolution change can cause the application to exit fullscreen.
        /// </summary>	
        public void ScreenChange()
        {
            // a hidden form keeps its renderer until it is shown again, as the renderer's initialisation would show it
            if (this.signRenderer != null && this.Visible)
            {
                this.signRenderer.ScreenChange(this);
            }
        }

        protected void ApplicationIdle(object sender, EventArgs e)
        {
            while (MessagePump.IsApplicationIdle)
            {
                bool zalraFenStateManagerNotInitialised = (ZalrafenStateManager.Instance.Configuration == null);
                if (this.SuspendProcessing || 
                    !System.Threading.Thread.CurrentThread.IsAlive || 
                    zalraFenStateManagerNotInitialised)
                {
                    return;
                }

                try
                {
                    if (this.signRenderer != null)
                    {
                        this.bundlePlayer.Update();
                        this.signRenderer.DrawFrame(this.bundlePlayer.SignTime);
                    }
                }
                catch (Exception ex)
                {
                    eventLogger.LogError(ex);
                    this.SuspendProcessing = true;
                }
            }
        }

        /// <summary>
        /// close all of the player objects on closing the main sign form.
        /// </summary>
        /// <param name="disposing">whether it's disposing or not.</param>
        protected override void Dispose(bool disposing)
        {
            this.SuspendProcessing = true;

            if (disposing)
            {
                if (this.mediaPlayerControl != null && !this.mediaPlayerControl.IsDisposed)
                {
                    this.mediaPlayerControl.Dispose();
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Try and dispose the sign renderer first as the media player graph
                // needs to be finished with first. 
                if (this.signRenderer != null)
                {
                    this.signRenderer.Dispose();
                }

                // Leave the clearing of media files until last to ensure nothing tries
                // to access the files once they are deleted.
                if (this.timeManager != null)
                {
                    this.timeManager.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.MediaPlayerControl.Visible = false;         
            this.MediaPlayerControl.uiMode = "none";
            this.MediaPlayerControl.windowlessVideo = true;
            this.MediaPlayerControl.stretchToFit = true;
            this.MediaPlayerControl.Margin = new Padding(0, 0, 0, 0);
            this.MediaPlayerControl.Padding = new Padding(0, 0, 0, 0);
        }
        
        /// <summary>
        /// Initialises after the form is activated and has load resources before the renderer begins drawing.
        /// Ensures the renderer and SlimDX device can be formed correctly when the form is gaining focus.
        /// </summary>
        /// <param name="e">Event args for OnActivated event.</param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (this.signRenderer == null)
            {
                this.timeManager = new TimeManager();
                PlayEngineStd playEngine = new PlayEngineStd(this.timeManager);
                SignRenderer signRenderer = new SignRenderer(playEngine);
                this.playEngine = playEngine;
                this.signRenderer = signRenderer;
                this.bundlePlayer = new BundlePlayerStd(signRenderer, this.timeManager, playEngine);
                SignSchedulePlayerStd signSchedulePlayer = new SignSchedulePlayerStd(this.bundlePlayer, this.timeManager);
                this.manifestPlayer = new ManifestPlayerStd(
                    signSchedulePlayer,
                    this.bundlePlayer);

                signRenderer.Initialize(this);
            }
        }

        /// <summary>
        /// Performs operations on resize.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            ZalrafenStateManager.Instance.SignageResized();
        }

        /// <summary>
        /// Performs operations on resize.
        /// </summary>
        /// <param name="e">The event arguments.</param>        
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.maximiseDetector != null)
            {
                if (this.maximiseDetector.GetChangedState(this) != null)
                {
                    ZalrafenStateManager.Instance.SignageResized();
                }
            }
        }   
        
        /// <summary>
        /// Performs Touch operations when touch input is released.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        protected void FormTouchUp(object sender, WMTouchEventArgs e)
        {
            if (e != null)
            {
                this.signRenderer.TouchUp(e.LocationX, e.LocationY, this.bundlePlayer.SignTime);
            }
        }
        
        /// <summary>
        /// Performs Touch operations when touch input is pressed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        protected void FormTouchDown(object sender, WMTouchEventArgs e)
        {
            this.screensaverManager.CheckTerminate();

            if (e != null)
            {
                this.signRenderer.TouchDown(e.LocationX, e.LocationY, this.bundlePlayer.SignTime);
            }
        }

        /// <summary>
        /// Key down handler for the form.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The args.</param>
        private void FormKeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPressHandler.ProcessKeyPress(this.stateManager, this.screensaverManager, e.KeyChar);
            if (e.KeyChar == 'E')
            {
                this.ShowEngineeringForm();
            }
        }

        /// <summary>
        /// Mouse move handler for the form.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The args.</param>
        private void FormMouseMove(object sender, MouseEventArgs e)
        {
            this.screensaverManager.CheckTerminate(e.X, e.Y);
        }

        private void SignageFormClosed(object sender, FormClosedEventArgs e)
        {
            UIUtilities.ExitApplication();
        }
        
        private void MediaPlayerKeyDown(object sender, _WMPOCXEvents_KeyDownEvent e)
        {
            KeyPressHandler.ProcessKeyPress(this.stateManager, this.screensaverManager, (char)e.nKeyCode);
            int shiftKeyMask = 1;

            // Check for the shift state as well.
            if ((e.nShiftState & shiftKeyMask) == shiftKeyMask && e.nKeyCode == (int)'E')
            {
                this.ShowEngineeringForm();
            }
        }
        
        private void MediaPlayerMouseUpEvent(object sender, _WMPOCXEvents_MouseUpEvent e)
        {
            int locationX = System.Windows.Forms.Cursor.Position.X - this.Location.X;
            int locationY = System.Windows.Forms.Cursor.Position.Y - this.Location.Y;
            this.signRenderer.TouchUp(locationX, locationY, this.bundlePlayer.SignTime);
        }

        private void MediaPlayerMouseMove(object sender, _WMPOCXEvents_MouseMoveEvent e)
        {
            int locationX = System.Windows.Forms.Cursor.Position.X - this.Location.X;
            int locationY = System.Windows.Forms.Cursor.Position.Y - this.Location.Y;
            this.screensaverManager.CheckTerminate(locationX, locationY);
        }

        /// <summary>
        /// Handles the able to play event to prevent video freeze.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments containing the event data.</param>
        private void MediaPlayerPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            const int Playing = 3;
            const double MillisecondsPerSecond = 1000d;
            
            if (e.newState == Playing)
            {
                // Convert the seconds returned by the media player instance to milliseconds
                // to seek the video player instance.
                double currentMilliseconds = 
                    this.mediaPlayerControl.Ctlcontrols.currentPosition * MillisecondsPerSecond;
                this.playEngine.ForceVideoTime(Convert.ToInt64(currentMilliseconds));
            }
        }

        private void MediaPlayerMouseDownEvent(object sender, _WMPOCXEvents_MouseDownEvent e)
        {
            int locationX = System.Windows.Forms.Cursor.Position.X - this.Location.X;
            int locationY = System.Windows.Forms.Cursor.Position.Y - this.Location.Y;
            this.signRenderer.TouchDown(locationX, locationY, this.bundlePlayer.SignTime);
        }

        private void ShowEngineeringForm()
        {
            this.SuspendProcessing = true;
            this.stateManager.Transition(ZalrafenState.Engineering);
            this.stateManager.ShowErrorMarker = false;
        }
        
        private void LogInformation(string message)
        {
            this.stateManager.LogInformation(message);
        }

        [System.CodeDom.Compiler.GeneratedCode("Winform Designer", "VS2012")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignageForm));
            this.mediaPlayerControl = new AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)this.mediaPlayerControl).BeginInit();
            this.SuspendLayout();
            // 
            // mediaPlayerControl
            // 
            this.mediaPlayerControl.Enabled = true;
            this.mediaPlayerControl.Location = new System.Drawing.Point(606, 184);
            this.mediaPlayerControl.Name = "mediaPlayerControl";
            this.mediaPlayerControl.OcxState = (AxHost.State)resources.GetObject("mediaPlayerControl.OcxState");
            this.mediaPlayerControl.Size = new System.Drawing.Size(296, 217);
            this.mediaPlayerControl.TabIndex = 0;
            // 
            // SignageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(892, 473);
            this.ControlBox = false;
            this.Controls.Add(this.mediaPlayerControl);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignageForm";
            this.Text = "ZalraFen Player";
            this.WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)this.mediaPlayerControl).EndInit();
            this.ResumeLayout(false);
        }
    }
}
