/*
 * Shows the saved copies of a session file that could not be read in a read-only grid and reports
 * the user's pick to the presenter. SetMainFileName fills the label, and SetRecoverFiles fills the
 * grid through InvokeMethode. SetRecoverFiles also keeps the list in recoverFiles in the same
 * order as the grid rows, so BtRecover_Click can map the chosen row back to its view model by
 * index. Until SetRecoverFiles runs, the list is empty and Recover does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LapMonitor.IViews;
using LapMonitor.ObjectData;

namespace LapMonitor.Views
{
    /// <summary>
    /// Recover dialog of a session file that could not be read: the saved copies found beside it
    /// (newest first) and the choice of an empty new project. Recover hands the selected file to
    /// the presenter; Cancel reports that nothing was recovered.
    /// </summary>
    public class ViewRecoverFile : ViewRecoverFileDesigner, IViewRecoverFile
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Grid row i always shows recoverFiles[i]. The row index is the only link back to the
        /// model, so the two must be filled together.
        /// </summary>
        private List<RecoverFileViewModel> recoverFiles = new List<RecoverFileViewModel>();

        public ViewRecoverFile()
        {
            InitializeComponent();
            // SetRecoverFiles adds rows by hand, so the grid keeps only the four columns defined
            // below.
            dataGrid.AutoGenerateColumns = false;
        }

        public void SetMainFileName(string fileName)
        {
            MethodInvoker method = delegate ()
            {
                lblMainFile.Text = "The file '" + fileName + "' cannot be read. Choose the file to recover it from:";
            };
            InvokeMethode(method);
        }

        public void SetRecoverFiles(List<RecoverFileViewModel> files)
        {
            MethodInvoker method = delegate ()
            {
                // A null list is treated as empty, which leaves the grid cleared with no row
                // selected.
                recoverFiles = files ?? new List<RecoverFileViewModel>();
                dataGrid.Rows.Clear();
                foreach (var file in recoverFiles)
                {
                    // Values follow the column order File, Description, Date, Size. "g" gives the
                    // current culture's short date and time, and a null date gives a blank cell. A
                    // FileSize of 12 shows as "12 KB", but a row with an empty FileName gets a
                    // blank size.
                    dataGrid.Rows.Add(
                        file.FileName,
                        file.FileDescription,
                        file.FileDateTime?.ToString("g") ?? string.Empty,
                        string.IsNullOrEmpty(file.FileName) ? string.Empty : file.FileSize + " KB");
                }
                // Pre-selecting the first row gives Recover a target without a click.
                if (dataGrid.Rows.Count > 0)
                    dataGrid.Rows[0].Selected = true;
            };
            InvokeMethode(method);
        }

        private void BtRecover_Click(object sender, EventArgs e)
        {
            // Uses the current row first, then the first selected row. MultiSelect is off, so
            // there is at most one selected row.
            var row = dataGrid.CurrentRow ?? (dataGrid.SelectedRows.Count > 0 ? dataGrid.SelectedRows[0] : null);
            // Does nothing when no row is chosen or the row index falls outside recoverFiles.
            if (row == null || row.Index < 0 || row.Index >= recoverFiles.Count)
                return;
            Presenter.ViewRecover(recoverFiles[row.Index]);
        }

        private void BtCancel_Click(object sender, EventArgs e)
        {
            Presenter.ViewCancel();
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
            this.lblMainFile = new DevExpress.XtraEditors.LabelControl();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.ColFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btRecover = new DevExpress.XtraEditors.SimpleButton();
            this.btCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMainFile
            // 
            this.lblMainFile.Location = new System.Drawing.Point(12, 12);
            this.lblMainFile.Name = "lblMainFile";
            this.lblMainFile.Text = "";
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColFileName,
            this.ColDescription,
            this.ColDateTime,
            this.ColSize});
            this.dataGrid.Location = new System.Drawing.Point(12, 35);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.ReadOnly = true;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.Size = new System.Drawing.Size(536, 150);
            this.dataGrid.TabIndex = 0;
            // 
            // ColFileName
            // 
            this.ColFileName.HeaderText = "File";
            this.ColFileName.Name = "ColFileName";
            this.ColFileName.Width = 150;
            // 
            // ColDescription
            // 
            this.ColDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColDescription.HeaderText = "Description";
            this.ColDescription.Name = "ColDescription";
            // 
            // ColDateTime
            // 
            this.ColDateTime.HeaderText = "Date";
            this.ColDateTime.Name = "ColDateTime";
            this.ColDateTime.Width = 110;
            // 
            // ColSize
            // 
            this.ColSize.HeaderText = "Size";
            this.ColSize.Name = "ColSize";
            this.ColSize.Width = 70;
            // 
            // btRecover
            // 
            this.btRecover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btRecover.Location = new System.Drawing.Point(392, 195);
            this.btRecover.Name = "btRecover";
            this.btRecover.Size = new System.Drawing.Size(75, 23);
            this.btRecover.TabIndex = 1;
            this.btRecover.Text = "&Recover";
            this.btRecover.Click += new System.EventHandler(this.BtRecover_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(473, 195);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "C&ancel";
            this.btCancel.Click += new System.EventHandler(this.BtCancel_Click);
            // 
            // ViewRecoverFile
            // 
            this.AcceptButton = this.btRecover;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(560, 230);
            this.Controls.Add(this.lblMainFile);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.btRecover);
            this.Controls.Add(this.btCancel);
            this.MinimizeBox = false;
            this.Name = "ViewRecoverFile";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "Recover file";
            this.Text = "Recover file";
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblMainFile;
        private System.Windows.Forms.DataGridView dataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColFileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColDateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColSize;
        private DevExpress.XtraEditors.SimpleButton btRecover;
        private DevExpress.XtraEditors.SimpleButton btCancel;
    }
}
