/*
 * Shows project folders as a filterable tree and the selected projects as an ordered, editable
 * grid, and turns user actions into requests to the presenter. The presenter pushes data in
 * through SetProjectList, RefreshProjectInfos, SetPresetList and the option properties, and the
 * view keeps references to the same ProjectInfo objects. User edits such as offsets, colour, Show,
 * order and selection are written straight into those objects, and then Presenter.ViewAskSave is
 * called. LoadTreeview builds the tree from the folder and project lists, and FillGrid builds the
 * grid from projects flagged IsSelected in Index order. The _isUpdating flag marks changes made
 * from code, so the change handlers neither save nor recompute menus for them. Tree and grid
 * selections are kept apart, and UpdateMenus enables each command from whichever one is active.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using Atom.Core;
using Atom.Mvp;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Themes;
using Castle.Core.Internal;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using LapMonitor.IViews;
using LapMonitor.ObjectData;

namespace LapMonitor.Views
{
    /// <summary>
    /// Docked view that lists project folders as a tree and the selected projects as an ordered
    /// grid. Edits are written into the shared ProjectInfo objects, and the presenter is then asked
    /// to save. _isUpdating is raised around every change made from code so that change handlers do
    /// not echo those changes back to the presenter.
    /// </summary>
    public class ViewProjectBrowser : ViewProjectBrowserDesigner, IViewProjectBrowser
    {
        /// <summary>
        /// Root folder paths in display order. Root node keys equal these strings, so membership
        /// here is how the code tells a root node from a directory or project node.
        /// </summary>
        private readonly List<string> _projectFolders = [];
        /// <summary>
        /// Every project passed to SetProjectList, whether shown or not. The tree shows those lying
        /// under a root that match the filter. The grid shows those with IsSelected, ordered by
        /// Index.
        /// </summary>
        private readonly List<ProjectInfo> _projectList = [];
        /// <summary>
        /// Drag threshold box centred on the last left mouse-down. Rectangle.Empty means no drag
        /// may start.
        /// </summary>
        private Rectangle _dragBoxFromMouseDown;
        /// <summary>
        /// Row under the last mouse-down, or -1 when the press was not on a row. It picks the row
        /// that a right-click selects.
        /// </summary>
        private int _rowIndexFromMouseDown;
        /// <summary>
        /// Re-entrancy guard. Handlers that see it raised skip saving, preset selection and menu
        /// recomputation.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// Passed to each FrmColorPicker that DataGridView_CellClick opens. It is created once in
        /// the constructor and reused for every dialog.
        /// </summary>
        private RepositoryItemColorPickEdit? _repositoryColorPicker;

        /// <summary>
        /// Owns the image list, bar manager and popup menus created in InitializeComponent, and
        /// Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList treeviewImages;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Offers SelectedNodes, the multi-selection, alongside the single SelectedNode. Several
        /// handlers read both.
        /// </summary>
        private MultiSelectTreeview treeView;
        /// <summary>
        /// Columns are added in the order Project, LengthLaps, LengthTime, OffsetLaps,
        /// OffsetDateTime, ProjectColor, IsShown. The handlers use the indexes 0 to 6 directly, so
        /// changing that order breaks them.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Project;
        private System.Windows.Forms.DataGridViewTextBoxColumn LengthLaps;
        private System.Windows.Forms.DataGridViewTextBoxColumn LengthTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn OffsetLaps;
        private System.Windows.Forms.DataGridViewTextBoxColumn OffsetDateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProjectColor;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsShown;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem bbAdd;
        private DevExpress.XtraBars.BarButtonItem bbRemove;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbExpandAll;
        private DevExpress.XtraBars.BarButtonItem bbCollapseAll;
        private DevExpress.XtraBars.BarButtonItem bbSelect;
        private DevExpress.XtraBars.BarButtonItem bbUnselect;
        private DevExpress.XtraBars.BarButtonItem bbMoveUp;
        private DevExpress.XtraBars.BarButtonItem bbMoveDown;
        private DevExpress.XtraBars.BarButtonItem bbCurrentProject;
        private DevExpress.XtraBars.BarButtonItem bbRefresh;
        private DevExpress.XtraBars.Bar bar4;
        private DevExpress.XtraBars.BarEditItem beFilter;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraBars.BarEditItem beSettings;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarButtonItem bbAddSet;
        private DevExpress.XtraBars.BarButtonItem bbRemoveSet;
        private DevExpress.XtraBars.BarButtonItem bbResetUserDefinedOffsets;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.BarButtonItem barButtonItem8;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.BarButtonItem barButtonItem11;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarCheckItem bcOffsets;
        private DevExpress.XtraBars.BarCheckItem bcColors;
        private DevExpress.XtraBars.BarCheckItem bcAlignFirstLaps;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.XtraBars.BarCheckItem bcHighlightSecondary;

        /// <summary>
        /// The order here matters. Controls must exist before UpdateMenus reads them. With nothing
        /// selected, UpdateMenus leaves Remove, Select, Unselect, Move up, Move down, Reset offsets
        /// and Set as current disabled. UpdateGui hides the offset columns while bcOffsets starts
        /// unchecked.
        /// </summary>
        public ViewProjectBrowser()
        {
            this.InitializeComponent();
            this.ActivateRenameCopyPasteMenuOnTabPage = true;

            this.UpdateMenus();
            // Gives the tree the initial focus.
            this.treeView.Select();

            // The search editor raises its own buffered EditValueChanged. This second subscription
            // copies that value back into the bar item, and the bar item's own event then reloads
            // the tree.
            beFilter.Edit.EditValueChanged += this.BeFilter_EditValueChanged;
            _repositoryColorPicker = new();
        }

        /// <summary>
        /// The getter yields an empty string when the bar item holds null or a non-string. The
        /// setter goes through the bar item, so its EditValueChanged rebuilds the tree.
        /// </summary>
        public string Filter
        {
            get => this.beFilter.EditValue as string ?? string.Empty;
            set => this.beFilter.EditValue = value;
        }

        /// <summary>
        /// Returns an empty string rather than null when no preset is chosen.
        /// </summary>
        public string SelectedPreset
        {
            // The direct cast assumes EditValue holds a string or null. Any other type would throw
            // here.
            get => (string?)this.beSettings.EditValue ?? string.Empty;
            set
            {
                // The guard keeps BeSettings_EditValueChanged from asking the presenter to select
                // the preset it has just pushed in.
                MethodInvoker m = () =>
                    {
                        _isUpdating = true;
                        try
                        {
                            this.beSettings.EditValue = value;
                            // Removing presets is only offered while a named preset is active.
                            this.bbRemoveSet.Enabled = !string.IsNullOrEmpty(value);
                        }
                        finally
                        {
                            _isUpdating = false;
                        }
                    };
                // Every setter and Set method in this view follows this pattern: the work goes
                // into a MethodInvoker lambda that is handed to InvokeMethode.
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// The setters of the check items below all raise the guard, so restoring a preset does not
        /// trigger a save per toggle.
        /// </summary>
        public bool EnableOffsets
        {
            // Setting the value still runs BcOffsets_CheckedChanged. Its UpdateGui call shows or
            // hides the offset columns, and only the save is skipped.
            get => this.bcOffsets.Checked;
            set
            {
                MethodInvoker m = () =>
                    {
                        _isUpdating = true;
                        try
                        {
                            this.bcOffsets.Checked = value;
                        }
                        finally
                        {
                            _isUpdating = false;
                        }
                    };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// The setter writes Checked even while UpdateGui has disabled the item because offsets are
        /// off.
        /// </summary>
        public bool AlignFirstLaps
        {
            get => this.bcAlignFirstLaps.Checked;
            set
            {
                MethodInvoker m = () =>
                    {
                        _isUpdating = true;
                        try
                        {
                            this.bcAlignFirstLaps.Checked = value;
                        }
                        finally
                        {
                            _isUpdating = false;
                        }
                    };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// Read by FillGrid and DataGridView_CellClick to decide whether the current project shows
        /// and edits a colour. Setting it does not refill the grid, so the swatch only changes on
        /// the next FillGrid.
        /// </summary>
        public bool EnableMainUniqueColor
        {
            get => this.bcColors.Checked;
            set
            {
                MethodInvoker m = () =>
                    {
                        _isUpdating = true;
                        try
                        {
                            this.bcColors.Checked = value;
                        }
                        finally
                        {
                            _isUpdating = false;
                        }
                    };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// Nothing in the tree or grid depends on this value here. It is only persisted through
        /// BcHighlightSecondary_CheckedChanged.
        /// </summary>
        public bool IsSecondarySessionHighlightEnabled
        {
            get => this.bcHighlightSecondary.Checked;
            set
            {
                MethodInvoker m = () =>
                    {
                        _isUpdating = true;
                        try
                        {
                            this.bcHighlightSecondary.Checked = value;
                        }
                        finally
                        {
                            _isUpdating = false;
                        }
                    };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// Replaces both lists wholesale. The tree is rebuilt under the guard, but FillGrid runs
        /// after the guard is cleared because it reads the tree and grid selection to restore it
        /// and recompute the menus.
        /// </summary>
        public void SetProjectList(List<string> projectFolders, List<ProjectInfo> projects)
        {
            // AddRange copies the references into the view's own lists. Later changes to the
            // caller's lists do not show up, but the ProjectInfo objects are shared with the
            // presenter.
            MethodInvoker m = () =>
                {
                    _isUpdating = true;
                    try
                    {
                        _projectFolders.Clear();
                        _projectFolders.AddRange(projectFolders);

                        _projectList.Clear();
                        _projectList.AddRange(projects);

                        // LoadTreeview raises and clears the guard itself. Once it returns the
                        // guard is already down, before this finally runs.
                        this.LoadTreeview();
                    }
                    finally
                    {
                        _isUpdating = false;
                    }

                    // FillGrid raises its own guard around row creation. SetDataGridSelectedRows
                    // and UpdateMenus then run with the guard down.
                    this.FillGrid();
                };
            this.InvokeMethode(m);
        }

        /// <summary>
        /// Restyles every tree node and rebuilds the grid after ProjectInfo flags changed
        /// elsewhere, without rebuilding the tree structure.
        /// </summary>
        public void RefreshProjectInfos()
        {
            // Only existing nodes are restyled. Projects added to the list or hidden by the filter
            // stay as the last LoadTreeview left them.
            MethodInvoker m = () =>
                {
                    // Flatten walks every depth, so folder, directory and project nodes are all
                    // restyled.
                    foreach (TreeNode? node in this.treeView.Nodes.OfType<TreeNode>().Flatten(x => x.Nodes.OfType<TreeNode>()))
                    {
                        this.SetNodeStyle(node);
                    }

                    this.FillGrid();
                };
            this.InvokeMethode(m);
        }

        public void SetPresetList(List<string> presets)
        {
            MethodInvoker m = () =>
                {
                    _isUpdating = true;
                    try
                    {
                        // Items are only replaced when the settings editor is a combo box. Any
                        // other editor leaves the list untouched.
                        if (this.beSettings.Edit is RepositoryItemComboBox combo)
                        {
                            // The new names come in the order of the presets list.
                            combo.Items.Clear();
                            combo.Items.AddRange(presets.ToArray());
                        }
                    }
                    finally
                    {
                        _isUpdating = false;
                    }
                };
            this.InvokeMethode(m);
        }

        /// <summary>
        /// The base class applies its dark theme first. The grid and the tree then get their dark
        /// styling through ThemeHelper.
        /// </summary>
        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();

            ThemeHelper.SetThemeDataGridView(this.dataGridView, ThemeStyle.Dark);
            ThemeHelper.SetThemeTreeview(this.treeView, ThemeStyle.Dark);
        }

        /// <summary>
        /// Left-clicks are left to the tree's own selection handling.
        /// </summary>
        private void TreeView_NodeMouseClick(object? sender, TreeNodeMouseClickEventArgs e)
        {
            // A right-click outside a single selection moves the selection to the clicked node, so
            // the context menu acts on what was clicked. With several nodes selected, the
            // multi-selection is kept.
            if (e.Button == MouseButtons.Right && this.treeView.SelectedNodes.Count == 1 && !this.treeView.SelectedNodes.Contains(e.Node))
            {
                this.treeView.SelectedNode = e.Node;
            }
        }

        private void TreeView_AfterSelect(object? sender, TreeViewEventArgs e)
        {
            // The tree and the grid are kept mutually exclusive in selection, so UpdateMenus sees
            // only one source.
            this.dataGridView.ClearSelection();
            this.UpdateMenus();
        }

        /// <summary>
        /// Also fires during FillGrid and row moves. UpdateMenus stops after UpdateGui while the
        /// guard is raised.
        /// </summary>
        private void DataGridView_SelectionChanged(object? sender, EventArgs e)
        {
            this.UpdateMenus();
        }

        /// <summary>
        /// Together with DataGridView_Enter and TreeView_AfterSelect, this keeps at most one side
        /// selected. MenuCurrentProject_Click and UpdateMenus rely on that.
        /// </summary>
        private void TreeView_Enter(object? sender, EventArgs e)
        {
            this.dataGridView.ClearSelection();
        }

        private void DataGridView_Enter(object? sender, EventArgs e)
        {
            this.treeView.ClearSelectedNodes();
        }

        /// <summary>
        /// Column 3 is OffsetLaps and column 4 is OffsetDateTime. Cancelling keeps the editor open
        /// until the text parses.
        /// </summary>
        private void DataGridView_CellValidating(object? sender, DataGridViewCellValidatingEventArgs e)
        {
            // Other columns pass without checks. Columns 0, 1, 2 and 5 are read-only, and column 6
            // is a check box.
            switch (e.ColumnIndex)
            {
                case 3:
                    // NumberStyles.Any with the current culture accepts signs, group separators
                    // and similar, but the value must still fit an int.
                    if (!int.TryParse(e.FormattedValue.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out _))
                    {
                        e.Cancel = true;
                        _ = MessageBox.Show("You must enter a number.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    break;

                case 4:
                    // A null result from StringTools.ToTimeSpan is taken to mean the text is not a
                    // valid time.
                    if (!StringTools.ToTimeSpan(e.FormattedValue.ToString()).HasValue)
                    {
                        e.Cancel = true;
                        _ = MessageBox.Show("You must enter a time (hh:mm:ss).", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    break;
            }
        }

        /// <summary>
        /// Column 3 is laps offset, 4 is time offset and 6 is the Show check box. Only a real
        /// change to an offset marks it as user-defined.
        /// </summary>
        private void DataGridView_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            //  Update IsOffsetDefinedByUser only from changes made by  edition on grid
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // FillGrid tags every row it adds with its ProjectInfo. Rows without one are skipped.
            ProjectInfo? info = this.dataGridView.Rows[e.RowIndex].Tag as ProjectInfo;
            if (info is null)
            {
                return;
            }

            // FormattedValue is used rather than Value, so the parse sees the text shown in the
            // cell.
            object? value = this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue;
            if (value is null)
            {
                return;
            }

            bool changed = false;
            switch (e.ColumnIndex)
            {
                case 3:
                    {
                        // If parsing fails, offsetLaps stays 0 and the cell is written back as 0.
                        int offsetLaps = 0;
                        if (int.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out offsetLaps))
                        {
                            if (info.OffsetLaps != offsetLaps)
                            {
                                info.OffsetLaps = offsetLaps;
                                info.IsOffsetDefinedByUser = true;
                                // The italic sky-blue style is applied at once instead of waiting
                                // for the next FillGrid.
                                this.SetOffsetCellsStyle(e.RowIndex, true);
                                changed = true;
                            }
                        }

                        // The cell is rewritten with the parsed int, so a formatted entry such as
                        // "1,000" is stored as a number.
                        this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = offsetLaps;
                        break;
                    }

                case 4:
                    {
                        TimeSpan? offsetTime = StringTools.ToTimeSpan(value.ToString());
                        // A time equal to the stored one leaves IsOffsetDefinedByUser unchanged
                        // and does not save.
                        if (offsetTime.HasValue && info.OffsetTime != offsetTime.Value)
                        {
                            info.OffsetTime = offsetTime.Value;
                            info.IsOffsetDefinedByUser = true;
                            this.SetOffsetCellsStyle(e.RowIndex, true);
                            changed = true;
                        }

                        // The time is normalised back to the grid's text form. When offsetTime is
                        // null, whatever TimeSpanToString gives for null is written.
                        this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = StringTools.TimeSpanToString(offsetTime);
                        break;
                    }

                case 6:
                    {
                        // Reached once the check box commits through the EndEdit in
                        // CellContentClick.
                        info.IsShown = (bool)this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                        // A Show toggle always counts as a change, even when the value matches the
                        // old one, unlike the offsets.
                        changed = true;
                        break;
                    }
            }

            if (changed)
            {
                // Saving happens only when a value actually differed.
                this.Presenter.ViewAskSave();
            }
        }

        /// <summary>
        /// Only a click on a data row counts. The header row has index -1.
        /// </summary>
        private void DataGridView_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Column 5 is the colour swatch. It is read-only and edited through a picker dialog
            // instead.
            if (e.RowIndex >= 0 && e.ColumnIndex == 5)
            {
                ProjectInfo? info = this.dataGridView.Rows[e.RowIndex].Tag as ProjectInfo;
                // The current project's colour is not editable unless the unique colour for the
                // current project is enabled.
                if (info is null || (info.IsCurrent && !this.EnableMainUniqueColor))
                {
                    return;
                }

                using DevExpress.XtraEditors.ColorPick.Picker.FrmColorPicker f = new(this._repositoryColorPicker);
                f.StartPosition = FormStartPosition.CenterScreen;
                f.SelectedColor = info.Color;
                f.TopMost = true;
                // The dialog is modal and owned by this view, so the handler waits here until it
                // closes.
                DialogResult result = f.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // Only the cell style is updated. The grid is not refilled. Cancelling leaves
                    // the colour unchanged and nothing is saved.
                    info.Color = f.SelectedColor;
                    // Both back and selection colours are set so the swatch stays visible while
                    // the row is selected.
                    this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = info.Color;
                    this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = info.Color;

                    this.Presenter.ViewAskSave();
                }
            }
        }

        private void DataGridView_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Check box edits otherwise commit only when the cell loses focus. Ending the edit
            // here lets CellEndEdit apply IsShown at once. The handler is also wired to double
            // click.
            if (e.ColumnIndex == 6)
            {
                this.dataGridView.EndEdit();
            }
        }

        private void MenuAdd_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The dialog starts at the selected folder root. For a subnode it starts at the parent
            // of the node key.
            FolderBrowserDialog f = new();

            if (this.treeView.SelectedNode is not null)
            {
                // Node keys are full paths for roots and projects. For a project node such as
                // "C:\Data\A\proj\proj.ext", the dialog starts at "C:\Data\A\proj".
                f.SelectedPath = this.treeView.SelectedNode.Name;
                if (!this._projectFolders.Contains(this.treeView.SelectedNode.Name))
                {
                    // Node keys of directories end in a backslash, so for them GetDirectoryName
                    // only strips that trailing separator.
                    f.SelectedPath = Path.GetDirectoryName(f.SelectedPath) ?? string.Empty;
                }
            }

            // The chosen path goes to the presenter as is. The tree changes only when new data
            // arrives through SetProjectList.
            if (f.ShowDialog() == DialogResult.OK)
            {
                this.Presenter.ViewAskAddFolder(f.SelectedPath);
            }
        }

        private void MenuRemove_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Only root folder nodes can be removed. Directory and project nodes are ignored.
            if (this.treeView.SelectedNode is not null && this._projectFolders.Contains(this.treeView.SelectedNode.Name))
            {
                // Button2 makes No the default, so pressing Enter does not remove the folder.
                if (MessageBox.Show("Are you sure you want to remove the folder?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    this.Presenter.ViewAskRemoveFolder(this.treeView.SelectedNode.Name);
                }
            }
        }

        private void MenuExpandAll_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // ExpandAll can scroll the view. EnsureVisible brings the selected node back into
            // sight.
            this.treeView.ExpandAll();
            this.treeView.SelectedNode?.EnsureVisible();
        }

        private void MenuCollapseAll_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.treeView.CollapseAll();
        }

        /// <summary>
        /// Adds the selected projects to the grid set. Nodes and rows for the current project are
        /// skipped.
        /// </summary>
        private void MenuSelect_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.SelectProjects(true);
        }

        private void MenuUnselect_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.SelectProjects(false);
        }

        private void MenuRefresh_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A pending cell edit is dropped first, because the reload rebuilds the grid rows.
            this.dataGridView.CancelEdit();
            // The two presenter calls are made in this order, refresh first, then reload of the
            // projects.
            this.Presenter.Refresh();
            this.Presenter.ViewAskReloadProjects();
        }

        private void MenuCurrentProject_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ProjectInfo? info = null;
            // A single tree node takes precedence. Otherwise a single grid row is used. Any other
            // selection does nothing.
            if (this.treeView.SelectedNode is not null && this.treeView.SelectedNodes.Count == 1)
            {
                // A folder or directory node has no ProjectInfo tag, so info stays null and
                // nothing happens.
                info = this.treeView.SelectedNode.Tag as ProjectInfo;
            }
            else if (this.dataGridView.SelectedRows.Count == 1)
            {
                info = this.dataGridView.SelectedRows[0].Tag as ProjectInfo;
            }

            // Choosing the project that is already current does nothing and shows no prompt.
            if (info is not null && !info.IsCurrent && MessageBox.Show("Are you sure you want to set the project " + Path.GetFileNameWithoutExtension(info.ProjectPath) + " as current and load it?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // A pending grid edit is dropped before the presenter loads another project.
                this.dataGridView.CancelEdit();
                this.Presenter.ViewAskSetCurrentProject(info.ProjectPath);
            }
        }

        /// <summary>
        /// Moves the contiguous block formed by the selected rows up by one. Selected rows are
        /// sorted by index, so rows[0] is the topmost. Example: rows 2 and 4 selected are
        /// reinserted at 1 and 2.
        /// </summary>
        private void MenuMoveUp_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // IsNullOrEmpty comes from Castle.Core.Internal and also covers a null collection.
            if (this.dataGridView.SelectedRows.IsNullOrEmpty())
            {
                return;
            }

            DataGridViewRow[] rows = this.GetDataGridSelectedRows();
            int index = rows[0].Index - 1;
            // When the topmost selected row is already row 0 the whole block stays put. Example:
            // rows 0 and 3 selected do not move at all.
            if (index < 0)
            {
                return;
            }

            // The guard suppresses UpdateMenus while rows are removed and reinserted, since each
            // removal raises SelectionChanged.
            _isUpdating = true;
            try
            {
                // The projects are captured before removal, because removing rows clears their
                // selection.
                IEnumerable<ProjectInfo> selected = this.GetDataGridSelectedProjectInfos();
                foreach (DataGridViewRow row in rows)
                {
                    this.dataGridView.Rows.Remove(row);
                }

                // Clears the selection left on the remaining rows, so only the restored selection
                // applies afterwards.
                this.dataGridView.ClearSelection();

                foreach (DataGridViewRow row in rows)
                {
                    this.dataGridView.Rows.Insert(index, row);
                    index++;
                }

                // Index follows the new row order, so the order persists when saved.
                this.ReindexProjects();
                // Restores the selection by ProjectInfo identity, since the row indexes have
                // changed.
                this.SetDataGridSelectedRows(selected);
            }
            finally
            {
                _isUpdating = false;
            }

            // Saving happens after the guard is lowered, once the grid order and Index values
            // agree.
            this.Presenter.ViewAskSave();
        }

        /// <summary>
        /// Mirror of MoveUp. rows[^1] is the bottom-most selected row, so nextIndex is the row just
        /// below the block.
        /// </summary>
        private void MenuMoveDown_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.dataGridView.SelectedRows.IsNullOrEmpty())
            {
                return;
            }

            DataGridViewRow[] rows = this.GetDataGridSelectedRows();
            int nextIndex = rows[^1].Index + 1;
            // When the bottom selected row is already the last row, nothing moves.
            if (nextIndex >= this.dataGridView.RowCount)
            {
                return;
            }

            _isUpdating = true;
            try
            {
                IEnumerable<ProjectInfo> selected = this.GetDataGridSelectedProjectInfos();
                foreach (DataGridViewRow row in rows)
                {
                    this.dataGridView.Rows.Remove(row);
                    // Each removal shifts later rows up by one. Example: rows 2 and 3 in 6 rows
                    // give nextIndex 4, then 2 after the removals, then 3 after the increment, so
                    // the block lands at 3 and 4.
                    nextIndex--;
                }

                // Example with gaps: rows 1 and 3 of 6 give nextIndex 4, then 2 after the
                // removals, then 3 here. Rows 1 and 3 land at 3 and 4, and the old row 4 moves
                // above them.
                nextIndex++;
                foreach (DataGridViewRow row in rows)
                {
                    this.dataGridView.Rows.Insert(nextIndex, row);
                    nextIndex++;
                }

                this.ReindexProjects();
                this.SetDataGridSelectedRows(selected);
            }
            finally
            {
                _isUpdating = false;
            }

            this.Presenter.ViewAskSave();
        }

        /// <summary>
        /// Only the flag is cleared and the grid styling is left as is. The presenter is expected
        /// to recompute offsets and refresh.
        /// </summary>
        private void MenuResetUserDefinedOffsets_Click(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Only projects in the selected grid rows are affected. Their current offset values
            // are left unchanged.
            foreach (ProjectInfo project in this.GetDataGridSelectedProjectInfos())
            {
                // GetDataGridSelectedProjectInfos may yield null for an untagged row. Every row
                // added by FillGrid is tagged.
                project.IsOffsetDefinedByUser = false;
            }

            this.Presenter.ViewAskSave();
        }

        /// <summary>
        /// Wired twice, once to the search editor in the constructor and once to the bar item in
        /// InitializeComponent. The type of sender tells the two apart.
        /// </summary>
        private void BeFilter_EditValueChanged(object? sender, EventArgs e)
        {
            // Each keystroke, buffered by 100 ms, is forwarded to the bar item. Its event arrives
            // here with another sender and rebuilds the tree.
            if (sender is SearchControl s)
            {
                this.beFilter.EditValue = s.EditValue;
            }
            else
            {
                this.LoadTreeview();
            }
        }

        /// <summary>
        /// A user's pick in the combo asks the presenter to switch presets. A value pushed through
        /// SelectedPreset is skipped by the guard.
        /// </summary>
        private void BeSettings_EditValueChanged(object? sender, EventArgs e)
        {
            if (!_isUpdating)
            {
                this.Presenter.ViewAskSelectSet(this.beSettings.EditValue as string);
            }
        }

        private void BbAddSet_ItemClick(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Presenter.ViewAskAddSet();
        }

        private void BbRemoveSet_ItemClick(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // EditValue may be null when no preset is chosen. The as cast passes that null on.
            this.Presenter.ViewAskRemoveSet(this.beSettings.EditValue as string);
        }

        /// <summary>
        /// UpdateGui runs before the guard check, so column visibility follows bcOffsets even
        /// during programmatic updates.
        /// </summary>
        private void UpdateMenus()
        {
            // Called from both selection handlers, from FillGrid and from the constructor.
            this.UpdateGui();
            if (_isUpdating)
            {
                return;
            }

            // Example: a single unselected, non-current project node gives projectFolder false,
            // onlyProjects true and both project flags false. Select and Set as current are
            // enabled. Unselect is disabled, and the grid-bound items are disabled because no rows
            // are selected.
            bool somethingSelected = this.treeView.SelectedNodes.Count > 0 || this.dataGridView.SelectedRows.Count > 0;
            bool projectFolder = false;
            // This turns false as soon as any selected node is not a project.
            bool onlyProjects = somethingSelected;
            bool hasSelectedProject = false;
            bool hasCurrentProject = false;
            foreach (TreeNode? node in this.treeView.SelectedNodes)
            {
                // A project node clears projectFolder again, so only selections of folders and
                // directories can enable Remove.
                if (this._projectFolders.Contains(node?.Name))
                {
                    projectFolder = true;
                }

                ProjectInfo? info = node?.Tag as ProjectInfo;
                if (info is not null)
                {
                    projectFolder = false;
                    if (info.IsCurrent)
                    {
                        hasCurrentProject = true;
                    }
                    else if (info.IsSelected)
                    {
                        hasSelectedProject = true;
                    }
                }
                else
                {
                    onlyProjects = false;
                }
            }

            // Grid rows never clear onlyProjects. Every row FillGrid adds is a project, so a
            // grid-only selection counts as projects only.
            foreach (ProjectInfo info in this.GetDataGridSelectedProjectInfos())
            {
                if (info.IsCurrent)
                {
                    hasCurrentProject = true;
                }
                else if (info.IsSelected)
                {
                    hasSelectedProject = true;
                }
            }

            // Remove needs a folder root and at least one non-project node.
            this.bbRemove.Enabled = projectFolder && !onlyProjects;
            // Select and Unselect are disabled whenever the current project is in the selection,
            // because SelectProjects never changes it.
            this.bbSelect.Enabled = !projectFolder && onlyProjects && !hasSelectedProject && somethingSelected && !hasCurrentProject;
            this.bbUnselect.Enabled = !projectFolder && onlyProjects && hasSelectedProject && somethingSelected && !hasCurrentProject;
            // Reordering and offset reset are tied to grid rows, which only ever hold selected or
            // current projects.
            this.bbMoveUp.Enabled = !projectFolder && onlyProjects && (hasSelectedProject || hasCurrentProject) && this.dataGridView.SelectedRows.Count > 0;
            this.bbMoveDown.Enabled = !projectFolder && onlyProjects && (hasSelectedProject || hasCurrentProject) && this.dataGridView.SelectedRows.Count > 0;
            this.bbResetUserDefinedOffsets.Enabled = !projectFolder && onlyProjects && (hasSelectedProject || hasCurrentProject) && this.dataGridView.SelectedRows.Count > 0;
            // Set as current is enabled for any projects-only selection without the current
            // project. MenuCurrentProject_Click still acts only when exactly one node or row is
            // selected.
            this.bbCurrentProject.Enabled = !projectFolder && onlyProjects && !hasCurrentProject;
        }

        /// <summary>
        /// Rebuilds the whole tree from _projectFolders and _projectList while applying Filter.
        /// Drawing is suspended so the clear and refill do not flicker.
        /// </summary>
        private void LoadTreeview()
        {
            // The guard is a plain bool, not a counter. The finally below lowers it even when a
            // caller raised it before.
            _isUpdating = true;
            try
            {
                this.treeView.SuspendDrawing();
                this.treeView.Nodes.Clear();
                // Each root node's key and text are the folder path itself, which is what
                // SetNodeStyle and the menus match against _projectFolders.
                foreach (string path in this._projectFolders)
                {
                    // add Folder
                    TreeNode root = this.treeView.Nodes.Add(path, path);
                    this.SetNodeStyle(root);

                    // add project + directories
                    this.AddProjects(this._projectList, path, root, true);

                    // add project
                    this.AddProjects(this._projectList, path, root, false);

                    // Only roots are expanded. Deeper levels stay collapsed unless EnsureVisible
                    // on the current project opened them.
                    root.Expand();
                }
            }
            finally
            {
                _isUpdating = false;
                this.treeView.ResumeDrawing();
            }
        }

        /// <summary>
        /// Adds every project under projectFolder to rootNode. Directory node keys are cumulative
        /// relative paths ending in a backslash, such as "A\" and "A\B\", and Find searches them
        /// across the whole subtree.
        /// </summary>
        private void AddProjects(List<ProjectInfo> projects, string projectFolder, TreeNode rootNode, bool onlyDir)
        {
            // The trailing separator makes the prefix test match whole folder names only.
            // "C:\Data\" does not match "C:\Data2\x".
            if (!projectFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.CurrentCulture))
            {
                projectFolder += Path.DirectorySeparatorChar;
            }

            // The filter is lowered once here and compared with lowered file names in the loop.
            string filter = this.Filter.ToLowerInvariant();
            foreach (ProjectInfo info in projects)
            {
                // When one root lies inside another, a project under the inner root matches both
                // and appears under each.
                if (info.ProjectPath.StartsWith(projectFolder, StringComparison.InvariantCultureIgnoreCase))
                {
                    string relativePath = info.ProjectPath[projectFolder.Length..];
                    // The last folder level is dropped. "A\B\proj\proj.ext" becomes "A\B", so each
                    // project's own folder never appears as a node.
                    relativePath = Path.GetDirectoryName(relativePath) ?? string.Empty;
                    // Example: "proj\proj.ext" becomes "proj", then "", so the project node sits
                    // directly under the root. "proj.ext" gives "" straight away and also goes
                    // under the root.
                    if (!string.IsNullOrEmpty(relativePath))
                    {
                        relativePath = Path.GetDirectoryName(relativePath) ?? string.Empty;
                    }

                    string fileName = Path.GetFileNameWithoutExtension(info.ProjectPath);
                    // Matching is case-insensitive and uses only the file name, not the path.
                    // Directories are still created for projects that match.
                    if (string.IsNullOrEmpty(filter) || fileName.ToLowerInvariant().Contains(filter))
                    {
                        // search Node from RelativePath
                        string path = string.Empty;
                        TreeNode prevNode = rootNode;
                        if (!string.IsNullOrEmpty(relativePath))
                        {
                            // Example: "A\B" yields keys "A\" then "A\B\", with texts "A" and "B".
                            // Each level becomes the parent of the next.
                            foreach (string name in relativePath.Split(Path.DirectorySeparatorChar))
                            {
                                path += name + @"\";

                                // get or create Directory
                                TreeNode[] existingNodes = rootNode.Nodes.Find(path, true);
                                // Find is recursive from the root, so a key already present
                                // anywhere is reused instead of being duplicated under prevNode.
                                prevNode = existingNodes.Length == 0 ? prevNode.Nodes.Add(path, name) : existingNodes[0];
                            }
                        }

                        if (!onlyDir)
                        {
                            // A project node's key is its full ProjectPath, so it never collides
                            // with the relative keys of directories.
                            TreeNode fileNode = prevNode.Nodes.Add(info.ProjectPath, fileName);
                            fileNode.Tag = info;

                            this.SetNodeStyle(fileNode);
                            if (info.IsCurrent)
                            {
                                // The tree scrolls to and expands the path of the current project.
                                fileNode.EnsureVisible();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null node is accepted because SelectProjects may find no tree node for a grid row, for
        /// example when the filter hides that project.
        /// </summary>
        private void SetNodeStyle(TreeNode? node)
        {
            if (node is null)
            {
                return;
            }

            // Image indexes follow the ImageList: 0 is directory, 1 is project, 2 is folder root.
            if (this._projectFolders.Contains(node.Name))
            {
                node.ImageIndex = 2;
                node.SelectedImageIndex = 2;
            }
            else
            {
                ProjectInfo? info = node.Tag as ProjectInfo;
                if (info is not null)
                {
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                    // The custom background drawing and node.BackColor are both set so that
                    // selected projects show green however the node is painted.
                    Color col = info.IsSelected ? Color.Green : this.treeView!.BackColor;
                    this.treeView.SetNodeBackgroundColor(node, col);
                    node.BackColor = col;

                    bool isBold = info.IsCurrent;
                    // A new Font is only created when the bold state changes, so refreshing does
                    // not allocate a font per node every time.
                    if (node.NodeFont is null || node.NodeFont.Bold != isBold)
                    {
                        // The font is built from the tree's own font, so only the style differs
                        // from the default node text.
                        node.NodeFont = new(this.treeView!.Font, isBold ? FontStyle.Bold : FontStyle.Regular);
                    }
                }
                else
                {
                    // Nodes that are neither roots nor tagged with a ProjectInfo are directories.
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// The current project is never toggled. The node is looked up by Tag identity to restyle
        /// rows selected in the grid.
        /// </summary>
        private void SelectProjects(bool select)
        {
            // Directory and root nodes in the selection have no tag and are skipped.
            foreach (TreeNode node in this.treeView.SelectedNodes)
            {
                ProjectInfo? info = node.Tag as ProjectInfo;
                if (info is not null && !info.IsCurrent)
                {
                    info.IsSelected = select;
                    this.SetNodeStyle(node);
                }
            }

            if (this.dataGridView.SelectedRows.Count > 0)
            {
                // Flatten walks the whole tree again for each FirstOrDefault call below, so the
                // lookup costs one tree walk per selected row.
                IEnumerable<TreeNode?> nodes = this.treeView.Nodes.OfType<TreeNode>().Flatten(x => x.Nodes.OfType<TreeNode>());
                foreach (DataGridViewRow row in this.dataGridView.SelectedRows)
                {
                    ProjectInfo? info = row.Tag as ProjectInfo;
                    if (info is not null && !info.IsCurrent)
                    {
                        info.IsSelected = select;
                        // Matching is by reference, because the tree and the grid hold the same
                        // ProjectInfo instances.
                        TreeNode? node = nodes.FirstOrDefault(x => x.Tag == info);
                        this.SetNodeStyle(node);
                    }
                }
            }

            // After Select the tree selection is cleared. After Unselect the grid selection is
            // cleared, since those rows disappear once the grid is refilled.
            if (select)
            {
                this.treeView.ClearSelectedNodes();
            }
            else
            {
                this.dataGridView.ClearSelection();
            }

            // The grid is not refilled here. It keeps its rows until the next FillGrid.
            this.Presenter.ViewAskSave();
        }

        /// <summary>
        /// Writes each row's position into ProjectInfo.Index, from 0 upward, following the grid
        /// order.
        /// </summary>
        private void ReindexProjects()
        {
            int index = 0;
            // Only projects shown in the grid are renumbered. Example: rows B, A, C get Index 0,
            // 1, 2, and FillGrid's OrderBy keeps that order on the next fill. Projects that are
            // not in the grid keep their old Index.
            foreach (ProjectInfo info in this.GetDataGridProjectInfos())
            {
                info.Index = index++;
            }
        }

        /// <summary>
        /// Rebuilds the grid from projects flagged IsSelected, ordered by Index. The row selection
        /// is captured as ProjectInfo references and restored by identity afterwards.
        /// </summary>
        private void FillGrid()
        {
            // The list is materialised, so it survives Rows.Clear.
            IEnumerable<ProjectInfo> selected = this.GetDataGridSelectedProjectInfos();

            // Dropping the pending edit first means a half-typed value is not committed into rows
            // that are about to be removed.
            this.dataGridView.CancelEdit();
            // Clear runs before the guard is raised, so any SelectionChanged it raises still goes
            // through UpdateMenus in full.
            this.dataGridView.Rows.Clear();

            // fill the grid with SelectedProjectInfos
            _isUpdating = true;
            try
            {
                // OrderBy is a stable sort, so projects with equal Index keep their order in
                // _projectList.
                foreach (ProjectInfo info in this._projectList.OrderBy(x => x.Index))
                {
                    bool current = info.IsCurrent;
                    if (info.IsSelected)
                    {
                        // The values follow the column order 0 to 6. The colour cell gets null
                        // because the colour is shown only through its style.
                        int index = this.dataGridView.Rows.Add(Path.GetFileNameWithoutExtension(info.ProjectPath), info.LengthLaps, StringTools.TimeSpanToString(info.LengthTime), info.OffsetLaps, StringTools.TimeSpanToString(info.OffsetTime), null, info.IsShown);
                        this.dataGridView.Rows[index].Tag = info;

                        // The current project never shows the user-defined style, even when the
                        // flag is set.
                        this.SetOffsetCellsStyle(index, info.IsOffsetDefinedByUser && !info.IsCurrent);

                        if (current)
                        {
                            // A fresh bold font is created for the current project's name cell on
                            // every fill.
                            this.dataGridView.Rows[index].Cells[0].Style.Font = new(this.dataGridView.Font, FontStyle.Bold);
                            // Every cell of the current project's row is locked, including Show
                            // and colour.
                            this.dataGridView.Rows[index].Cells[1].ReadOnly = true;
                            this.dataGridView.Rows[index].Cells[2].ReadOnly = true;
                            this.dataGridView.Rows[index].Cells[3].ReadOnly = true;
                            this.dataGridView.Rows[index].Cells[4].ReadOnly = true;
                            this.dataGridView.Rows[index].Cells[5].ReadOnly = true;
                            this.dataGridView.Rows[index].Cells[6].ReadOnly = true;
                        }

                        // Color.Empty falls back to the column default, so the current project
                        // shows no swatch unless the unique colour is enabled.
                        Color col = current && !this.EnableMainUniqueColor ? Color.Empty : info.Color;
                        this.dataGridView.Rows[index].Cells[5].Style.BackColor = col;
                        this.dataGridView.Rows[index].Cells[5].Style.SelectionBackColor = col;
                    }
                }
            }
            finally
            {
                _isUpdating = false;
            }

            // This runs outside the guard, so each row whose selection changes raises
            // SelectionChanged and UpdateMenus.
            this.SetDataGridSelectedRows(selected);

            // The explicit call updates the menus even when restoring the selection raised no
            // SelectionChanged.
            this.UpdateMenus();
        }

        /// <summary>
        /// Italic on sky blue with black text marks offsets typed by the user. Color.Empty restores
        /// the column defaults.
        /// </summary>
        private void SetOffsetCellsStyle(int rowIndex, bool isUserDefined)
        {
            // An italic font is created for each cell on every call with isUserDefined set. The
            // plain case reuses the grid font.
            this.dataGridView.Rows[rowIndex].Cells[3].Style.Font = isUserDefined ? new(this.dataGridView.Font, FontStyle.Italic) : this.dataGridView.Font;
            this.dataGridView.Rows[rowIndex].Cells[4].Style.Font = isUserDefined ? new(this.dataGridView.Font, FontStyle.Italic) : this.dataGridView.Font;
            this.dataGridView.Rows[rowIndex].Cells[3].Style.BackColor = isUserDefined ? Color.SkyBlue : Color.Empty;
            this.dataGridView.Rows[rowIndex].Cells[4].Style.BackColor = isUserDefined ? Color.SkyBlue : Color.Empty;
            this.dataGridView.Rows[rowIndex].Cells[3].Style.ForeColor = isUserDefined ? Color.Black : Color.Empty;
            this.dataGridView.Rows[rowIndex].Cells[4].Style.ForeColor = isUserDefined ? Color.Black : Color.Empty;
        }

        /// <summary>
        /// Sorting by Index lets the move handlers treat rows[0] as the top of the block and
        /// rows[^1] as its bottom.
        /// </summary>
        private DataGridViewRow[] GetDataGridSelectedRows()
        {
            return this.dataGridView.SelectedRows.OfType<DataGridViewRow>().OrderBy(x => x.Index).ToArray();
        }

        /// <summary>
        /// This is lazy, so enumeration reflects the rows at the moment it is iterated.
        /// </summary>
        private IEnumerable<ProjectInfo?> GetDataGridProjectInfos()
        {
            return this.dataGridView.Rows.OfType<DataGridViewRow>().Select(x => x.Tag as ProjectInfo);
        }

        /// <summary>
        /// ToList takes a snapshot that stays valid after the rows are removed or cleared.
        /// </summary>
        private IEnumerable<ProjectInfo?> GetDataGridSelectedProjectInfos()
        {
            return this.dataGridView.SelectedRows.OfType<DataGridViewRow>().Select(x => x.Tag as ProjectInfo).ToList();
        }

        /// <summary>
        /// Rows whose ProjectInfo is not in selected are deselected, so this both sets and clears
        /// the selection.
        /// </summary>
        private void SetDataGridSelectedRows(IEnumerable<ProjectInfo?> selected)
        {
            // A pending edit is cancelled first so that changing the selection does not commit a
            // half-typed value.
            this.dataGridView.CancelEdit();
            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                ProjectInfo? info = row.Tag as ProjectInfo;
                // Contains uses ProjectInfo's equality. For objects without their own Equals this
                // is reference identity.
                row.Selected = info is not null && selected.Contains(info);
            }
        }

        /// <summary>
        /// Runs for user toggles and for the EnableOffsets setter. Only the save depends on the
        /// guard.
        /// </summary>
        private void BcOffsets_CheckedChanged(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Toggling offsets shows or hides the offset columns and enables or disables Align
            // first laps.
            this.UpdateGui();

            if (!_isUpdating)
            {
                this.Presenter.ViewAskSave();
            }
        }

        /// <summary>
        /// Same pattern as the other toggles: the view keeps no state of its own for this option.
        /// </summary>
        private void BcAlignFirstLaps_CheckedChanged(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!_isUpdating)
            {
                this.Presenter.ViewAskSave();
            }
        }

        /// <summary>
        /// Saving does not refill the grid, so the current project's swatch only changes on the
        /// next FillGrid.
        /// </summary>
        private void BcColors_CheckedChanged(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!_isUpdating)
            {
                this.Presenter.ViewAskSave();
            }
        }

        private void BcHighlightSecondary_CheckedChanged(object? sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!_isUpdating)
            {
                // This setting goes to the configuration save, not the project set save used by
                // the other toggles.
                this.Presenter.ViewAskSaveConfig();
            }
        }

        /// <summary>
        /// Also called first in every UpdateMenus, so the column visibility is reapplied with each
        /// selection change.
        /// </summary>
        private void UpdateGui()
        {
            this.OffsetLaps.Visible = this.bcOffsets.Checked;
            this.OffsetDateTime.Visible = this.bcOffsets.Checked;
            this.bcAlignFirstLaps.Enabled = this.bcOffsets.Checked;
        }

        /// <summary>
        /// Move is offered over the whole grid, whatever the payload. DataGridView_DragDrop checks
        /// the payload type before acting.
        /// </summary>
        private void DataGridView_DragOver(object? sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// HitTest returns -1 as RowIndex for headers and empty space, which the drag box and
        /// right-click rules below use.
        /// </summary>
        private void DataGridView_MouseDown(object? sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo info = this.dataGridView.HitTest(e.X, e.Y);
            this._rowIndexFromMouseDown = info.RowIndex;
            if (this._rowIndexFromMouseDown != -1)
            {
                if (e.Button == MouseButtons.Right)
                {
                    this.treeView.ClearSelectedNodes();
                    this.dataGridView.ClearSelection();
                    // A right-click selects only the row under the cursor, so the grid context
                    // menu acts on it.
                    this.dataGridView.Rows[this._rowIndexFromMouseDown].Selected = true;
                }
                else
                {
                    // Remember the point where the mouse down occurred. 
                    // The DragSize indicates the size that the mouse can move 
                    // before a drag event should be started.                
                    Size dragSize = SystemInformation.DragSize;

                    // Create a rectangle using the DragSize, with the mouse position being
                    // at the center of the rectangle.
                    this._dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                }
            }
            else
            // Reset the rectangle if the mouse is not over a row.
            {
                this._dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        /// <summary>
        /// A drag starts only while the left button is down, after a press on a row left a
        /// non-empty box, and once the cursor leaves that box.
        /// </summary>
        private void DataGridView_MouseMove(object? sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // If the mouse moves outside the rectangle, start the drag.
                if (this._dragBoxFromMouseDown != Rectangle.Empty && !this._dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Proceed with the drag and drop, passing in the selected rows.
                    this.dataGridView.DoDragDrop(this.dataGridView.SelectedRows, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Dropping on a row that is part of the dragged selection, or outside any row, does
        /// nothing and saves nothing.
        /// </summary>
        private void DataGridView_DragDrop(object? sender, DragEventArgs e)
        {
            // Drop coordinates are in screen space and must be converted before hit testing.
            Point clientPoint = this.dataGridView.PointToClient(new(e.X, e.Y));
            int rowIndex = this.dataGridView.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
            if (rowIndex >= 0 && e.Effect == DragDropEffects.Move)
            {
                // The target row is kept by reference, because removing the dragged rows changes
                // its index.
                DataGridViewRow? hoveredRow = this.dataGridView.Rows[rowIndex];
                if (e.Data?.GetData(typeof(DataGridViewSelectedRowCollection)) is DataGridViewSelectedRowCollection rows && !rows.Contains(hoveredRow))
                {
                    _isUpdating = true;
                    try
                    {
                        // keep selected ProjectInfos to reselect rows on this items.
                        IEnumerable<ProjectInfo?> selected = this.GetDataGridSelectedProjectInfos();

                        // remove, then reinsert DataGridViewRow
                        foreach (DataGridViewRow row in rows)
                        {
                            this.dataGridView.Rows.Remove(row);
                        }

                        // The hovered row is not among the dragged rows, so IndexOf finds it
                        // after the removals.
                        rowIndex = this.dataGridView.Rows.IndexOf(hoveredRow);
                        // IndexOf returns -1 if the hovered row is no longer in the grid, and then
                        // nothing is reinserted.
                        if (rowIndex >= 0)
                        {
                            foreach (DataGridViewRow row in rows)
                            {
                                // Each row is inserted at the same index, so the dragged rows land
                                // in reverse order of the payload collection.
                                this.dataGridView.Rows.Insert(rowIndex, row);
                            }

                            // Index values are rewritten to the new order before the save, as in
                            // the move handlers.
                            this.ReindexProjects();
                            this.SetDataGridSelectedRows(selected);
                        }
                    }
                    finally
                    {
                        _isUpdating = false;
                    }

                    // The save happens after the guard is lowered and only when the drop reached a
                    // valid target.
                    this.Presenter.ViewAskSave();
                }
            }
        }

        /// <summary>
        /// Releases the components container before the base class disposes the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components is not null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split layout with the tree above and the grid below, then the bars, the two
        /// popup menus and the event wiring. popupMenu1 serves the tree and popupMenu2 the grid.
        /// The search editor buffers its value changes by 100 ms. The grid columns are added in the
        /// fixed order that the index-based handlers rely on. The barButtonItem fields get captions
        /// and ids here but are not added to the bar manager or to any bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new(typeof(ViewProjectBrowser));
            DataGridViewCellStyle dataGridViewCellStyle1 = new();
            DataGridViewCellStyle dataGridViewCellStyle2 = new();
            DataGridViewCellStyle dataGridViewCellStyle3 = new();
            DataGridViewCellStyle dataGridViewCellStyle4 = new();
            DataGridViewCellStyle dataGridViewCellStyle5 = new();
            DataGridViewCellStyle dataGridViewCellStyle6 = new();
            DataGridViewCellStyle dataGridViewCellStyle7 = new();
            DataGridViewCellStyle dataGridViewCellStyle8 = new();
            DataGridViewCellStyle dataGridViewCellStyle9 = new();
            DataGridViewCellStyle dataGridViewCellStyle10 = new();
            this.treeviewImages = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView = new MultiSelectTreeview();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.Project = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LengthLaps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LengthTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OffsetLaps = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OffsetDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProjectColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsShown = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bbAdd = new DevExpress.XtraBars.BarButtonItem();
            this.bbRemove = new DevExpress.XtraBars.BarButtonItem();
            this.bbExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.bbCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.bbSelect = new DevExpress.XtraBars.BarButtonItem();
            this.bbUnselect = new DevExpress.XtraBars.BarButtonItem();
            this.bcOffsets = new DevExpress.XtraBars.BarCheckItem();
            this.bcAlignFirstLaps = new DevExpress.XtraBars.BarCheckItem();
            this.bcColors = new DevExpress.XtraBars.BarCheckItem();
            this.bbCurrentProject = new DevExpress.XtraBars.BarButtonItem();
            this.bbRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu2 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bbMoveUp = new DevExpress.XtraBars.BarButtonItem();
            this.bbMoveDown = new DevExpress.XtraBars.BarButtonItem();
            this.bbResetUserDefinedOffsets = new DevExpress.XtraBars.BarButtonItem();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bcHighlightSecondary = new DevExpress.XtraBars.BarCheckItem();
            this.bar4 = new DevExpress.XtraBars.Bar();
            this.beFilter = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.beSettings = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bbAddSet = new DevExpress.XtraBars.BarButtonItem();
            this.bbRemoveSet = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // treeviewImages
            // 
            this.treeviewImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.treeviewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeviewImages.ImageStream")));
            this.treeviewImages.TransparentColor = System.Drawing.Color.Transparent;
            this.treeviewImages.Images.SetKeyName(0, "Group2_16x16.png");
            this.treeviewImages.Images.SetKeyName(1, "LapMonitorProject_16x16.png");
            this.treeviewImages.Images.SetKeyName(2, "Group_16x16.png");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView);
            this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(1);
            this.splitContainer1.Size = new System.Drawing.Size(639, 372);
            this.splitContainer1.SplitterDistance = 179;
            this.splitContainer1.TabIndex = 8;
            // 
            // treeView
            // 
            this.treeView.AllowDrop = true;
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.EnableMultiSelect = true;
            this.treeView.FullRowSelect = true;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.treeviewImages;
            this.treeView.IsDragOver = false;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.barManager1.SetPopupContextMenu(this.treeView, this.popupMenu1);
            this.treeView.SelectedImageIndex = 0;
            this.treeView.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("treeView.SelectedNodes")));
            this.treeView.Size = new System.Drawing.Size(639, 179);
            this.treeView.TabIndex = 7;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeView_NodeMouseClick);
            this.treeView.Enter += new System.EventHandler(this.TreeView_Enter);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowDrop = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Project,
            this.LengthLaps,
            this.LengthTime,
            this.OffsetLaps,
            this.OffsetDateTime,
            this.ProjectColor,
            this.IsShown});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(1, 1);
            this.dataGridView.Name = "dataGridView";
            this.barManager1.SetPopupContextMenu(this.dataGridView, this.popupMenu2);
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(637, 187);
            this.dataGridView.TabIndex = 2;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellContentClick);
            this.dataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellContentClick);
            this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellEndEdit);
            this.dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.DataGridView_CellValidating);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            this.dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.DataGridView_DragDrop);
            this.dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.DataGridView_DragOver);
            this.dataGridView.Enter += new System.EventHandler(this.DataGridView_Enter);
            this.dataGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGridView_MouseDown);
            this.dataGridView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DataGridView_MouseMove);
            // 
            // Project
            // 
            this.Project.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.Project.DefaultCellStyle = dataGridViewCellStyle4;
            this.Project.HeaderText = "Selected projects";
            this.Project.Name = "Project";
            this.Project.ReadOnly = true;
            this.Project.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // LengthLaps
            // 
            this.LengthLaps.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle5.Format = "N0";
            dataGridViewCellStyle5.NullValue = null;
            this.LengthLaps.DefaultCellStyle = dataGridViewCellStyle5;
            this.LengthLaps.HeaderText = "Length (laps)";
            this.LengthLaps.MinimumWidth = 50;
            this.LengthLaps.Name = "LengthLaps";
            this.LengthLaps.ReadOnly = true;
            this.LengthLaps.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.LengthLaps.Width = 50;
            // 
            // LengthTime
            // 
            this.LengthTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle6.Format = "T";
            dataGridViewCellStyle6.NullValue = null;
            this.LengthTime.DefaultCellStyle = dataGridViewCellStyle6;
            this.LengthTime.HeaderText = "Length (time)";
            this.LengthTime.MinimumWidth = 50;
            this.LengthTime.Name = "LengthTime";
            this.LengthTime.ReadOnly = true;
            this.LengthTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.LengthTime.Width = 50;
            // 
            // OffsetLaps
            // 
            this.OffsetLaps.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle7.Format = "N0";
            dataGridViewCellStyle7.NullValue = null;
            this.OffsetLaps.DefaultCellStyle = dataGridViewCellStyle7;
            this.OffsetLaps.HeaderText = "Offset (laps)";
            this.OffsetLaps.MinimumWidth = 50;
            this.OffsetLaps.Name = "OffsetLaps";
            this.OffsetLaps.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.OffsetLaps.ToolTipText = "Offset relative to the current project as laps number";
            this.OffsetLaps.Width = 50;
            // 
            // OffsetDateTime
            // 
            this.OffsetDateTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle8.Format = "T";
            dataGridViewCellStyle8.NullValue = null;
            this.OffsetDateTime.DefaultCellStyle = dataGridViewCellStyle8;
            this.OffsetDateTime.HeaderText = "Offset (time)";
            this.OffsetDateTime.MinimumWidth = 50;
            this.OffsetDateTime.Name = "OffsetDateTime";
            this.OffsetDateTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.OffsetDateTime.ToolTipText = "Offset relative to current project as time (used in time of the day mode) in (-)(" +
    "d.)hh:mm:ss format";
            this.OffsetDateTime.Width = 50;
            // 
            // ProjectColor
            // 
            this.ProjectColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ProjectColor.DefaultCellStyle = dataGridViewCellStyle9;
            this.ProjectColor.HeaderText = "Color";
            this.ProjectColor.Name = "ProjectColor";
            this.ProjectColor.ReadOnly = true;
            this.ProjectColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ProjectColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ProjectColor.Width = 37;
            // 
            // IsShown
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle10.NullValue = false;
            this.IsShown.DefaultCellStyle = dataGridViewCellStyle10;
            this.IsShown.HeaderText = "Show";
            this.IsShown.Name = "IsShown";
            this.IsShown.Width = 40;
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar4});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbAdd,
            this.bbRemove,
            this.bbExpandAll,
            this.bbCollapseAll,
            this.bbSelect,
            this.bbUnselect,
            this.bbMoveUp,
            this.bbMoveDown,
            this.bbCurrentProject,
            this.bbRefresh,
            this.beFilter,
            this.beSettings,
            this.barStaticItem1,
            this.bbAddSet,
            this.bbRemoveSet,
            this.bbResetUserDefinedOffsets,
            this.bcOffsets,
            this.bcColors,
            this.bcAlignFirstLaps,
            this.bcHighlightSecondary});
            this.barManager1.MaxItemId = 32;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1,
            this.repositoryItemComboBox1});
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbExpandAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbCollapseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbSelect, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbUnselect),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcOffsets, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcAlignFirstLaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcColors),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcHighlightSecondary),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbCurrentProject, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRefresh, true)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // bbAdd
            // 
            this.bbAdd.Caption = "Add a folder";
            this.bbAdd.Id = 0;
            this.bbAdd.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.FolderAdd;
            this.bbAdd.Name = "bbAdd";
            this.bbAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAdd_Click);
            // 
            // bbRemove
            // 
            this.bbRemove.Caption = "Remove folder";
            this.bbRemove.Id = 1;
            this.bbRemove.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.FolderError;
            this.bbRemove.Name = "bbRemove";
            this.bbRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuRemove_Click);
            // 
            // bbExpandAll
            // 
            this.bbExpandAll.Caption = "Expand all";
            this.bbExpandAll.Id = 2;
            this.bbExpandAll.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ExpandNodes;
            this.bbExpandAll.Name = "bbExpandAll";
            this.bbExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuExpandAll_Click);
            // 
            // bbCollapseAll
            // 
            this.bbCollapseAll.Caption = "Collapse all";
            this.bbCollapseAll.Id = 3;
            this.bbCollapseAll.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.CollapseNodes;
            this.bbCollapseAll.Name = "bbCollapseAll";
            this.bbCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuCollapseAll_Click);
            // 
            // bbSelect
            // 
            this.bbSelect.Caption = "Select project";
            this.bbSelect.Id = 4;
            this.bbSelect.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Select;
            this.bbSelect.Name = "bbSelect";
            this.bbSelect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuSelect_Click);
            // 
            // bbUnselect
            // 
            this.bbUnselect.Caption = "Unselect project";
            this.bbUnselect.Id = 5;
            this.bbUnselect.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Unselect;
            this.bbUnselect.Name = "bbUnselect";
            this.bbUnselect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuUnselect_Click);
            // 
            // bcOffsets
            // 
            this.bcOffsets.Caption = "Enable offsets";
            this.bcOffsets.Id = 28;
            this.bcOffsets.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Offsets;
            this.bcOffsets.Name = "bcOffsets";
            this.bcOffsets.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BcOffsets_CheckedChanged);
            // 
            // bcAlignFirstLaps
            // 
            this.bcAlignFirstLaps.Caption = "Align first laps";
            this.bcAlignFirstLaps.Id = 30;
            this.bcAlignFirstLaps.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.AlignFirstLaps;
            this.bcAlignFirstLaps.Name = "bcAlignFirstLaps";
            this.bcAlignFirstLaps.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BcAlignFirstLaps_CheckedChanged);
            // 
            // bcColors
            // 
            this.bcColors.Caption = "Enable unique color for current project";
            this.bcColors.Id = 29;
            this.bcColors.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Colors;
            this.bcColors.Name = "bcColors";
            this.bcColors.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BcColors_CheckedChanged);
            // 
            // bbCurrentProject
            // 
            this.bbCurrentProject.Caption = "Set as current project";
            this.bbCurrentProject.Id = 8;
            this.bbCurrentProject.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ProjectOpen;
            this.bbCurrentProject.Name = "bbCurrentProject";
            this.bbCurrentProject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuCurrentProject_Click);
            // 
            // bbRefresh
            // 
            this.bbRefresh.Caption = "Refresh";
            this.bbRefresh.Id = 9;
            this.bbRefresh.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Refresh;
            this.bbRefresh.Name = "bbRefresh";
            this.bbRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuRefresh_Click);
            // 
            // popupMenu2
            // 
            this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbUnselect),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbMoveUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcOffsets, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcAlignFirstLaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbResetUserDefinedOffsets),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcColors),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcHighlightSecondary),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbCurrentProject, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRefresh, true)});
            this.popupMenu2.Manager = this.barManager1;
            this.popupMenu2.Name = "popupMenu2";
            // 
            // bbMoveUp
            // 
            this.bbMoveUp.Caption = "Move up";
            this.bbMoveUp.Id = 6;
            this.bbMoveUp.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ArrowUp;
            this.bbMoveUp.Name = "bbMoveUp";
            this.bbMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuMoveUp_Click);
            // 
            // bbMoveDown
            // 
            this.bbMoveDown.Caption = "Move down";
            this.bbMoveDown.Id = 7;
            this.bbMoveDown.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ArrowDown;
            this.bbMoveDown.Name = "bbMoveDown";
            this.bbMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuMoveDown_Click);
            // 
            // bbResetUserDefinedOffsets
            // 
            this.bbResetUserDefinedOffsets.AccessibleName = "menuResetUserDefinedOffsets";
            this.bbResetUserDefinedOffsets.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.bbResetUserDefinedOffsets.Caption = "Reset user defined offsets";
            this.bbResetUserDefinedOffsets.Hint = null;
            this.bbResetUserDefinedOffsets.Id = 25;
            this.bbResetUserDefinedOffsets.Name = "bbResetUserDefinedOffsets";
            this.bbResetUserDefinedOffsets.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuResetUserDefinedOffsets_Click);
            // 
            // bar1
            // 
            this.bar1.BarItemHorzIndent = 1;
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbExpandAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbCollapseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbSelect, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbUnselect),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbMoveUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcOffsets, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcAlignFirstLaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcColors),
            new DevExpress.XtraBars.LinkPersistInfo(this.bcHighlightSecondary),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbCurrentProject, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRefresh, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.Text = "Tools";
            // 
            // bcHighlightSecondary
            // 
            this.bcHighlightSecondary.Caption = "Highlight selected on secondary projects";
            this.bcHighlightSecondary.Id = 31;
            this.bcHighlightSecondary.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Highlight;
            this.bcHighlightSecondary.Name = "bcHighlightSecondary";
            this.bcHighlightSecondary.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BcHighlightSecondary_CheckedChanged);
            // 
            // bar4
            // 
            this.bar4.BarItemHorzIndent = 1;
            this.bar4.BarName = "Filters";
            this.bar4.DockCol = 1;
            this.bar4.DockRow = 0;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.beFilter, "", false, true, true, 78),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.beSettings, "", false, true, true, 70),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbAddSet),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbRemoveSet)});
            this.bar4.OptionsBar.AllowQuickCustomization = false;
            this.bar4.OptionsBar.DisableCustomization = true;
            this.bar4.Text = "Filters";
            // 
            // beFilter
            // 
            this.beFilter.Caption = "Filter";
            this.beFilter.Edit = this.repositoryItemSearchControl1;
            this.beFilter.Id = 10;
            this.beFilter.Name = "beFilter";
            this.beFilter.EditValueChanged += new System.EventHandler(this.BeFilter_EditValueChanged);
            // 
            // repositoryItemSearchControl1
            // 
            this.repositoryItemSearchControl1.AutoHeight = false;
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.EditValueChangedDelay = 100;
            this.repositoryItemSearchControl1.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barStaticItem1.Caption = "Settings:";
            this.barStaticItem1.Id = 12;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // beSettings
            // 
            this.beSettings.Caption = "Settings";
            this.beSettings.Edit = this.repositoryItemComboBox1;
            this.beSettings.Id = 11;
            this.beSettings.Name = "beSettings";
            this.beSettings.EditValueChanged += new System.EventHandler(this.BeSettings_EditValueChanged);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // bbAddSet
            // 
            this.bbAddSet.Caption = "New settings";
            this.bbAddSet.Id = 13;
            this.bbAddSet.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Add;
            this.bbAddSet.Name = "bbAddSet";
            this.bbAddSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BbAddSet_ItemClick);
            // 
            // bbRemoveSet
            // 
            this.bbRemoveSet.Caption = "Remove current settings";
            this.bbRemoveSet.Id = 14;
            this.bbRemoveSet.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Delete;
            this.bbRemoveSet.Name = "bbRemoveSet";
            this.bbRemoveSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BbRemoveSet_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(639, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 396);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(639, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 372);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(639, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 372);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.AccessibleName = "menuAdd";
            this.barButtonItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem1.Caption = "Add a folder";
            this.barButtonItem1.Hint = null;
            this.barButtonItem1.Id = 15;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.AccessibleName = "menuRemove";
            this.barButtonItem2.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem2.Caption = "Remove folder";
            this.barButtonItem2.Hint = null;
            this.barButtonItem2.Id = 21;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.AccessibleName = "menuExpandAll";
            this.barButtonItem3.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem3.Caption = "Expand all";
            this.barButtonItem3.Hint = null;
            this.barButtonItem3.Id = 17;
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.AccessibleName = "menuCollapseAll";
            this.barButtonItem4.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem4.Caption = "Collapse all";
            this.barButtonItem4.Hint = null;
            this.barButtonItem4.Id = 16;
            this.barButtonItem4.Name = "barButtonItem4";
            this.barButtonItem4.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.AccessibleName = "menuSelect";
            this.barButtonItem5.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem5.Caption = "Select project";
            this.barButtonItem5.Hint = null;
            this.barButtonItem5.Id = 22;
            this.barButtonItem5.Name = "barButtonItem5";
            this.barButtonItem5.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.AccessibleName = "menuUnselect";
            this.barButtonItem6.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem6.Caption = "Unselect project";
            this.barButtonItem6.Hint = null;
            this.barButtonItem6.Id = 24;
            this.barButtonItem6.Name = "barButtonItem6";
            this.barButtonItem6.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem7
            // 
            this.barButtonItem7.AccessibleName = "menuMoveUp";
            this.barButtonItem7.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem7.Caption = "Move up";
            this.barButtonItem7.Hint = null;
            this.barButtonItem7.Id = 19;
            this.barButtonItem7.Name = "barButtonItem7";
            this.barButtonItem7.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem8
            // 
            this.barButtonItem8.AccessibleName = "menuMoveDown";
            this.barButtonItem8.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem8.Caption = "Move down";
            this.barButtonItem8.Hint = null;
            this.barButtonItem8.Id = 18;
            this.barButtonItem8.Name = "barButtonItem8";
            this.barButtonItem8.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem10
            // 
            this.barButtonItem10.AccessibleName = "menuCurrentProject";
            this.barButtonItem10.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem10.Caption = "Set as current project";
            this.barButtonItem10.Hint = null;
            this.barButtonItem10.Id = 23;
            this.barButtonItem10.Name = "barButtonItem10";
            this.barButtonItem10.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem11
            // 
            this.barButtonItem11.AccessibleName = "menuRefresh";
            this.barButtonItem11.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barButtonItem11.Caption = "Refresh";
            this.barButtonItem11.Hint = null;
            this.barButtonItem11.Id = 20;
            this.barButtonItem11.Name = "barButtonItem11";
            this.barButtonItem11.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // ViewProjectBrowser
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(639, 396);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ViewProjectBrowser.IconOptions.Icon")));
            this.Name = "ViewProjectBrowser";
            this.TabText = "Project browser";
            this.Text = "Project browser";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
