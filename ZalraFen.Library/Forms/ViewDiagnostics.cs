/*
 * Shows the logger's buffered errors, warnings and information messages in a borderless,
 * screen-centred window, as a top-down scrolling flow panel of bold headings and message labels
 * plus a dismiss button. InitializeComponent builds the panel and frame first. The state-manager
 * constructor then runs InitializeControls, which reads each message collection from the logger
 * and fills one section per non-empty category, newest message first. The parameterless
 * constructor stops after InitializeComponent, giving an empty frame with no dismiss button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace ZalraFen.Library.Forms
{
	/// <summary>
	/// Designer class of the form.
	/// </summary>
	public class ViewDiagnostics : Form
	{
		#region Variables
		/// <summary>
		/// InitializeControls reads the logger from this without a null check, so it must be set
		/// before that method runs.
		/// </summary>
		ZalrafenStateManager stateManager;
		Label errorHeading;
		Label warningHeading;
		Label infoHeading;
		Label errorMsg;
		Label warningMsg;
		Label infoMsg;
		System.ComponentModel.IContainer components;
		Button dismiss;
		FlowLayoutPanel panel;
		#endregion Variables

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ZalraFen.Library.Forms.ViewDiagnostics"/> class.
		/// </summary>
		public ViewDiagnostics()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ZalraFen.Library.Forms.ViewDiagnostics"/> class.
		/// </summary>
		/// <param name="stateManager">State manager.</param>
		public ViewDiagnostics(ZalrafenStateManager stateManager)
		{
			this.stateManager = stateManager;
			InitializeComponent();
			InitializeControls();
		}
		#endregion Constructor

		#region Properties
		/// <summary>
		/// Gets or sets the state manager.
		/// </summary>
		/// <value>The state manager.</value>
		public ZalrafenStateManager StateManager {
			get { return stateManager;}
			set { stateManager = value;}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Dismisses the form.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event Arguments.</param>
		protected void DismissForm (object sender, EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// Joins back the collection into a continuous string.
		/// </summary>
		/// <returns>The messages.</returns>
		/// <param name="messageCollection">Message collection.</param>
		private static string GetMessages(IReadOnlyCollection<string> messageCollection)
		{
			var message = new System.Text.StringBuilder();
			if (messageCollection != null) {
                // The queues list oldest first, so reversing puts the newest message at the top of
                // each label.
                foreach (var msgItm in messageCollection.Reverse())
				{
					message.Append(msgItm).AppendLine();
				}
			}
			return message.ToString();
		}
		
		/// <summary>
		/// Initializes the controls.
		/// </summary>
		private void InitializeControls(){
			panel.Padding = new Padding(10, 10, 10, 10);
			var logger = stateManager.Logger;
			// A category with no messages gets neither heading nor label, so the panel shows only
			// non-empty sections, in error, warning, info order.
			if (logger.ErrorMessages.Count > 0){
				// The null check keeps a repeated call from adding a second heading and label;
				// later calls only refresh the text.
				if(this.errorMsg == null){
					this.errorMsg = new Label();
					this.errorHeading = new Label();
					// The heading is added before its message label so the top-down flow panel
					// stacks it above.
					this.panel.Controls.Add(this.errorHeading);
					this.panel.Controls.Add(this.errorMsg);
					this.errorHeading.Text = Resources.Resources.ErrorLabel;
					this.errorHeading.Font = new Font(this.errorHeading.Font, FontStyle.Bold);
					this.errorMsg.AutoSize = true;
					this.errorMsg.Anchor = AnchorStyles.Left;
					this.errorMsg.Padding = new Padding(10, 0, 20, 0);
					this.errorMsg.Font = new Font("Microsoft Sans Serif", 12);
					this.errorMsg.Width = 550;
				}
				// The extra newline separates this block from the next heading.
				this.errorMsg.Text = GetMessages(logger.ErrorMessages) + Environment.NewLine;
			}

			if (logger.WarningMessages.Count > 0){
				if(this.warningMsg == null){
					this.warningMsg = new Label();
					this.warningHeading = new Label();
					this.panel.Controls.Add(this.warningHeading);
					this.panel.Controls.Add(this.warningMsg);
					this.warningHeading.Text = Resources.Resources.WarningLabel;
					this.warningHeading.Font = new Font(this.warningHeading.Font, FontStyle.Bold);
					this.warningMsg.AutoSize = true;
					this.warningMsg.Anchor = AnchorStyles.Left;
					this.warningMsg.Padding = new Padding(10, 0, 20, 0);
					this.warningMsg.Font = new Font("Microsoft Sans Serif", 12);
					this.warningMsg.Width = 550;
				}
				this.warningMsg.Text = GetMessages(logger.WarningMessages) + Environment.NewLine;
			}
			if (logger.InformationMessages.Count > 0){
				if(this.infoMsg == null){
					this.infoMsg = new Label();
					this.infoHeading = new Label();
					this.panel.Controls.Add(this.infoHeading);
					this.panel.Controls.Add(this.infoMsg);
					this.infoHeading.Text = Resources.Resources.InfoLabel;
					this.infoHeading.Font = new Font(this.infoHeading.Font, FontStyle.Bold);
					this.infoMsg.AutoSize = true;
					this.infoMsg.Anchor = AnchorStyles.Left;
					// The info block, last in the flow, also gets 20 pixels of bottom padding.
					this.infoMsg.Padding = new Padding(10, 0, 20, 20);
					this.infoMsg.Font = new Font("Microsoft Sans Serif", 12);
					this.infoMsg.Width = 550;
				}
				this.infoMsg.Text = GetMessages(logger.InformationMessages);
			}
            if(this.dismiss == null) {
                this.dismiss = new Button();
                this.dismiss.Text = Resources.Resources.CancelButtonText;
                this.dismiss.AutoSize = true;
                // Places the button's left edge one button-width left of the form's midpoint,
                // below the panel. A 600-wide form with a 75-wide button puts it at x 225, and a
                // 300-high panel puts it at y 320.
                this.dismiss.Location = new Point(this.Width/2 - this.dismiss.Width, this.panel.Height+20);
                this.dismiss.Margin = new Padding(0, 20, 0, 20);
                this.dismiss.Click += new EventHandler(DismissForm);
                this.Controls.Add(this.dismiss);
            }
		}

		/// <summary>
		/// Dispose of any outstanding resources.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container is released only on explicit disposal; the base call then
			// disposes the form's controls.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel = new System.Windows.Forms.FlowLayoutPanel();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.AutoScroll = true;
			this.panel.AutoScrollMargin = new System.Drawing.Size(20, 0);
			this.panel.AutoScrollMinSize = new System.Drawing.Size(400, 300);
			this.panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.panel.Location = new System.Drawing.Point(13, 13);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(600, 300);
			this.panel.TabIndex = 0;
			this.panel.WrapContents = false;
			// 
			// ViewDiagnostics
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(600, 300);
			this.Controls.Add(this.panel);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "ViewDiagnostics";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion Methods
	}
}
