// Stand-in for DevExpress (not available here): DevExpress.XtraGrid (GridControl, GridView,
// columns, events). It only covers the members LapMonitor calls. The GridControl hosts a WinForms
// DataGridView; its GridView reads rows, focus and selection from it. Grouping, master-detail,
// format rules and layouts are not done (no group rows: every row handle is a data row).
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        internal const int InvalidRowHandle = int.MinValue + 1;

        private object m_dataSource;
        private BaseView m_mainView;

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Window
            };
            Controls.Add(Grid);
            Grid.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

        public BaseView MainView
        {
            get => m_mainView;
            set
            {
                m_mainView = value;
                if (value is GridView view)
                {
                    view.GridControl = this;
                }
            }
        }

        public object DataSource
        {
            get => m_dataSource;
            set
            {
                m_dataSource = value;
                (m_mainView as GridView)?.Bind();
            }
        }

        internal DataGridView Grid { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            (m_mainView as GridView)?.Bind();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle
    {
        None,
        Left,
        Right
    }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }

    public class GridColumn : Component
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; }
        public FixedStyle Fixed { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
    }

    public class GridColumnCollection : List<GridColumn>
    {
        private readonly GridView m_view;

        internal GridColumnCollection(GridView view)
        {
            m_view = view;
        }

        public new void Add(GridColumn column)
        {
            base.Add(column);
            m_view.Bind();
        }

        public new void AddRange(IEnumerable<GridColumn> columns)
        {
            base.AddRange(columns);
            m_view.Bind();
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            m_view.Bind();
        }

        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }

    public abstract class ColumnView : BaseView
    {
        public abstract int DataRowCount { get; }

        public abstract object GetRow(int rowHandle);
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, object row, object value, bool isGetData)
        {
            Column = column;
            Row = row;
            Value = value;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; }
        public object Row { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds)
        {
            Cache = cache;
            Bounds = bounds;
        }

        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public bool Handled { get; set; }

        /// <summary>
        /// Empty body in this stub; in DevExpress it paints the cell the default way before a
        /// handler draws over it.
        /// </summary>
        public void DefaultDraw()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseHitInfo
    {
        public Point HitPoint { get; internal set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo : Base.ViewInfo.BaseHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InRow => RowHandle >= 0;
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public enum GridMenuType
    {
        User,
        Column,
        Group,
        Row,
        Summary,
        AutoFilter
    }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowGroup { get; set; } = true;
        public DefaultBoolean AllowMergedGrouping { get; set; }
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool ShowConditionalFormattingItem { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    public class GridActiveFilter
    {
        /// <summary>
        /// Always empty in this stub, unlike DevExpress, where it holds the text of the filter
        /// currently applied to the view.
        /// </summary>
        public string Expression => string.Empty;
    }

    public class GridActiveEditor
    {
        public object EditValue { get; internal set; }
    }

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(Graphics graphics, Rectangle bounds, GridColumn column)
        {
            Graphics = graphics;
            Bounds = bounds;
            Column = column;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public GridColumn Column { get; }
        public bool Handled { get; set; }

        /// <summary>
        /// Empty body here, unlike DevExpress, where it draws the header the default way.
        /// </summary>
        public void DefaultDraw()
        {
        }
    }

    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, Utils.Menu.DXPopupMenu menu, GridHitInfo hitInfo)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
        }

        public GridMenuType MenuType { get; }
        public Utils.Menu.DXPopupMenu Menu { get; }
        public GridHitInfo HitInfo { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class FilterPopupExcelDataEventArgs : Utils.FilterPopupExcelDataEventArgs<GridColumn>
    {
    }

    public class FilterPopupExcelParseFilterCriteriaEventArgs : Utils.FilterPopupExcelParseFilterCriteriaEventArgs<GridColumn>
    {
    }

    public class FilterPopupExcelQueryFilterCriteriaEventArgs : Utils.FilterPopupExcelQueryFilterCriteriaEventArgs<GridColumn>
    {
    }

    /// <summary>Drives the DataGridView of its GridControl: columns, rows, focus and selection.</summary>
    public class GridView : ColumnView
    {
        private GridControl m_gridControl;
        private int m_lastFocused = GridControl.InvalidRowHandle;
        private int m_selectionLock;
        private int m_updateLock;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public List<object> FormatRules { get; } = new List<object>();
        public List<GridColumn> GroupedColumns { get; } = new List<GridColumn>();
        public GridActiveFilter ActiveFilter { get; } = new GridActiveFilter();
        /// <summary>
        /// Always false here, while in DevExpress it is true whenever a filter is applied and
        /// enabled.
        /// </summary>
        public bool ActiveFilterEnabled => false;
        /// <summary>
        /// Always null in this stub; DevExpress returns the in-place editor while a cell is being
        /// edited, so code reading EditValue through it fails here.
        /// </summary>
        public GridActiveEditor ActiveEditor => null;
        public bool FindPanelVisible { get; set; }
        /// <summary>
        /// Always empty here, unlike DevExpress, which returns the text typed into the find panel.
        /// </summary>
        public string FindFilterText => string.Empty;
        public int GroupCount => 0;
        public GridColumn AutoFillColumn { get; set; }
        public GridColumn FocusedColumn => Grid?.CurrentCell == null ? null : Columns.FirstOrDefault(c => c.FieldName == Grid.CurrentCell.OwningColumn.DataPropertyName);

        public GridControl GridControl
        {
            get => m_gridControl;
            set
            {
                if (m_gridControl == value)
                {
                    return;
                }
                m_gridControl = value;
                if (value != null)
                {
                    Grid.SelectionChanged += (s, e) => OnGridSelectionChanged();
                    Grid.CellValueChanged += (s, e) => OnGridCellValueChanged(e);
                    Grid.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
                    Grid.MouseMove += (s, e) => MouseMove?.Invoke(this, e);
                    Grid.RowPrePaint += (s, e) => OnRowPrePaint(e);
                    Bind();
                }
            }
        }

        public object DataSource => m_gridControl?.DataSource;
        public override int DataRowCount => Grid?.Rows.Count ?? 0;
        public int RowCount => DataRowCount;

        public int FocusedRowHandle
        {
            get => Grid?.CurrentRow?.Index ?? GridControl.InvalidRowHandle;
            set
            {
                if (Grid != null && value >= 0 && value < Grid.Rows.Count)
                {
                    DataGridViewCell cell = Grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                    if (cell != null)
                    {
                        Grid.CurrentCell = cell;
                    }
                }
            }
        }

        public int TopRowIndex
        {
            get => Grid?.FirstDisplayedScrollingRowIndex ?? 0;
            set
            {
                if (Grid != null && value >= 0 && value < Grid.Rows.Count)
                {
                    Grid.FirstDisplayedScrollingRowIndex = value;
                }
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        /// <summary>
        /// CustomDrawColumnHeader, CustomRowCellEdit and PopupMenuShowing are declared but never
        /// raised by this stub, while DevExpress raises them when painting headers, choosing cell
        /// editors and opening context menus.
        /// </summary>
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RowStyleEventHandler RowStyle;

        private DataGridView Grid => m_gridControl?.Grid;

        public override object GetRow(int rowHandle)
        {
            return Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count ? Grid.Rows[rowHandle].DataBoundItem : null;
        }

        public object GetFocusedRow()
        {
            return GetRow(FocusedRowHandle);
        }

        /// <summary>
        /// Returns the index unchanged, while DevExpress maps a data source index to the row handle
        /// under the current sort and filter; here row order is whatever the DataGridView shows.
        /// </summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            return dataSourceIndex;
        }

        public int GetVisibleIndex(int rowHandle)
        {
            return rowHandle;
        }

        public int GetRowLevel(int rowHandle)
        {
            return 0;
        }

        public bool IsGroupRow(int rowHandle)
        {
            return false;
        }

        public bool IsValidRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < DataRowCount;
        }

        public int GetParentRowHandle(int rowHandle)
        {
            return GridControl.InvalidRowHandle;
        }

        public int GetDataRowHandleByGroupRowHandle(int groupRowHandle)
        {
            return groupRowHandle;
        }

        public int GetChildRowCount(int rowHandle)
        {
            return 0;
        }

        public int GetChildRowHandle(int rowHandle, int index)
        {
            return GridControl.InvalidRowHandle;
        }

        public object GetGroupRowValue(int rowHandle)
        {
            return null;
        }

        public bool GetRowExpanded(int rowHandle)
        {
            return false;
        }

        public void SetRowExpanded(int rowHandle, bool expanded, bool recursive)
        {
        }

        public bool GetMasterRowExpanded(int rowHandle)
        {
            return false;
        }

        public void SetMasterRowExpanded(int rowHandle, bool expanded)
        {
        }

        public void CollapseAllDetails()
        {
        }

        public void CollapseAllGroups()
        {
        }

        public void ExpandAllGroups()
        {
        }

        public void CollapseGroupRow(int rowHandle)
        {
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null)
            {
                return null;
            }
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                var args = new CustomColumnDataEventArgs(column, row, null, true);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            return TypeDescriptor.GetProperties(row).Find(column.FieldName, true)?.GetValue(row);
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null)
            {
                return;
            }
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, row, value, false));
            }
            else
            {
                TypeDescriptor.GetProperties(row).Find(column.FieldName, true)?.SetValue(row, value);
            }
            Grid?.InvalidateRow(rowHandle);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }

        public int[] GetSelectedRows()
        {
            return Grid?.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray() ?? new int[0];
        }

        public void SelectRow(int rowHandle)
        {
            if (IsValidRowHandle(rowHandle))
            {
                Grid.Rows[rowHandle].Selected = true;
            }
        }

        public void ClearSelection()
        {
            Grid?.ClearSelection();
        }

        public void BeginSelection()
        {
            m_selectionLock++;
        }

        public void EndSelection()
        {
            if (m_selectionLock > 0 && --m_selectionLock == 0)
            {
                OnGridSelectionChanged();
            }
        }

        /// <summary>
        /// The invalidate argument is ignored; the stub only scrolls the row to the top when it is
        /// not already displayed.
        /// </summary>
        public void MakeRowVisible(int rowHandle, bool invalidate = false)
        {
            if (IsValidRowHandle(rowHandle) && !Grid.Rows[rowHandle].Displayed)
            {
                Grid.FirstDisplayedScrollingRowIndex = rowHandle;
            }
        }

        public int LocateByValue(string fieldName, object value)
        {
            for (int i = 0; i < DataRowCount; i++)
            {
                object row = GetRow(i);
                if (row != null && Equals(TypeDescriptor.GetProperties(row).Find(fieldName, true)?.GetValue(row), value))
                {
                    return i;
                }
            }
            return GridControl.InvalidRowHandle;
        }

        /// <summary>
        /// Only RowHandle is filled in; Column stays null, unlike DevExpress, which also reports
        /// the column under the point.
        /// </summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo { HitPoint = point };
            if (Grid != null)
            {
                DataGridView.HitTestInfo hit = Grid.HitTest(point.X, point.Y);
                info.RowHandle = hit.RowIndex >= 0 ? hit.RowIndex : GridControl.InvalidRowHandle;
            }
            return info;
        }

        public void BeginUpdate()
        {
            m_updateLock++;
        }

        public void EndUpdate()
        {
            if (m_updateLock > 0 && --m_updateLock == 0)
            {
                Bind();
            }
        }

        public void BeginDataUpdate()
        {
            BeginUpdate();
        }

        public void EndDataUpdate()
        {
            EndUpdate();
        }

        /// <summary>
        /// Only repaints the DataGridView, whereas DevExpress re-reads the rows from the data
        /// source.
        /// </summary>
        public void RefreshData()
        {
            Grid?.Refresh();
        }

        public bool PostEditor()
        {
            return Grid?.EndEdit() ?? true;
        }

        public void UpdateCurrentRow()
        {
            Grid?.EndEdit();
        }

        /// <summary>
        /// Invalidates the whole grid, not just the one column header as DevExpress does.
        /// </summary>
        public void InvalidateColumnHeader(GridColumn column)
        {
            Grid?.Invalidate();
        }

        public void SaveLayoutToStream(Stream stream)
        {
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
        }

        public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
        }

        public override void EndInit()
        {
            Bind();
        }

        /// <summary>Binds the DataGridView to the data source, with the view's columns if it has some.</summary>
        internal void Bind()
        {
            DataGridView grid = Grid;
            if (grid == null || m_updateLock > 0)
            {
                return;
            }
            bool ownColumns = !OptionsBehavior.AutoPopulateColumns || Columns.Count > 0;
            grid.AutoGenerateColumns = !ownColumns;
            grid.ReadOnly = OptionsBehavior.ReadOnly || !OptionsBehavior.Editable;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            if (ownColumns)
            {
                grid.Columns.Clear();
                foreach (GridColumn column in Columns.Where(c => c.Visible || c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex))
                {
                    DataGridViewColumn gridColumn = column.ColumnEdit is RepositoryItemCheckEdit || column.UnboundType == UnboundColumnType.Boolean
                        ? new DataGridViewCheckBoxColumn()
                        : new DataGridViewTextBoxColumn();
                    gridColumn.Name = column.Name ?? column.FieldName;
                    gridColumn.HeaderText = column.Caption ?? column.FieldName;
                    gridColumn.DataPropertyName = column.UnboundType == UnboundColumnType.Bound ? column.FieldName : null;
                    gridColumn.ReadOnly = column.OptionsColumn.ReadOnly || !column.OptionsColumn.AllowEdit;
                    gridColumn.Frozen = column.Fixed == FixedStyle.Left;
                    gridColumn.Tag = column;
                    grid.Columns.Add(gridColumn);
                }
            }
            grid.DataSource = m_gridControl.DataSource;
        }

        private void OnGridSelectionChanged()
        {
            if (m_selectionLock > 0)
            {
                return;
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
            int focused = FocusedRowHandle;
            if (focused != m_lastFocused)
            {
                int previous = m_lastFocused;
                m_lastFocused = focused;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, focused));
            }
        }

        private void OnGridCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Grid.Columns[e.ColumnIndex].Tag is GridColumn column)
            {
                object value = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (column.UnboundType != UnboundColumnType.Bound)
                {
                    CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, GetRow(e.RowIndex), value, false));
                }
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, column, value));
            }
        }

        private void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            if (RowStyle == null || e.RowIndex < 0)
            {
                return;
            }
            var appearance = new AppearanceObject();
            RowStyle(this, new RowStyleEventArgs(e.RowIndex, appearance));
            DataGridViewCellStyle style = Grid.Rows[e.RowIndex].DefaultCellStyle;
            if (!appearance.BackColor.IsEmpty)
            {
                style.BackColor = appearance.BackColor;
            }
            if (!appearance.ForeColor.IsEmpty)
            {
                style.ForeColor = appearance.ForeColor;
            }
            if (appearance.IsFontSet)
            {
                style.Font = appearance.Font;
            }
        }
    }
}
