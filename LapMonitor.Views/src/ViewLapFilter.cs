/*
 * Shows a filter table owned by the presenter and turns user actions into events. Ticks on the
 * first row raise ExcludeAll, header clicks raise SortData, and the Save and Update channels
 * buttons raise their own events. The presenter answers through SetDataTable, SetColumnMode and
 * the time setters, each run through InvokeMethode. The settingTable flag is shared by those
 * setters and the CellValueChanged handler, so values written by code are not reported back as
 * user edits. Row 0 is treated as the all-channels row throughout: it alone raises ExcludeAll and
 * SetColumnMode skips it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// Automatic lap filters: one row for all channels, then one per channel, with the lap
    /// types to exclude, the value bounds and the laps excluded by hand; the time bounds of a
    /// lap above. The grid edits the presenter's table in place; Save asks the presenter to store
    /// it. Ticking a lap type on the all-channels row sets that column for every channel.
    /// </summary>
    public class ViewLapFilter : ViewLapFilterDesigner, IViewLapFilter
    {
        /// <summary>
        /// The first-column value of the all-channels row; CellFormatting changes only its
        /// displayed text, so the bound value stays this key.
        /// </summary>
        private const string AllChannelsKey = "_M_ALLCHANNELS";

        /// <summary>
        /// Headers by column index, in the order of the presenter's table.
        /// </summary>
        private static readonly string[] Headers =
        {
            "Channel", "In range", "Out of range", "Test", "Time", "Value", "Min value", "Max value", "Excluded laps", "Opposite"
        };

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These hold the last time that parsed; a box that no longer parses falls back to them.
        /// </summary>
        private TimeSpan minTime;
        private TimeSpan maxTime;
        /// <summary>
        /// True while code writes to the grid, so CellValueChanged ignores those changes instead of
        /// raising ExcludeAll for them.
        /// </summary>
        private bool settingTable;

        public ViewLapFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Carries the lap type from columns 1 to 4 of the all-channels row and its new ticked
        /// state.
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<ExcludedLapType, bool>> ExcludeAll;

        public event EventHandler SaveData;

        public event EventHandler UpdateChannels;

        /// <summary>
        /// Carries the column index and the requested order. The grid never sorts on its own
        /// because every column is set to programmatic sort mode, so the presenter must send the
        /// sorted table back.
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<int, SortOrder>> SortData;

        public TimeSpan MinTime
        {
            // Parses the box on every get. For example, with minTime at 00:01:30 and the box
            // holding 00:01:25, the result is 1 min 25 s and it becomes the stored value; with the
            // text abc the getter returns 00:01:30.
            get => ReadTime(txtMinTime, ref minTime);
            set
            {
                minTime = value;
                // The stored value changes at once, before the box is written. The invariant c
                // format shows 1 min 25 s as 00:01:25, which ReadTime parses back with the same
                // culture.
                InvokeMethode(delegate () { txtMinTime.Text = value.ToString("c", CultureInfo.InvariantCulture); });
            }
        }

        public TimeSpan MaxTime
        {
            get => ReadTime(txtMaxTime, ref maxTime);
            set
            {
                maxTime = value;
                InvokeMethode(delegate () { txtMaxTime.Text = value.ToString("c", CultureInfo.InvariantCulture); });
            }
        }

        /// <summary>
        /// Rebinds the grid and restyles its headers with settingTable raised, so values set during
        /// binding raise no events.
        /// </summary>
        public void SetDataTable(DataTable data, int sortColumnIndex, SortOrder sortOrder)
        {
            MethodInvoker method = delegate ()
            {
                settingTable = true;
                try
                {
                    // Clearing the source first makes the grid rebind even when the same table
                    // object is passed again.
                    dataGrid.DataSource = null;
                    dataGrid.DataSource = data;
                    foreach (DataGridViewColumn column in dataGrid.Columns)
                    {
                        column.SortMode = DataGridViewColumnSortMode.Programmatic;
                        // Columns beyond the ten known headers keep the names from the table.
                        if (column.Index < Headers.Length)
                            column.HeaderText = Headers[column.Index];
                        // Only the sorted column shows a glyph; sortColumnIndex 2 with Descending
                        // marks Out of range as descending and clears the rest.
                        column.HeaderCell.SortGlyphDirection = column.Index == sortColumnIndex ? sortOrder : SortOrder.None;
                    }
                    // The channel column is never editable.
                    if (dataGrid.Columns.Count > 0)
                        dataGrid.Columns[0].ReadOnly = true;
                }
                finally
                {
                    // Reset in finally so a failed bind does not leave later user edits ignored.
                    settingTable = false;
                }
            };
            InvokeMethode(method);
        }

        /// <summary>
        /// A column set for all channels shows ticked and locked on every channel row.
        /// </summary>
        public void SetColumnMode(int column, bool value)
        {
            MethodInvoker method = delegate ()
            {
                // Column indexes outside the grid are ignored rather than thrown.
                if (column < 0 || column >= dataGrid.Columns.Count)
                    return;
                settingTable = true;
                try
                {
                    // Starts at 1 so the all-channels row keeps its own tick editable.
                    for (int i = 1; i < dataGrid.Rows.Count; i++)
                    {
                        var cell = dataGrid.Rows[i].Cells[column];
                        // Turning the mode on ticks and locks each channel cell; turning it off
                        // only unlocks them and leaves their values unchanged.
                        if (value)
                            cell.Value = true;
                        cell.ReadOnly = value;
                    }
                }
                finally
                {
                    settingTable = false;
                }
            };
            InvokeMethode(method);
        }

        private static TimeSpan ReadTime(TextBox box, ref TimeSpan last)
        {
            // A failed parse leaves last untouched, so the previous good value is returned.
            if (TimeSpan.TryParse(box.Text, CultureInfo.InvariantCulture, out var value))
                last = value;
            return last;
        }

        private void DataGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A tick is committed at once, so the all-channels columns follow it.
            if (dataGrid.IsCurrentCellDirty && dataGrid.CurrentCell is DataGridViewCheckBoxCell)
                dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void DataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Columns 1 to 4 of the all-channels row are the lap types In, Out, Test and Time.
            if (settingTable || e.RowIndex != 0 || e.ColumnIndex < 1 || e.ColumnIndex > 4)
                return;
            // A null or DBNull cell counts as unticked.
            bool value = dataGrid.Rows[0].Cells[e.ColumnIndex].Value is bool b && b;
            // The column index minus one becomes the lap type, so column 3 (Test) sends
            // (ExcludedLapType)2; the enum order must match the column order.
            ExcludeAll?.Invoke(this, new EventArgsTwoParameters<ExcludedLapType, bool>((ExcludedLapType)(e.ColumnIndex - 1), value));
        }

        private void DataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the displayed text changes; the cell value and the table row still hold the
            // key.
            if (e.ColumnIndex == 0 && e.Value as string == AllChannelsKey)
            {
                e.Value = "All channels";
                e.FormattingApplied = true;
            }
        }

        private void DataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var column = dataGrid.Columns[e.ColumnIndex];
            // Any glyph other than Ascending, including None on a column never sorted, asks for
            // Ascending; the next click then asks for Descending.
            var order = column.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            // Ends any edit first so a pending value reaches the table before the presenter
            // re-sorts it.
            dataGrid.EndEdit();
            SortData?.Invoke(this, new EventArgsTwoParameters<int, SortOrder>(e.ColumnIndex, order));
        }

        private void DataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A value of the wrong type stays in the cell until corrected.
            e.ThrowException = false;
        }

        private void BtSave_Click(object sender, EventArgs e)
        {
            // Pushes a cell still being edited into the table; without this the last change would
            // be missing from what is saved.
            dataGrid.EndEdit();
            SaveData?.Invoke(this, EventArgs.Empty);
        }

        private void BtUpdateChannels_Click(object sender, EventArgs e)
        {
            // Unlike Save and sorting, no edit is ended before this event.
            UpdateChannels?.Invoke(this, EventArgs.Empty);
        }

        private void BtClose_Click(object sender, EventArgs e)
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
            this.lblMinTime = new DevExpress.XtraEditors.LabelControl();
            this.txtMinTime = new DevExpress.XtraEditors.TextEdit();
            this.lblMaxTime = new DevExpress.XtraEditors.LabelControl();
            this.txtMaxTime = new DevExpress.XtraEditors.TextEdit();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.btUpdateChannels = new DevExpress.XtraEditors.SimpleButton();
            this.btSave = new DevExpress.XtraEditors.SimpleButton();
            this.btClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtMinTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMaxTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMinTime
            // 
            this.lblMinTime.Location = new System.Drawing.Point(12, 15);
            this.lblMinTime.Name = "lblMinTime";
            this.lblMinTime.Text = "Min lap time";
            // 
            // txtMinTime
            // 
            this.txtMinTime.Location = new System.Drawing.Point(100, 12);
            this.txtMinTime.Name = "txtMinTime";
            this.txtMinTime.Size = new System.Drawing.Size(120, 20);
            this.txtMinTime.TabIndex = 0;
            // 
            // lblMaxTime
            // 
            this.lblMaxTime.Location = new System.Drawing.Point(240, 15);
            this.lblMaxTime.Name = "lblMaxTime";
            this.lblMaxTime.Text = "Max lap time";
            // 
            // txtMaxTime
            // 
            this.txtMaxTime.Location = new System.Drawing.Point(330, 12);
            this.txtMaxTime.Name = "txtMaxTime";
            this.txtMaxTime.Size = new System.Drawing.Size(120, 20);
            this.txtMaxTime.TabIndex = 1;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGrid.Location = new System.Drawing.Point(12, 45);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new System.Drawing.Size(776, 360);
            this.dataGrid.TabIndex = 2;
            this.dataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGrid_CellFormatting);
            this.dataGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGrid_CellValueChanged);
            this.dataGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGrid_ColumnHeaderMouseClick);
            this.dataGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.DataGrid_CurrentCellDirtyStateChanged);
            this.dataGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGrid_DataError);
            // 
            // btUpdateChannels
            // 
            this.btUpdateChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btUpdateChannels.Location = new System.Drawing.Point(12, 415);
            this.btUpdateChannels.Name = "btUpdateChannels";
            this.btUpdateChannels.Size = new System.Drawing.Size(120, 23);
            this.btUpdateChannels.TabIndex = 3;
            this.btUpdateChannels.Text = "&Update channels";
            this.btUpdateChannels.Click += new System.EventHandler(this.BtUpdateChannels_Click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(632, 415);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 23);
            this.btSave.TabIndex = 4;
            this.btSave.Text = "&Save";
            this.btSave.Click += new System.EventHandler(this.BtSave_Click);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(713, 415);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(75, 23);
            this.btClose.TabIndex = 5;
            this.btClose.Text = "&Close";
            this.btClose.Click += new System.EventHandler(this.BtClose_Click);
            // 
            // ViewLapFilter
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.lblMinTime);
            this.Controls.Add(this.txtMinTime);
            this.Controls.Add(this.lblMaxTime);
            this.Controls.Add(this.txtMaxTime);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.btUpdateChannels);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btClose);
            this.MinimizeBox = false;
            this.Name = "ViewLapFilter";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "Automatic filters";
            this.Text = "Automatic filters";
            ((System.ComponentModel.ISupportInitialize)(this.txtMinTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMaxTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblMinTime;
        private DevExpress.XtraEditors.TextEdit txtMinTime;
        private DevExpress.XtraEditors.LabelControl lblMaxTime;
        private DevExpress.XtraEditors.TextEdit txtMaxTime;
        private System.Windows.Forms.DataGridView dataGrid;
        private DevExpress.XtraEditors.SimpleButton btUpdateChannels;
        private DevExpress.XtraEditors.SimpleButton btSave;
        private DevExpress.XtraEditors.SimpleButton btClose;
    }
}
