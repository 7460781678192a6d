/*
 * Collects a project file path and three import switches, then hands them to the presenter in a
 * single call and closes. The path can be typed or picked with the file dialog. The check boxes
 * are read only when Import is pressed, so nothing is cached between clicks.
 */
using System;
using System.Windows.Forms;
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// Import project dialog: the project file to import from and the parts to take (alarms and
    /// layouts, filters, tags). Import hands them to the presenter, which runs the import in the
    /// background, and closes the dialog.
    /// </summary>
    public class ViewImportProject : ViewImportProjectDesigner, IViewImportProject
    {
        private System.ComponentModel.IContainer components = null;

        public ViewImportProject()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the raw box text, untrimmed; the Import handler trims it before passing it on.
        /// </summary>
        public string ProjectPath => txtProjectPath.Text;

        /// <summary>
        /// Backs the box captioned alarms, layouts and print presets, which starts ticked; the
        /// filter and tag boxes start unticked.
        /// </summary>
        public bool ImportChannels => chkImportChannels.Checked;

        public bool ImportTags => chkImportTags.Checked;

        public bool ImportFilters => chkImportFilters.Checked;

        private void BtProjectPath_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "LapMonitor project (*.01K)|*.01K|All files (*.*)|*.*";
                // Only an OK result replaces the path, so cancelling the picker keeps whatever was
                // typed.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtProjectPath.Text = dialog.FileName;
            }
        }

        private void BtImport_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only path stops here with an error and the dialog stays open;
            // the file itself is not checked.
            if (string.IsNullOrWhiteSpace(ProjectPath))
            {
                DisplayMessage("Import project", "Choose the project to import from.", Atom.Core.ViewMessageType.Error);
                return;
            }

            // The arguments go as path, channels, filters, tags, which is not the order the
            // properties are declared in, so keep this order when editing the call.
            Presenter.ViewAskImportProject(ProjectPath.Trim(), ImportChannels, ImportFilters, ImportTags);
            // Closes as soon as the call returns, whatever the presenter then does with the
            // request.
            Close();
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
            this.chkImportChannels = new DevExpress.XtraEditors.CheckEdit();
            this.chkImportFilters = new DevExpress.XtraEditors.CheckEdit();
            this.chkImportTags = new DevExpress.XtraEditors.CheckEdit();
            this.btImport = new DevExpress.XtraEditors.SimpleButton();
            this.btCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportChannels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportFilters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportTags)).BeginInit();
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
            // chkImportChannels
            // 
            this.chkImportChannels.Checked = true;
            this.chkImportChannels.Location = new System.Drawing.Point(80, 45);
            this.chkImportChannels.Name = "chkImportChannels";
            this.chkImportChannels.Properties.Caption = "Alarms, layouts and print presets";
            this.chkImportChannels.Properties.AutoWidth = true;
            this.chkImportChannels.TabIndex = 2;
            // 
            // chkImportFilters
            // 
            this.chkImportFilters.Location = new System.Drawing.Point(80, 70);
            this.chkImportFilters.Name = "chkImportFilters";
            this.chkImportFilters.Properties.Caption = "Lap filters";
            this.chkImportFilters.Properties.AutoWidth = true;
            this.chkImportFilters.TabIndex = 3;
            // 
            // chkImportTags
            // 
            this.chkImportTags.Location = new System.Drawing.Point(80, 95);
            this.chkImportTags.Name = "chkImportTags";
            this.chkImportTags.Properties.Caption = "Tags";
            this.chkImportTags.Properties.AutoWidth = true;
            this.chkImportTags.TabIndex = 4;
            // 
            // btImport
            // 
            this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btImport.Location = new System.Drawing.Point(260, 130);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(75, 23);
            this.btImport.TabIndex = 5;
            this.btImport.Text = "&Import";
            this.btImport.Click += new System.EventHandler(this.BtImport_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(341, 130);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "C&ancel";
            this.btCancel.Click += new System.EventHandler(this.BtCancel_Click);
            // 
            // ViewImportProject
            // 
            this.AcceptButton = this.btImport;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(428, 165);
            this.Controls.Add(this.lblProjectPath);
            this.Controls.Add(this.txtProjectPath);
            this.Controls.Add(this.btProjectPath);
            this.Controls.Add(this.chkImportChannels);
            this.Controls.Add(this.chkImportFilters);
            this.Controls.Add(this.chkImportTags);
            this.Controls.Add(this.btImport);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewImportProject";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "Import project";
            this.Text = "Import project";
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportChannels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportFilters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkImportTags)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblProjectPath;
        private DevExpress.XtraEditors.TextEdit txtProjectPath;
        private DevExpress.XtraEditors.SimpleButton btProjectPath;
        private DevExpress.XtraEditors.CheckEdit chkImportChannels;
        private DevExpress.XtraEditors.CheckEdit chkImportFilters;
        private DevExpress.XtraEditors.CheckEdit chkImportTags;
        private DevExpress.XtraEditors.SimpleButton btImport;
        private DevExpress.XtraEditors.SimpleButton btCancel;
    }
}
