namespace ZalraFen.Library.Forms
{
    using System.Windows.Forms;
    using UtilityHelpers;

    using ZalraFen.Library.Resources;

    public partial class EngineeringForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        [System.CodeDom.Compiler.GeneratedCode("Winform Designer", "VS2012")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EngineeringForm));
            this.edit = new System.Windows.Forms.Button();
            this.viewDiagnostics = new System.Windows.Forms.Button();
            this.clearData = new System.Windows.Forms.Button();
            this.unregister = new System.Windows.Forms.Button();
            this.exit = new System.Windows.Forms.Button();
            this.done = new System.Windows.Forms.Button();
            this.deviceId = new System.Windows.Forms.Label();
            this.playerVersion = new System.Windows.Forms.Label();
            this.address = new System.Windows.Forms.Label();
            this.siteZone = new System.Windows.Forms.Label();
            this.recentError = new System.Windows.Forms.Label();
            this.deviceIdCaption = new System.Windows.Forms.Label();
            this.playerVersionCaption = new System.Windows.Forms.Label();
            this.addressCaption = new System.Windows.Forms.Label();
            this.siteZoneCaption = new System.Windows.Forms.Label();
            this.recentErrorCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // edit
            // 
            this.edit.AutoSize = true;
            this.edit.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.edit.Location = new System.Drawing.Point(333, 189);
            this.edit.Name = "edit";
            this.edit.Size = new System.Drawing.Size(6, 6);
            this.edit.TabIndex = 0;
            this.edit.UseVisualStyleBackColor = true;
            this.edit.Click += new System.EventHandler(this.EditSettings);
            // 
            // viewDiagnostics
            // 
            this.viewDiagnostics.AutoSize = true;
            this.viewDiagnostics.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.viewDiagnostics.Location = new System.Drawing.Point(333, 222);
            this.viewDiagnostics.Name = "viewDiagnostics";
            this.viewDiagnostics.Size = new System.Drawing.Size(6, 6);
            this.viewDiagnostics.TabIndex = 1;
            this.viewDiagnostics.UseVisualStyleBackColor = true;
            this.viewDiagnostics.Click += new System.EventHandler(this.ViewDiagnostics);
            // 
            // clearData
            // 
            this.clearData.AutoSize = true;
            this.clearData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.clearData.Location = new System.Drawing.Point(333, 256);
            this.clearData.Name = "clearData";
            this.clearData.Size = new System.Drawing.Size(6, 6);
            this.clearData.TabIndex = 2;
            this.clearData.UseVisualStyleBackColor = true;
            this.clearData.Click += new System.EventHandler(this.ClearSignageData);
            // 
            // unregister
            // 
            this.unregister.AutoSize = true;
            this.unregister.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unregister.Location = new System.Drawing.Point(333, 291);
            this.unregister.Name = "unregister";
            this.unregister.Size = new System.Drawing.Size(6, 6);
            this.unregister.TabIndex = 3;
            this.unregister.UseVisualStyleBackColor = true;
            this.unregister.Click += new System.EventHandler(this.UnregisterDevice);
            // 
            // exit
            // 
            this.exit.AutoSize = true;
            this.exit.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exit.Location = new System.Drawing.Point(333, 326);
            this.exit.Name = "exit";
            this.exit.Size = new System.Drawing.Size(6, 6);
            this.exit.TabIndex = 4;
            this.exit.UseVisualStyleBackColor = true;
            this.exit.Click += new System.EventHandler(this.ExitPlayer);
            // 
            // done
            // 
            this.done.AutoSize = true;
            this.done.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.done.Location = new System.Drawing.Point(333, 387);
            this.done.Name = "done";
            this.done.Size = new System.Drawing.Size(6, 6);
            this.done.TabIndex = 5;
            this.done.UseVisualStyleBackColor = true;
            this.done.Click += new System.EventHandler(this.Done);
            // 
            // deviceId
            // 
            this.deviceId.AutoSize = true;
            this.deviceId.Location = new System.Drawing.Point(519, 38);
            this.deviceId.Name = "deviceId";
            this.deviceId.Size = new System.Drawing.Size(0, 13);
            this.deviceId.TabIndex = 6;
            // 
            // playerVersion
            // 
            this.playerVersion.AutoSize = true;
            this.playerVersion.Location = new System.Drawing.Point(519, 67);
            this.playerVersion.Name = "playerVersion";
            this.playerVersion.Size = new System.Drawing.Size(0, 13);
            this.playerVersion.TabIndex = 7;
            // 
            // address
            // 
            this.address.AutoSize = true;
            this.address.Location = new System.Drawing.Point(519, 95);
            this.address.Name = "address";
            this.address.Size = new System.Drawing.Size(0, 13);
            this.address.TabIndex = 8;
            // 
            // siteZone
            // 
            this.siteZone.AutoSize = true;
            this.siteZone.Location = new System.Drawing.Point(519, 121);
            this.siteZone.Name = "siteZone";
            this.siteZone.Size = new System.Drawing.Size(0, 13);
            this.siteZone.TabIndex = 9;
            // 
            // recentError
            // 
            this.recentError.AutoSize = true;
            this.recentError.Location = new System.Drawing.Point(519, 148);
            this.recentError.Name = "recentError";
            this.recentError.Size = new System.Drawing.Size(0, 13);
            this.recentError.TabIndex = 10;
            // 
            // deviceIdCaption
            // 
            this.deviceIdCaption.AutoSize = true;
            this.deviceIdCaption.Location = new System.Drawing.Point(330, 38);
            this.deviceIdCaption.Name = "deviceIdCaption";
            this.deviceIdCaption.Size = new System.Drawing.Size(0, 13);
            this.deviceIdCaption.TabIndex = 11;
            // 
            // playerVersionCaption
            // 
            this.playerVersionCaption.AutoSize = true;
            this.playerVersionCaption.Location = new System.Drawing.Point(330, 67);
            this.playerVersionCaption.Name = "playerVersionCaption";
            this.playerVersionCaption.Size = new System.Drawing.Size(0, 13);
            this.playerVersionCaption.TabIndex = 12;
            // 
            // addressCaption
            // 
            this.addressCaption.AutoSize = true;
            this.addressCaption.Location = new System.Drawing.Point(330, 95);
            this.addressCaption.Name = "addressCaption";
            this.addressCaption.Size = new System.Drawing.Size(0, 13);
            this.addressCaption.TabIndex = 13;
            // 
            // siteZoneCaption
            // 
            this.siteZoneCaption.AutoSize = true;
            this.siteZoneCaption.Location = new System.Drawing.Point(333, 121);
            this.siteZoneCaption.Name = "siteZoneCaption";
            this.siteZoneCaption.Size = new System.Drawing.Size(0, 13);
            this.siteZoneCaption.TabIndex = 14;
            // 
            // recentErrorCaption
            // 
            this.recentErrorCaption.AutoSize = true;
            this.recentErrorCaption.Location = new System.Drawing.Point(333, 148);
            this.recentErrorCaption.Name = "recentErrorCaption";
            this.recentErrorCaption.Size = new System.Drawing.Size(0, 13);
            this.recentErrorCaption.TabIndex = 15;
            // 
            // EngineeringForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(849, 430);
            this.Controls.Add(this.recentErrorCaption);
            this.Controls.Add(this.siteZoneCaption);
            this.Controls.Add(this.addressCaption);
            this.Controls.Add(this.playerVersionCaption);
            this.Controls.Add(this.deviceIdCaption);
            this.Controls.Add(this.recentError);
            this.Controls.Add(this.siteZone);
            this.Controls.Add(this.address);
            this.Controls.Add(this.playerVersion);
            this.Controls.Add(this.deviceId);
            this.Controls.Add(this.done);
            this.Controls.Add(this.exit);
            this.Controls.Add(this.unregister);
            this.Controls.Add(this.clearData);
            this.Controls.Add(this.viewDiagnostics);
            this.Controls.Add(this.edit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EngineeringForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button edit;
        private Button viewDiagnostics;
        private Button clearData;
        private Button unregister;
        private Button exit;
        private Button done;
        private Label deviceId;
        private Label playerVersion;
        private Label address;
        private Label siteZone;
        private Label recentError;
        private Label deviceIdCaption;
        private Label playerVersionCaption;
        private Label addressCaption;
        private Label siteZoneCaption;
        private Label recentErrorCaption;
    }
}
