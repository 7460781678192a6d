/*
 * Shows the program's name and its assembly version, written by the constructor, plus four process
 * figures and a list of licence lines pushed in through the property setters. Each setter hands
 * its control update to InvokeMethode, while the getters read the controls directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Atom.Mvp.Form.Lib.AboutForm;
using LapMonitor.StaticData;

namespace LapMonitor.Views
{
    /// <summary>
    /// The About box of LapMonitor (PresenterAbout): name and version of the program, the process
    /// figures and the open-source licences.
    /// </summary>
    public class ViewAbout : ViewDesignerAbout, IViewAbout
    {
        private System.ComponentModel.IContainer components = null;

        private List<string> openSourceLicences = new List<string>();

        public ViewAbout()
        {
            // Has to come first, since the labels written just below are created there.
            InitializeComponent();

            this.lblAppName.Text = LocalRes.AppName;
            this.lblVersion.Text = "Version " + typeof(ViewAbout).Assembly.GetName().Version;
        }

        public string ProcessMemory
        {
            get => lblProcessMemoryValue.Text;
            // The four figure setters work alike and write only the value label, beside the fixed
            // caption made in InitializeComponent.
            set => InvokeMethode(delegate () { lblProcessMemoryValue.Text = value; });
        }

        public string ProcessGdiObject
        {
            get => lblProcessGdiObjectValue.Text;
            set => InvokeMethode(delegate () { lblProcessGdiObjectValue.Text = value; });
        }

        public string ProcessUserObject
        {
            get => lblProcessUserObjectValue.Text;
            set => InvokeMethode(delegate () { lblProcessUserObjectValue.Text = value; });
        }

        public string ProcessHandles
        {
            get => lblProcessHandlesValue.Text;
            set => InvokeMethode(delegate () { lblProcessHandlesValue.Text = value; });
        }

        public List<string> OpenSourceLicences
        {
            get => openSourceLicences;
            set
            {
                // Null becomes an empty list, so the getter never returns null; a given list is
                // kept by reference, so later changes to it appear only after another set.
                openSourceLicences = value ?? new List<string>();
                InvokeMethode(delegate ()
                {
                    // Cleared first so each set replaces the shown lines instead of adding to
                    // them; each string becomes one list box item.
                    lbOpenSourceLicences.Items.Clear();
                    foreach (var line in openSourceLicences)
                        lbOpenSourceLicences.Items.Add(line);
                });
            }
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

        /// <summary>
        /// The name and version labels start empty and are filled by the constructor; btOk is the
        /// AcceptButton, so Enter closes the form like a click on Ok.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAppName = new DevExpress.XtraEditors.LabelControl();
            this.lblVersion = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessMemory = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessMemoryValue = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessGdiObject = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessGdiObjectValue = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessUserObject = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessUserObjectValue = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessHandles = new DevExpress.XtraEditors.LabelControl();
            this.lblProcessHandlesValue = new DevExpress.XtraEditors.LabelControl();
            this.lblOpenSource = new DevExpress.XtraEditors.LabelControl();
            this.lbOpenSourceLicences = new DevExpress.XtraEditors.ListBoxControl();
            this.btOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.lbOpenSourceLicences)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAppName
            // 
            this.lblAppName.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblAppName.Appearance.Options.UseFont = true;
            this.lblAppName.Location = new System.Drawing.Point(12, 12);
            this.lblAppName.Name = "lblAppName";
            this.lblAppName.Text = "";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 40);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Text = "";
            // 
            // lblProcessMemory
            // 
            this.lblProcessMemory.Location = new System.Drawing.Point(12, 70);
            this.lblProcessMemory.Name = "lblProcessMemory";
            this.lblProcessMemory.Text = "Memory";
            // 
            // lblProcessMemoryValue
            // 
            this.lblProcessMemoryValue.Location = new System.Drawing.Point(150, 70);
            this.lblProcessMemoryValue.Name = "lblProcessMemoryValue";
            this.lblProcessMemoryValue.Text = "";
            // 
            // lblProcessGdiObject
            // 
            this.lblProcessGdiObject.Location = new System.Drawing.Point(12, 90);
            this.lblProcessGdiObject.Name = "lblProcessGdiObject";
            this.lblProcessGdiObject.Text = "GDI objects";
            // 
            // lblProcessGdiObjectValue
            // 
            this.lblProcessGdiObjectValue.Location = new System.Drawing.Point(150, 90);
            this.lblProcessGdiObjectValue.Name = "lblProcessGdiObjectValue";
            this.lblProcessGdiObjectValue.Text = "";
            // 
            // lblProcessUserObject
            // 
            this.lblProcessUserObject.Location = new System.Drawing.Point(12, 110);
            this.lblProcessUserObject.Name = "lblProcessUserObject";
            this.lblProcessUserObject.Text = "User objects";
            // 
            // lblProcessUserObjectValue
            // 
            this.lblProcessUserObjectValue.Location = new System.Drawing.Point(150, 110);
            this.lblProcessUserObjectValue.Name = "lblProcessUserObjectValue";
            this.lblProcessUserObjectValue.Text = "";
            // 
            // lblProcessHandles
            // 
            this.lblProcessHandles.Location = new System.Drawing.Point(12, 130);
            this.lblProcessHandles.Name = "lblProcessHandles";
            this.lblProcessHandles.Text = "Handles";
            // 
            // lblProcessHandlesValue
            // 
            this.lblProcessHandlesValue.Location = new System.Drawing.Point(150, 130);
            this.lblProcessHandlesValue.Name = "lblProcessHandlesValue";
            this.lblProcessHandlesValue.Text = "";
            // 
            // lblOpenSource
            // 
            this.lblOpenSource.Location = new System.Drawing.Point(12, 160);
            this.lblOpenSource.Name = "lblOpenSource";
            this.lblOpenSource.Text = "Open source";
            // 
            // lbOpenSourceLicences
            // 
            this.lbOpenSourceLicences.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOpenSourceLicences.Location = new System.Drawing.Point(12, 180);
            this.lbOpenSourceLicences.Name = "lbOpenSourceLicences";
            this.lbOpenSourceLicences.Size = new System.Drawing.Size(376, 120);
            this.lbOpenSourceLicences.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.Location = new System.Drawing.Point(313, 310);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 0;
            this.btOk.Text = "&Ok";
            this.btOk.Click += new System.EventHandler(this.BtOk_Click);
            // 
            // ViewAbout
            // 
            this.AcceptButton = this.btOk;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 345);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProcessMemory);
            this.Controls.Add(this.lblProcessMemoryValue);
            this.Controls.Add(this.lblProcessGdiObject);
            this.Controls.Add(this.lblProcessGdiObjectValue);
            this.Controls.Add(this.lblProcessUserObject);
            this.Controls.Add(this.lblProcessUserObjectValue);
            this.Controls.Add(this.lblProcessHandles);
            this.Controls.Add(this.lblProcessHandlesValue);
            this.Controls.Add(this.lblOpenSource);
            this.Controls.Add(this.lbOpenSourceLicences);
            this.Controls.Add(this.btOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewAbout";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "About";
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.lbOpenSourceLicences)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblAppName;
        private DevExpress.XtraEditors.LabelControl lblVersion;
        private DevExpress.XtraEditors.LabelControl lblProcessMemory;
        private DevExpress.XtraEditors.LabelControl lblProcessMemoryValue;
        private DevExpress.XtraEditors.LabelControl lblProcessGdiObject;
        private DevExpress.XtraEditors.LabelControl lblProcessGdiObjectValue;
        private DevExpress.XtraEditors.LabelControl lblProcessUserObject;
        private DevExpress.XtraEditors.LabelControl lblProcessUserObjectValue;
        private DevExpress.XtraEditors.LabelControl lblProcessHandles;
        private DevExpress.XtraEditors.LabelControl lblProcessHandlesValue;
        private DevExpress.XtraEditors.LabelControl lblOpenSource;
        private DevExpress.XtraEditors.ListBoxControl lbOpenSourceLicences;
        private DevExpress.XtraEditors.SimpleButton btOk;
    }
}
