/*
 * Displays what the presenter passes to SetLicense: the licence level, whether a trial is valid,
 * and the granted permissions; OK just closes the dialog. SetLicense can be called repeatedly,
 * since each call rewrites both labels and rebuilds the list from scratch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// The licence screen: level, trial and granted permissions, as the presenter reads them from
    /// the licence service. Without a licence it says so.
    /// </summary>
    public class ViewLicense : ViewLicenseDesigner, IViewLicense
    {
        private System.ComponentModel.IContainer components = null;

        public ViewLicense()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All control updates run inside one delegate handed to InvokeMethode.
        /// </summary>
        public void SetLicense(string licenseLevel, bool isTrialLicenseValid, List<string> grantedPermissions)
        {
            MethodInvoker method = delegate ()
            {
                // A null or empty level shows No licence instead of a blank label.
                lblLicenseLevelValue.Text = string.IsNullOrEmpty(licenseLevel) ? "No licence" : licenseLevel;
                lblTrialValue.Text = isTrialLicenseValid ? "Valid" : "None";
                // Cleared first so a repeated call replaces the list instead of appending to it.
                lbPermissions.Items.Clear();
                // A null list and an empty list both show a single No permission granted line.
                if (grantedPermissions == null || grantedPermissions.Count == 0)
                {
                    lbPermissions.Items.Add("No permission granted");
                }
                else
                {
                    // Permissions are listed in the order given, duplicates included.
                    foreach (var permission in grantedPermissions)
                        lbPermissions.Items.Add(permission);
                }
            };
            InvokeMethode(method);
        }

        private void BtOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            this.lblLicenseLevel = new DevExpress.XtraEditors.LabelControl();
            this.lblLicenseLevelValue = new DevExpress.XtraEditors.LabelControl();
            this.lblTrial = new DevExpress.XtraEditors.LabelControl();
            this.lblTrialValue = new DevExpress.XtraEditors.LabelControl();
            this.lblPermissions = new DevExpress.XtraEditors.LabelControl();
            this.lbPermissions = new DevExpress.XtraEditors.ListBoxControl();
            this.btOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.lbPermissions)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLicenseLevel
            // 
            this.lblLicenseLevel.Location = new System.Drawing.Point(12, 15);
            this.lblLicenseLevel.Name = "lblLicenseLevel";
            this.lblLicenseLevel.Text = "Licence";
            // 
            // lblLicenseLevelValue
            // 
            this.lblLicenseLevelValue.Location = new System.Drawing.Point(120, 15);
            this.lblLicenseLevelValue.Name = "lblLicenseLevelValue";
            this.lblLicenseLevelValue.Text = "";
            // 
            // lblTrial
            // 
            this.lblTrial.Location = new System.Drawing.Point(12, 40);
            this.lblTrial.Name = "lblTrial";
            this.lblTrial.Text = "Trial";
            // 
            // lblTrialValue
            // 
            this.lblTrialValue.Location = new System.Drawing.Point(120, 40);
            this.lblTrialValue.Name = "lblTrialValue";
            this.lblTrialValue.Text = "";
            // 
            // lblPermissions
            // 
            this.lblPermissions.Location = new System.Drawing.Point(12, 70);
            this.lblPermissions.Name = "lblPermissions";
            this.lblPermissions.Text = "Permissions";
            // 
            // lbPermissions
            // 
            this.lbPermissions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lbPermissions.Location = new System.Drawing.Point(12, 90);
            this.lbPermissions.Name = "lbPermissions";
            this.lbPermissions.Size = new System.Drawing.Size(316, 120);
            this.lbPermissions.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.Location = new System.Drawing.Point(253, 220);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 0;
            this.btOk.Text = "&Ok";
            this.btOk.Click += new System.EventHandler(this.BtOk_Click);
            // 
            // ViewLicense
            // 
            this.AcceptButton = this.btOk;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(340, 255);
            this.Controls.Add(this.lblLicenseLevel);
            this.Controls.Add(this.lblLicenseLevelValue);
            this.Controls.Add(this.lblTrial);
            this.Controls.Add(this.lblTrialValue);
            this.Controls.Add(this.lblPermissions);
            this.Controls.Add(this.lbPermissions);
            this.Controls.Add(this.btOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewLicense";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "Licence";
            this.Text = "Licence";
            ((System.ComponentModel.ISupportInitialize)(this.lbPermissions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblLicenseLevel;
        private DevExpress.XtraEditors.LabelControl lblLicenseLevelValue;
        private DevExpress.XtraEditors.LabelControl lblTrial;
        private DevExpress.XtraEditors.LabelControl lblTrialValue;
        private DevExpress.XtraEditors.LabelControl lblPermissions;
        private DevExpress.XtraEditors.ListBoxControl lbPermissions;
        private DevExpress.XtraEditors.SimpleButton btOk;
    }
}
