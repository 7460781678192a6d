/*
 * Shows the presenter's DataTable in a grid through a DataView that carries both the sort and the
 * channel row filter. SetDataTable stores the read-only flag and sort, binds the view and lays out
 * the columns; the grid rebuilds its columns on every binding, so DataBindingComplete lays them
 * out again. Tick lists for alarm sets and channels, edited in the filter dialog, decide which set
 * columns and channel rows stay visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// Channels summary: a table of every alarm with its settings per alarm set and its result.
    /// A click on a column header asks the presenter to sort by it; the alarm sets shown and the
    /// channels listed are chosen through AlarmSummaryFilter; Save hands the edits to the
    /// presenter.
    /// </summary>
    public class ViewAlarmSummary : ViewAlarmSummaryDesigner, IViewAlarmSummary
    {
        private System.ComponentModel.IContainer components = null;
        private DataTable _data;
        /// <summary>
        /// Each entry pairs a tick (true means shown) with a name; SetAlarmSets and SetChannels
        /// tick every entry again.
        /// </summary>
        private readonly List<Tuple<bool, object>> _alarmSets = new List<Tuple<bool, object>>();
        private readonly List<Tuple<bool, object>> _channels = new List<Tuple<bool, object>>();
        private bool _isReadOnly;
        private int _sortColumnIndex;
        private SortOrder _sortOrder;

        public ViewAlarmSummary()
        {
            InitializeComponent();

            dataGrid.AutoGenerateColumns = true;
        }

        public event EventHandler SaveData;

        public event EventHandler<EventArgsTwoParameters<int, SortOrder>> SortData;

        /// <summary>
        /// The grid of the summary.
        /// </summary>
        public DataGridView Grid => this.dataGrid;

        public void SetDataTable(DataTable data, int sortColumnIndex, SortOrder sortOrder, bool isReadOnly)
        {
            InvokeMethode(() =>
            {
                _data = data;
                var view = new DataView(data);
                // An out-of-range index or SortOrder.None keeps table order; column "Max" at index
                // 3 with Descending gives "[Max] DESC", the brackets keeping names with spaces or
                // "|" valid.
                if (sortOrder != SortOrder.None && sortColumnIndex >= 0 && sortColumnIndex < data.Columns.Count)
                {
                    view.Sort = "[" + data.Columns[sortColumnIndex].ColumnName + "]" + (sortOrder == SortOrder.Descending ? " DESC" : " ASC");
                }
                // These fields and _data are stored before DataSource is set, because binding
                // raises DataBindingComplete and SetColumns reads them there.
                _isReadOnly = isReadOnly;
                _sortColumnIndex = sortColumnIndex;
                _sortOrder = sortOrder;
                this.dataGrid.DataSource = view;
                SetColumns();
                this.btSave.Enabled = !isReadOnly;
            });
        }

        public void SetAlarmSets(string[] alarmSets)
        {
            // Does not apply the filters itself; the new list takes effect at the next SetColumns
            // or filter change.
            _alarmSets.Clear();
            _alarmSets.AddRange((alarmSets ?? new string[0]).Select(s => new Tuple<bool, object>(true, s)));
        }

        public void SetChannels(List<string> channels)
        {
            _channels.Clear();
            _channels.AddRange((channels ?? new List<string>()).Select(s => new Tuple<bool, object>(true, s)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Captions, sort glyph, read-only and hidden columns, set again each time the grid makes
        /// its columns from the table.
        /// </summary>
        private void SetColumns()
        {
            // A grid not yet holding the Guid column is left as it is, since the steps below index
            // it.
            if (this.dataGrid.Columns.Count <= (int)AlarmSummaryColumn.Guid)
            {
                return;
            }

            foreach (DataGridViewColumn column in this.dataGrid.Columns)
            {
                // Programmatic mode stops a header click from sorting the grid itself; the click
                // handler only raises SortData.
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                // A name such as "Set A|Min" becomes a two-line header, "Set A" above "Min".
                column.HeaderText = column.DataPropertyName.Replace("|", Environment.NewLine);
                // Columns up to and including the Guid one and the last column are never editable;
                // the rest only when the view is not read-only.
                column.ReadOnly = _isReadOnly || column.Index <= (int)AlarmSummaryColumn.Guid || column.Index == this.dataGrid.Columns.Count - 1;
            }
            this.dataGrid.Columns[(int)AlarmSummaryColumn.Guid].Visible = false;
            if (_sortColumnIndex >= 0 && _sortColumnIndex < this.dataGrid.Columns.Count)
            {
                this.dataGrid.Columns[_sortColumnIndex].HeaderCell.SortGlyphDirection = _sortOrder;
            }
            ApplyFilters();
        }

        private void DataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            SetColumns();
        }

        /// <summary>
        /// Shows the set columns of the ticked alarm sets and the rows of the ticked channels.
        /// </summary>
        private void ApplyFilters()
        {
            if (_data == null)
            {
                return;
            }

            // The "|" is appended so that unticking set "S1" hides "S1|Min" but not "S10|Min";
            // columns before FirstSetColumn are never touched.
            var hiddenSets = _alarmSets.Where(x => !x.Item1).Select(x => x.Item2 + "|").ToList();
            foreach (DataGridViewColumn column in this.dataGrid.Columns)
            {
                if (column.Index >= (int)AlarmSummaryColumn.FirstSetColumn)
                {
                    column.Visible = !hiddenSets.Any(s => column.DataPropertyName.StartsWith(s, StringComparison.Ordinal));
                }
            }

            var hiddenChannels = _channels.Where(x => !x.Item1).Select(x => (string)x.Item2).ToList();
            if (this.dataGrid.DataSource is DataView view)
            {
                // The column name is the enum member's name, and quotes are doubled: hiding "A"
                // and "B'C" gives "[ChannelName] NOT IN ('A','B''C')".
                view.RowFilter = hiddenChannels.Count == 0
                    ? string.Empty
                    : "[" + AlarmSummaryColumn.ChannelName + "] NOT IN (" + string.Join(",", hiddenChannels.Select(c => "'" + c.Replace("'", "''") + "'")) + ")";
            }
        }

        private void ShowFilter(List<Tuple<bool, object>> items)
        {
            using (var filter = new AlarmSummaryFilter())
            {
                // The dialog gets the same tuples; on OK the list takes the dialog's items, on any
                // other result it stays unchanged.
                filter.Items.AddRange(items);
                if (filter.ShowDialog(this) == DialogResult.OK)
                {
                    items.Clear();
                    items.AddRange(filter.Items);
                    ApplyFilters();
                }
            }
        }

        private void BtAlarmSets_Click(object sender, EventArgs e)
        {
            ShowFilter(_alarmSets);
        }

        private void BtChannels_Click(object sender, EventArgs e)
        {
            ShowFilter(_channels);
        }

        private void BtSave_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited to the bound table, so the presenter sees the last
            // change.
            this.dataGrid.EndEdit();
            SaveData?.Invoke(this, EventArgs.Empty);
        }

        private void BtClose_Click(object sender, EventArgs e)
        {
            Presenter.CloseView();
        }

        /// <summary>
        /// A click on a header sorts by its column, ascending first, then the other way.
        /// </summary>
        private void DataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A column sorted descending also asks for ascending next; the glyph itself changes
            // only when SetDataTable is called again.
            var current = this.dataGrid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
            var order = current == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            SortData?.Invoke(this, new EventArgsTwoParameters<int, SortOrder>(e.ColumnIndex, order));
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// The grid fills the form above a bottom panel whose Save and Close buttons stay on the
        /// right; users cannot add or delete rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.panelBottom = new DevExpress.XtraEditors.PanelControl();
            this.btAlarmSets = new DevExpress.XtraEditors.SimpleButton();
            this.btChannels = new DevExpress.XtraEditors.SimpleButton();
            this.btSave = new DevExpress.XtraEditors.SimpleButton();
            this.btClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Location = new System.Drawing.Point(0, 0);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new System.Drawing.Size(900, 460);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            this.dataGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGrid_ColumnHeaderMouseClick);
            // 
            // panelBottom
            // 
            this.panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelBottom.Controls.Add(this.btAlarmSets);
            this.panelBottom.Controls.Add(this.btChannels);
            this.panelBottom.Controls.Add(this.btSave);
            this.panelBottom.Controls.Add(this.btClose);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 460);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(900, 36);
            this.panelBottom.TabIndex = 1;
            // 
            // btAlarmSets
            // 
            this.btAlarmSets.Location = new System.Drawing.Point(6, 6);
            this.btAlarmSets.Name = "btAlarmSets";
            this.btAlarmSets.Size = new System.Drawing.Size(90, 23);
            this.btAlarmSets.TabIndex = 0;
            this.btAlarmSets.Text = "Alarm sets";
            this.btAlarmSets.Click += new System.EventHandler(this.BtAlarmSets_Click);
            // 
            // btChannels
            // 
            this.btChannels.Location = new System.Drawing.Point(102, 6);
            this.btChannels.Name = "btChannels";
            this.btChannels.Size = new System.Drawing.Size(90, 23);
            this.btChannels.TabIndex = 1;
            this.btChannels.Text = "Channels";
            this.btChannels.Click += new System.EventHandler(this.BtChannels_Click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(708, 6);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(90, 23);
            this.btSave.TabIndex = 2;
            this.btSave.Text = "Save";
            this.btSave.Click += new System.EventHandler(this.BtSave_Click);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(804, 6);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(90, 23);
            this.btClose.TabIndex = 3;
            this.btClose.Text = "Close";
            this.btClose.Click += new System.EventHandler(this.BtClose_Click);
            // 
            // ViewAlarmSummary
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(900, 496);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.panelBottom);
            this.Name = "ViewAlarmSummary";
            this.TabText = "Channels summary";
            this.Text = "Channels summary";
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dataGrid;
        private DevExpress.XtraEditors.PanelControl panelBottom;
        private DevExpress.XtraEditors.SimpleButton btAlarmSets;
        private DevExpress.XtraEditors.SimpleButton btChannels;
        private DevExpress.XtraEditors.SimpleButton btSave;
        private DevExpress.XtraEditors.SimpleButton btClose;
    }
}
