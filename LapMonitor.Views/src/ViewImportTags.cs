/*
 * Holds one project path and raises an event when Import is pressed, leaving the path check, the
 * import and any closing to the handler. Import never closes the dialog itself; only Cancel does.
 */
using System;
using System.Windows.Forms;
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// Import tags dialog: the project file whose tags are imported. Import asks the presenter
    /// (ImportAsked), which checks the path, imports and closes the dialog on success.
    /// </summary>
    public class ViewImportTags : ViewImportTagsDesigner, IViewImportTags
    {
        private System.ComponentModel.IContainer components = null;

        public ViewImportTags()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised on every Import click, even with a blank path; with no subscriber the click does
        /// nothing.
        /// </summary>
        public event EventHandler ImportAsked;

        /// <summary>
        /// The setter maps null to an empty string, so the getter never returns null; the file
        /// picker also writes through it.
        /// </summary>
        public string ProjectPath
        {
            get => txtProjectPath.Text;
            set => txtProjectPath.Text = value ?? string.Empty;
        }

        private void BtProjectPath_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "LapMonitor project (*.01K)|*.01K|All files (*.*)|*.*";
                // A cancelled picker keeps the current path.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ProjectPath = dialog.FileName;
            }
        }

        private void BtImport_Click(object sender, EventArgs e)
        {
            // No check or trimming happens here; the handler reads ProjectPath itself.
            ImportAsked?.Invoke(this, EventArgs.Empty);
        }

        private void BtCancel_Click(object sender, EventArgs e)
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
            this.lblProjectPath = new DevExpress.XtraEditors.LabelControl();
            this.txtProjectPath = new DevExpress.XtraEditors.TextEdit();
            this.btProjectPath = new DevExpress.XtraEditors.SimpleButton();
            this.btImport = new DevExpress.XtraEditors.SimpleButton();
            this.btCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPath)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProjectPath
            // 
            this.lblProjectPath.Location = new System.Drawing.Point(12, 15);
            this.lblProjectPath.Name = "lblProjectPath";
            this.lblProjectPath.Text = "Project";
            // 
            // txtProjectPath
            // 
            this.txtProjectPath.Location = new System.Drawing.Point(80, 12);
            this.txtProjectPath.Name = "txtProjectPath";
            this.txtProjectPath.Size = new System.Drawing.Size(300, 20);
            this.txtProjectPath.TabIndex = 0;
            // 
            // btProjectPath
            // 
            this.btProjectPath.Location = new System.Drawing.Point(386, 11);
            this.btProjectPath.Name = "btProjectPath";
            this.btProjectPath.Size = new System.Drawing.Size(30, 22);
            this.btProjectPath.TabIndex = 1;
            this.btProjectPath.Text = "...";
            this.btProjectPath.Click += new System.EventHandler(this.BtProjectPath_Click);
            // 
            // btImport
            // 
            this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btImport.Location = new System.Drawing.Point(260, 50);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(75, 23);
            this.btImport.TabIndex = 2;
            this.btImport.Text = "&Import";
            this.btImport.Click += new System.EventHandler(this.BtImport_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(341, 50);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "C&ancel";
            this.btCancel.Click += new System.EventHandler(this.BtCancel_Click);
            // 
            // ViewImportTags
            // 
            this.AcceptButton = this.btImport;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(428, 85);
            this.Controls.Add(this.lblProjectPath);
            this.Controls.Add(this.txtProjectPath);
            this.Controls.Add(this.btProjectPath);
            this.Controls.Add(this.btImport);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewImportTags";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "Import tags";
            this.Text = "Import tags";
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPath)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblProjectPath;
        private DevExpress.XtraEditors.TextEdit txtProjectPath;
        private DevExpress.XtraEditors.SimpleButton btProjectPath;
        private DevExpress.XtraEditors.SimpleButton btImport;
        private DevExpress.XtraEditors.SimpleButton btCancel;
    }
}
