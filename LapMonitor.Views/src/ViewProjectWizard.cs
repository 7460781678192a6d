/*
 * A dialog that gathers the folder, name, model file, telemetry format and lap report of a new
 * project. The presenter reads them through the properties once Create raises CreationAsked. The
 * model path can only come from the file browser, which also raises ProjectModelChanged.
 * StartFolder picks where the folder and model browsers open, using the typed folder or the open
 * project's location.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using LapMonitor.IViews;
using LapMonitor.StaticData;

namespace LapMonitor.Views
{
    /// <summary>
    /// New project dialog: the folder, name, optional model and lap report of the project to
    /// create. Create asks the presenter (CreationAsked), which checks the input and reports a
    /// mistake through SetMessageError; choosing a model raises ProjectModelChanged.
    /// </summary>
    public class ViewProjectWizard : ViewProjectWizardDesigner, IViewProjectWizard
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Empty until a model file is picked. Only BtProjectModelPath_Click sets it, and the
        /// matching text box is read-only.
        /// </summary>
        private string projectModelPath = string.Empty;

        public ViewProjectWizard()
        {
            InitializeComponent();

            // Every format the user may pick; SessionResume is not browsable.
            foreach (var format in Enum.GetValues(typeof(TelemetryFileFormat)).Cast<TelemetryFileFormat>().Distinct())
            {
                // Distinct and the Contains check keep aliased enum values, which GetValues
                // returns more than once, from appearing twice.
                if (format != TelemetryFileFormat.SessionResume && !cbTelemetryFileFormat.Items.Contains(format))
                    cbTelemetryFileFormat.Items.Add(format);
            }
            // Atlas is preselected, and the getter also falls back to it when nothing is selected.
            cbTelemetryFileFormat.SelectedItem = TelemetryFileFormat.Atlas;
        }

        public event EventHandler CreationAsked;

        public event EventHandler ProjectModelChanged;

        public string ProjectFolderPath
        {
            get => txtProjectFolderPath.Text;
            // A null value is shown as an empty box, and the same holds for the other text
            // properties.
            set => txtProjectFolderPath.Text = value ?? string.Empty;
        }

        public string ProjectName
        {
            get => txtProjectName.Text;
            set => txtProjectName.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Has no setter, so the presenter can only read the path chosen in the dialog.
        /// </summary>
        public string ProjectModelPath => projectModelPath;

        public string LapReportPath
        {
            get => txtLapReportPath.Text;
            set => txtLapReportPath.Text = value ?? string.Empty;
        }

        public TelemetryFileFormat TelemetryFileFormat
        {
            get => cbTelemetryFileFormat.SelectedItem is TelemetryFileFormat format ? format : TelemetryFileFormat.Atlas;
            set => cbTelemetryFileFormat.SelectedItem = value;
        }

        /// <summary>
        /// The open project; its folder's parent is where the folder browser starts.
        /// </summary>
        public string CurrentProjectPath { get; set; }

        public void SetMessageError(string message)
        {
            MethodInvoker method = delegate ()
            {
                lblError.Text = message ?? string.Empty;
            };
            InvokeMethode(method);
        }

        public void SetFocusOnProjectName()
        {
            MethodInvoker method = delegate ()
            {
                txtProjectName.Focus();
                txtProjectName.SelectAll();
            };
            InvokeMethode(method);
        }

        private string StartFolder()
        {
            // A typed folder that exists is used first. Otherwise the browser opens in the parent
            // of the open project's folder: for CurrentProjectPath D:\Data\P1\p1.lm2 that is
            // D:\Data.
            if (!string.IsNullOrEmpty(ProjectFolderPath) && Directory.Exists(ProjectFolderPath))
                return ProjectFolderPath;
            var projectDir = string.IsNullOrEmpty(CurrentProjectPath) ? null : Path.GetDirectoryName(CurrentProjectPath);
            var parent = string.IsNullOrEmpty(projectDir) ? null : Path.GetDirectoryName(projectDir);
            // Empty when there is no project or its folder has no parent, leaving the dialog at
            // its own default.
            return parent ?? string.Empty;
        }

        private void BtProjectFolderPath_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = StartFolder();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ProjectFolderPath = dialog.SelectedPath;
            }
        }

        private void BtProjectModelPath_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Project model (*.lm2m)|*.lm2m";
                dialog.InitialDirectory = StartFolder();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The field is set before the event is raised, so handlers reading
                    // ProjectModelPath already see the new file.
                    projectModelPath = dialog.FileName;
                    txtProjectModelPath.Text = dialog.FileName;
                    ProjectModelChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void BtLapReportPath_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                // Unlike the other browsers, this one sets no start folder.
                dialog.Filter = "Lap report (*.csv)|*.csv|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LapReportPath = dialog.FileName;
            }
        }

        private void BtCreate_Click(object sender, EventArgs e)
        {
            // The previous message is cleared first, so only errors reported during this attempt
            // remain.
            lblError.Text = string.Empty;
            CreationAsked?.Invoke(this, EventArgs.Empty);
        }

        private void BtCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes the dialog without raising any event.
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
            this.lblProjectFolderPath = new DevExpress.XtraEditors.LabelControl();
            this.txtProjectFolderPath = new DevExpress.XtraEditors.TextEdit();
            this.btProjectFolderPath = new DevExpress.XtraEditors.SimpleButton();
            this.lblProjectName = new DevExpress.XtraEditors.LabelControl();
            this.txtProjectName = new DevExpress.XtraEditors.TextEdit();
            this.lblProjectModelPath = new DevExpress.XtraEditors.LabelControl();
            this.txtProjectModelPath = new DevExpress.XtraEditors.TextEdit();
            this.btProjectModelPath = new DevExpress.XtraEditors.SimpleButton();
            this.lblTelemetryFileFormat = new DevExpress.XtraEditors.LabelControl();
            this.cbTelemetryFileFormat = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblLapReportPath = new DevExpress.XtraEditors.LabelControl();
            this.txtLapReportPath = new DevExpress.XtraEditors.TextEdit();
            this.btLapReportPath = new DevExpress.XtraEditors.SimpleButton();
            this.lblError = new DevExpress.XtraEditors.LabelControl();
            this.btCreate = new DevExpress.XtraEditors.SimpleButton();
            this.btCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectFolderPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectModelPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTelemetryFileFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLapReportPath)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProjectFolderPath
            // 
            this.lblProjectFolderPath.Location = new System.Drawing.Point(12, 15);
            this.lblProjectFolderPath.Name = "lblProjectFolderPath";
            this.lblProjectFolderPath.Text = "Project folder";
            // 
            // txtProjectFolderPath
            // 
            this.txtProjectFolderPath.Location = new System.Drawing.Point(130, 12);
            this.txtProjectFolderPath.Name = "txtProjectFolderPath";
            this.txtProjectFolderPath.Size = new System.Drawing.Size(300, 20);
            this.txtProjectFolderPath.TabIndex = 0;
            // 
            // btProjectFolderPath
            // 
            this.btProjectFolderPath.Location = new System.Drawing.Point(436, 11);
            this.btProjectFolderPath.Name = "btProjectFolderPath";
            this.btProjectFolderPath.Size = new System.Drawing.Size(30, 22);
            this.btProjectFolderPath.TabIndex = 1;
            this.btProjectFolderPath.Text = "...";
            this.btProjectFolderPath.Click += new System.EventHandler(this.BtProjectFolderPath_Click);
            // 
            // lblProjectName
            // 
            this.lblProjectName.Location = new System.Drawing.Point(12, 45);
            this.lblProjectName.Name = "lblProjectName";
            this.lblProjectName.Text = "Project name";
            // 
            // txtProjectName
            // 
            this.txtProjectName.Location = new System.Drawing.Point(130, 42);
            this.txtProjectName.Name = "txtProjectName";
            this.txtProjectName.Size = new System.Drawing.Size(300, 20);
            this.txtProjectName.TabIndex = 2;
            // 
            // lblProjectModelPath
            // 
            this.lblProjectModelPath.Location = new System.Drawing.Point(12, 75);
            this.lblProjectModelPath.Name = "lblProjectModelPath";
            this.lblProjectModelPath.Text = "Project model";
            // 
            // txtProjectModelPath
            // 
            this.txtProjectModelPath.Location = new System.Drawing.Point(130, 72);
            this.txtProjectModelPath.Name = "txtProjectModelPath";
            this.txtProjectModelPath.ReadOnly = true;
            this.txtProjectModelPath.Size = new System.Drawing.Size(300, 20);
            this.txtProjectModelPath.TabIndex = 3;
            // 
            // btProjectModelPath
            // 
            this.btProjectModelPath.Location = new System.Drawing.Point(436, 71);
            this.btProjectModelPath.Name = "btProjectModelPath";
            this.btProjectModelPath.Size = new System.Drawing.Size(30, 22);
            this.btProjectModelPath.TabIndex = 4;
            this.btProjectModelPath.Text = "...";
            this.btProjectModelPath.Click += new System.EventHandler(this.BtProjectModelPath_Click);
            // 
            // lblTelemetryFileFormat
            // 
            this.lblTelemetryFileFormat.Location = new System.Drawing.Point(12, 105);
            this.lblTelemetryFileFormat.Name = "lblTelemetryFileFormat";
            this.lblTelemetryFileFormat.Text = "Telemetry format";
            // 
            // cbTelemetryFileFormat
            // 
            this.cbTelemetryFileFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbTelemetryFileFormat.Location = new System.Drawing.Point(130, 102);
            this.cbTelemetryFileFormat.Name = "cbTelemetryFileFormat";
            this.cbTelemetryFileFormat.Size = new System.Drawing.Size(150, 20);
            this.cbTelemetryFileFormat.TabIndex = 5;
            // 
            // lblLapReportPath
            // 
            this.lblLapReportPath.Location = new System.Drawing.Point(12, 135);
            this.lblLapReportPath.Name = "lblLapReportPath";
            this.lblLapReportPath.Text = "Lap report";
            // 
            // txtLapReportPath
            // 
            this.txtLapReportPath.Location = new System.Drawing.Point(130, 132);
            this.txtLapReportPath.Name = "txtLapReportPath";
            this.txtLapReportPath.Size = new System.Drawing.Size(300, 20);
            this.txtLapReportPath.TabIndex = 6;
            // 
            // btLapReportPath
            // 
            this.btLapReportPath.Location = new System.Drawing.Point(436, 131);
            this.btLapReportPath.Name = "btLapReportPath";
            this.btLapReportPath.Size = new System.Drawing.Size(30, 22);
            this.btLapReportPath.TabIndex = 7;
            this.btLapReportPath.Text = "...";
            this.btLapReportPath.Click += new System.EventHandler(this.BtLapReportPath_Click);
            // 
            // lblError
            // 
            this.lblError.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lblError.Appearance.Options.UseForeColor = true;
            this.lblError.Location = new System.Drawing.Point(12, 168);
            this.lblError.Name = "lblError";
            this.lblError.Text = "";
            // 
            // btCreate
            // 
            this.btCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCreate.Location = new System.Drawing.Point(310, 198);
            this.btCreate.Name = "btCreate";
            this.btCreate.Size = new System.Drawing.Size(75, 23);
            this.btCreate.TabIndex = 8;
            this.btCreate.Text = "&Create";
            this.btCreate.Click += new System.EventHandler(this.BtCreate_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(391, 198);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 9;
            this.btCancel.Text = "C&ancel";
            this.btCancel.Click += new System.EventHandler(this.BtCancel_Click);
            // 
            // ViewProjectWizard
            // 
            this.AcceptButton = this.btCreate;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(478, 233);
            this.Controls.Add(this.lblProjectFolderPath);
            this.Controls.Add(this.txtProjectFolderPath);
            this.Controls.Add(this.btProjectFolderPath);
            this.Controls.Add(this.lblProjectName);
            this.Controls.Add(this.txtProjectName);
            this.Controls.Add(this.lblProjectModelPath);
            this.Controls.Add(this.txtProjectModelPath);
            this.Controls.Add(this.btProjectModelPath);
            this.Controls.Add(this.lblTelemetryFileFormat);
            this.Controls.Add(this.cbTelemetryFileFormat);
            this.Controls.Add(this.lblLapReportPath);
            this.Controls.Add(this.txtLapReportPath);
            this.Controls.Add(this.btLapReportPath);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btCreate);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewProjectWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "New project";
            this.Text = "New project";
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectFolderPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectModelPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTelemetryFileFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLapReportPath)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblProjectFolderPath;
        private DevExpress.XtraEditors.TextEdit txtProjectFolderPath;
        private DevExpress.XtraEditors.SimpleButton btProjectFolderPath;
        private DevExpress.XtraEditors.LabelControl lblProjectName;
        private DevExpress.XtraEditors.TextEdit txtProjectName;
        private DevExpress.XtraEditors.LabelControl lblProjectModelPath;
        private DevExpress.XtraEditors.TextEdit txtProjectModelPath;
        private DevExpress.XtraEditors.SimpleButton btProjectModelPath;
        private DevExpress.XtraEditors.LabelControl lblTelemetryFileFormat;
        private DevExpress.XtraEditors.ComboBoxEdit cbTelemetryFileFormat;
        private DevExpress.XtraEditors.LabelControl lblLapReportPath;
        private DevExpress.XtraEditors.TextEdit txtLapReportPath;
        private DevExpress.XtraEditors.SimpleButton btLapReportPath;
        private DevExpress.XtraEditors.LabelControl lblError;
        private DevExpress.XtraEditors.SimpleButton btCreate;
        private DevExpress.XtraEditors.SimpleButton btCancel;
    }
}
