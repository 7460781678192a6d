/*
 * Shows a list of IGridListItem objects in a DevExpress grid bound to a BindingList, and lets
 * callers read and set the focused or selected items. Items are matched to grid rows by their Id,
 * and the data source index is converted to a row handle. SetList replaces the contents and keeps
 * focus on the previously focused item. A left press on a data row, then a move outside the system
 * drag rectangle, starts a drag that carries the row object out. Drops onto this grid are always
 * refused. Focus and selection changes raise ItemSelected, and a double-click on an item raises
 * ItemDoubleClicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.Persistence;
using Atom.Mvp.Form.Helpers;
using DevExpress.Data.Extensions;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Atom.Mvp.Form.Controls
{
    public partial class GridListControl<T> : XtraUserControl where T : class, IGridListItem
    {
        /// <summary>
        /// Hit info from the last left-button press, or null. MouseMove measures the pointer
        /// against its HitPoint to decide when a drag starts, then clears it.
        /// </summary>
        private GridHitInfo _dragStartingObject;

        /// <summary>
        /// Bound as the grid's DataSource in the constructor, so adding or clearing items here
        /// changes the rows shown.
        /// </summary>
        private readonly BindingList<T> _itemsSource = new BindingList<T>();

        public GridListControl()
        {
            InitializeComponent();

            gridControl1.DataSource = _itemsSource;
        }

        public event EventHandler ItemSelected;

        public event EventHandler ItemDoubleClicked;

        private bool _readOnly;

        /// <summary>
        /// The only thing this flag checks is the drag start in MouseDown. The view is already
        /// non-editable from its designer options.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
            }
        }

        public bool ShowFindPanel
        {
            get
            {
                return gridView1.FindPanelVisible;
            }
            set
            {
                gridView1.FindPanelVisible = value;
            }
        }

        public bool MultiSelect
        {
            get
            {
                return gridView1.OptionsSelection.MultiSelect;
            }
            set
            {
                gridView1.OptionsSelection.MultiSelect = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public T SelectedItem
        {
            get
            {
                // With MultiSelect on, the getter returns the first row from GetSelectedRows. If
                // nothing is selected, the loop body never runs and the focused row is used
                // instead. A negative focused handle yields null.
                T res = null;
                if (MultiSelect)
                {
                    int[] selectedRows = gridView1.GetSelectedRows();
                    foreach (int rowHandle in selectedRows)
                    {
                        return gridView1.GetRow(rowHandle) as T;
                    }
                }
                int focusedRowHandle = gridView1.FocusedRowHandle;
                if (focusedRowHandle >= 0)
                {
                    object row = gridView1.GetRow(focusedRowHandle);
                    res = row as T;
                }
                return res;
            }
            set
            {
                if (MultiSelect)
                {
                    if (value == null)
                    {
                        gridView1.ClearSelection();
                    }
                    else
                    {
                        // Delegates to SelectedItems with a one-item list, which also moves focus
                        // to that item and scrolls to it.
                        SelectedItems = new List<T> { value };
                    }
                }
                else
                {
                    int rowHandle = -1;
                    if (value != null)
                    {
                        // FindIndex gives the item's position in _itemsSource by Id. GetRowHandle
                        // maps that data source index to the view's row handle, which can differ
                        // from it once the view is sorted or filtered.
                        int itemIndex = _itemsSource.FindIndex(a => a.Id == value.Id);
                        rowHandle = gridView1.GetRowHandle(itemIndex);
                    }
                    // A negative handle focuses int.MinValue, so no row stays focused. The view
                    // scrolls only when a row was found.
                    gridView1.FocusedRowHandle = rowHandle >= 0 ? rowHandle : int.MinValue;
                    if (rowHandle >= 0)
                    {
                        gridView1.MakeRowVisible(gridView1.FocusedRowHandle);
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<T> SelectedItems
        {
            get
            {
                List<T> res = new List<T>();
                foreach (var rowHandle in gridView1.GetSelectedRows())
                {
                    res.Add(gridView1.GetRow(rowHandle) as T);
                }
                return res;
            }
            set
            {
                // The selection is cleared first, so the assigned list replaces the selection
                // rather than adding to it.
                gridView1.ClearSelection();
                if (!value.IsNullOrEmpty())
                {
                    bool needsToSetFocusedRowHandle = true;
                    foreach (var item in value)
                    {
                        int itemIndex = _itemsSource.FindIndex(a => a.Id == item.Id);
                        int rowHandle = gridView1.GetRowHandle(itemIndex);
                        // Items without a row handle of 0 or more are skipped. Only the first one
                        // found gets focus and is scrolled into view. If none is found, focus
                        // stays where it was.
                        if (rowHandle >= 0)
                        {
                            gridView1.SelectRow(rowHandle);
                            if (needsToSetFocusedRowHandle)
                            {
                                gridView1.FocusedRowHandle = rowHandle;
                                gridView1.MakeRowVisible(gridView1.FocusedRowHandle);
                                needsToSetFocusedRowHandle = false;
                            }
                        }
                    }
                }
            }
        }

        public GridControl GridControl { get => gridControl1; }

        public string FindText => gridView1.FindFilterText;

        public void SetList(List<T> items)
        {
            // The focused item is read before Clear, because after the rows are emptied the old
            // handle no longer points to it.
            var fRow = gridView1.FocusedRowHandle;
            T prevSelected = fRow < 0 ? default(T) : gridView1.GetRow(fRow) as T;
            gridView1.ClearSelection();
            _itemsSource.Clear();
            foreach (var item in items)
            {
                _itemsSource.Add(item);
            }
            if (prevSelected != null)
            {
                // The previous item is found again by its Id value, so an item with the same Id
                // keeps focus even if its row moved. The multi-row selection cleared above is not
                // restored.
                fRow = gridView1.LocateByValue("Id", prevSelected.Id);
                gridView1.FocusedRowHandle = fRow;
            }
        }

        public void RestoreFilter(ObjectListViewFilterPersistenceData filter)
        {
            bool isValid;
            DxGridViewPersistenceHelper.RestoreFilter(gridView1, filter, out isValid);
        }

        public ObjectListViewFilterPersistenceData SaveFilter()
        {
            ObjectListViewFilterPersistenceData filter = new ObjectListViewFilterPersistenceData();
            DxGridViewPersistenceHelper.SaveGridControlConfig(gridView1, filter);
            return filter;
        }

        public void ClearSelection()
        {
            gridView1.ClearSelection();
            // Setting the focused handle to int.MinValue makes SelectedItem return null, because
            // its getter only reads rows for handles of 0 or more.
            gridView1.FocusedRowHandle = int.MinValue;
        }

        private void GridControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }
            // The value is reset on every press, so only a left press on the grid leaves hit info
            // for MouseMove.
            _dragStartingObject = null;
            if (e.Button == MouseButtons.Left)
            {
                _dragStartingObject = view.CalcHitInfo(new Point(e.X, e.Y));
            }
        }

        private void GridControl1_MouseMove(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
            {
                return;
            }
            // Only data rows with a non-negative handle start a drag. The threshold is the system
            // DragSize centred on the press point. For example, with a size of 4 by 4 and a press
            // at (10, 20), the rectangle covers x 8 to 11 and y 18 to 21, and the drag starts once
            // the pointer leaves it.
            if ((_dragStartingObject != null) && (_dragStartingObject.RowHandle >= 0))
            {
                Size dragRegionSize = SystemInformation.DragSize;
                Rectangle dragRegion = new Rectangle(new Point(_dragStartingObject.HitPoint.X - dragRegionSize.Width / 2, _dragStartingObject.HitPoint.Y - dragRegionSize.Height / 2), dragRegionSize);
                if (!dragRegion.Contains(new Point(e.X, e.Y)))
                {
                    var draggedItem = view.GetRow(_dragStartingObject.RowHandle);
                    // The row object itself is the drag data. The hit info is cleared after
                    // DoDragDrop returns so the same press cannot start a second drag. Handled
                    // stops the grid from processing this move further.
                    view.GridControl.DoDragDrop(draggedItem, DragDropEffects.Move);
                    _dragStartingObject = null;
                    DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                }
            }
        }

        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Focus and selection changes both raise ItemSelected, so one click can raise it
            // twice. Handlers should read SelectedItem or SelectedItems rather than count events.
            ItemSelected?.Invoke(this, EventArgs.Empty);
        }

        private void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            ItemSelected?.Invoke(this, EventArgs.Empty);
        }

        private void GridControl1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click where no item is focused or selected raises nothing.
            if (SelectedItem != null)
            {
                ItemDoubleClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        private void GridControl1_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over this grid is refused, including one that started here. Rows can be
            // dragged out to other controls but never dropped back in.
            e.Effect = DragDropEffects.None;
        }
    }
}
