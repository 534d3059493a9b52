namespace ZalraFen.Library.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using ZalraFen.Library.Resources;
    using UtilityHelpers;

    /// <summary>
    /// Shows the device registration: the four steps, each with an image and a status text.
    /// </summary>
    public class RegistrationForm : Form
    {
        private readonly Dictionary<RegistrationState, PictureBox> stepImages = new Dictionary<RegistrationState, PictureBox>();
        private readonly Dictionary<RegistrationState, Label> stepTexts = new Dictionary<RegistrationState, Label>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationForm"/> class.
        /// </summary>
        /// <param name="stateManager">The state manager.</param>
        public RegistrationForm(ZalrafenStateManager stateManager)
        {
            this.StateManager = stateManager;
            this.Text = Resources.RegistrationForm;
            this.BackColor = Color.White;
            this.ClientSize = new Size(640, 400);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(20) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.Controls.Add(new PictureBox { Image = LoadImage(Resources.ZalraFenLogo), SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(40, 40) });
            layout.Controls.Add(new Label { Text = Resources.DeviceRegistration, Font = new Font(this.Font.FontFamily, 16f), AutoSize = true });
            // Blank cell under the logo, so the welcome text lands in the wide second column.
            layout.Controls.Add(new Label());
            layout.Controls.Add(new Label { Text = Resources.WelcomMessage, AutoSize = true });
            // One image and one label per step, added row by row in enum order and keyed by step
            // for later updates.
            foreach (RegistrationState state in Enum.GetValues(typeof(RegistrationState)))
            {
                this.stepImages[state] = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(32, 32) };
                this.stepTexts[state] = new Label { AutoSize = true };
                layout.Controls.Add(this.stepImages[state]);
                layout.Controls.Add(this.stepTexts[state]);
            }

            this.Controls.Add(layout);
            // Closing this window ends the whole application.
            this.FormClosed += (sender, e) => UIUtilities.ExitApplication();
        }

        /// <summary>
        /// Gets the state manager.
        /// </summary>
        public ZalrafenStateManager StateManager { get; private set; }

        /// <summary>
        /// Shows the steps as waiting, connecting to the server first.
        /// </summary>
        public void StartRegistration()
        {
            this.OnUiThread(() =>
            {
                foreach (var image in this.stepImages.Values)
                {
                    // Every step starts on the preloader. If that file is missing, each box is
                    // left blank.
                    ShowImage(image, LoadImage(Resources.PreloaderImageSmall));
                }

                this.stepTexts[RegistrationState.Connected].Text = Resources.ConnectingToCloud;
                this.stepTexts[RegistrationState.AcquiredId].Text = string.Empty;
                this.stepTexts[RegistrationState.WaitOver].Text = Resources.WaitingForRegistration;
                this.stepTexts[RegistrationState.Configuring].Text = string.Empty;
            });
        }

        /// <summary>
        /// Shows an image beside a step.
        /// </summary>
        /// <param name="state">The step.</param>
        /// <param name="imageFilePath">The image file.</param>
        public void UpdateImage(RegistrationState state, string imageFilePath)
        {
            // Takes a full path. Unlike LoadImage, the images folder is not prepended.
            this.OnUiThread(() => ShowImage(this.stepImages[state], LoadImageFile(imageFilePath)));
        }

        /// <summary>
        /// Shows a step's status text.
        /// </summary>
        /// <param name="state">The step.</param>
        /// <param name="text">The text.</param>
        public void SetRegistrationStatusText(RegistrationState state, string text)
        {
            this.OnUiThread(() => this.stepTexts[state].Text = text);
        }

        /// <summary>
        /// Moves the player on to signage once registration is done.
        /// </summary>
        public void TransitionToSignageMode()
        {
            this.OnUiThread(() => this.StateManager.Transition(ZalrafenState.Signage));
        }

        private static Image LoadImage(string fileName)
        {
            // The folder is joined by plain concatenation, so it must end with a path separator.
            return LoadImageFile(ZalrafenStateManager.Instance.ApplicationConfiguration.ImagesFolder + fileName);
        }

        private static Image LoadImageFile(string path)
        {
            // A missing file gives null, which leaves the box blank instead of throwing.
            // Image.FromFile keeps the file locked until the image is disposed.
            return File.Exists(path) ? Image.FromFile(path) : null;
        }

        /// <summary>Shows an image in a step's box and releases the one it replaces, with its file.</summary>
        private static void ShowImage(PictureBox box, Image image)
        {
            // The old image is disposed only after the box holds the new one, so the box never
            // paints a disposed image.
            var previous = box.Image;
            box.Image = image;
            if (previous != null)
            {
                previous.Dispose();
            }
        }

        /// <summary>
        /// Calls from other threads block until the UI thread has run the action.
        /// </summary>
        private void OnUiThread(Action action)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
