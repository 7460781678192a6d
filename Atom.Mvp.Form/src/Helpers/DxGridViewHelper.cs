using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Atom.Mvp.Form.Controls;
// ReSharper disable StringLiteralTypo

namespace Atom.Mvp.Form.Helpers
{
    public static class DxGridViewHelper
    {
        /// <summary>
        /// Dictionary key used by GetRowsByGroupOfFirstLevel when the view is not grouped.
        /// </summary>
        public const string NoGroup = "#NoGroup#";
        
        /// <summary>
        /// Retrieves all rows of data as a sequence of objects, using the filter defined in the specified <see
        /// cref="GridView"/>, if any.
        /// </summary>
        /// <remarks>If the grid has an active, enabled filter, this method returns only the rows that
        /// match the filter criteria as defined in the grid view. Otherwise, it returns all rows from the underlying
        /// data source, regardless of any filtering settings in the grid's user interface.</remarks>
        /// <typeparam name="T">The type to which each row is cast. Must be a reference type.</typeparam>
        /// <param name="grid">The <see cref="GridView"/> instance from which to retrieve the data rows. Cannot be <see langword="null"/>.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> containing all data rows in the grid, or only those rows that satisfy the
        /// current filter if a filter is active.</returns>
        public static IEnumerable<T> GetRows<T>(this GridView grid) where T : class
        {
            var listRows = new List<T>();

            // Without an enabled, non-empty filter, the data source itself is returned when it is
            // an IEnumerable of T, so rows keep source order and are not copied.
            if (grid.ActiveFilter == null ||
                !grid.ActiveFilterEnabled ||
                grid.ActiveFilter.Expression == string.Empty)
            {
                if (grid.DataSource is IEnumerable<T> allData)
                {
                    return allData;
                }
            }
            
            // Otherwise rows are read in view order; a row not of type T is added as null.
            for (int i = 0; i < grid.DataRowCount; i++)
            {
                listRows.Add(grid.GetRow(i) as T);
            }

            return listRows;
        }
        
        /// <summary>
        /// Retrieves all rows from the specified <see cref="ColumnView"/> as a sequence of typed objects, applying any
        /// active filters that are currently set on the view.
        /// </summary>
        /// <remarks>If the view has a filter enabled and a valid expression is set, only the rows
        /// matching the filter criteria are returned. If no filter is active or the filter expression is empty, all
        /// rows are returned.</remarks>
        /// <typeparam name="T">The reference type to which each row will be cast. Must be a class type.</typeparam>
        /// <param name="view">The <see cref="ColumnView"/> instance from which to retrieve data rows. If null, an empty sequence is returned.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> containing all data rows in the view, filtered according to the current
        /// filter settings if a filter is active.</returns>
        public static IEnumerable<T> GetFilteredRows<T>(this ColumnView view) where T : class
        {
            var listRows = new List<T>();

            // A null view gives an empty list, while GetRows needs a non-null grid.
            if (view == null)
            {
                return listRows;
            }

            for (int i = 0; i < view.DataRowCount; i++)
            {
                listRows.Add(view.GetRow(i) as T);
            }

            return listRows;
        }

        /// <summary>
        /// Returns rows per top-level group keyed by the group value; groups whose value is not a
        /// string are skipped, and two groups with the same text share one entry, the later one
        /// winning.
        /// </summary>
        public static Dictionary<string, IEnumerable<T>> GetRowsByGroupOfFirstLevel<T>(
            this GridView gridView) where T : class
        {
            var rowsByGroupColumn = new Dictionary<string, IEnumerable<T>>();

            if (gridView.GroupCount == 0)
            {
                var allRows = gridView.GetRows<T>();
                rowsByGroupColumn.Add(NoGroup, allRows);
            }
            else
            {
                // Group row handles are negative and numbered down from -1, so the loop ends at
                // the first handle that is not valid.
                for (int handle = -1; gridView.IsValidRowHandle(handle); handle--)
                {
                    if (gridView.GetRowLevel(handle) != 0)
                    {
                        continue;
                    }

                    if (gridView.GetGroupRowValue(handle) is not string groupColumn)
                    {
                        continue;
                    }

                    var rows = gridView.GetChildRowsRec<T>(handle);
                    if (rows != null)
                    {
                        rowsByGroupColumn[groupColumn] = rows;
                    }
                }
            }
            
            return rowsByGroupColumn;
        }

        /// <summary>
        /// Returns null when the handle is not a group row, but an empty list for a group without
        /// data rows.
        /// </summary>
        public static IEnumerable<T> GetChildRowsRec<T>(this GridView view, int groupRowHandle) where T : class
        {
            var listRows = new List<T>();

            if (!view.IsGroupRow(groupRowHandle))
            {
                return null;
            }

            var childCount = view.GetChildRowCount(groupRowHandle);

            for (var i = 0; i < childCount; i++)
            {
                var childRowHandle = view.GetChildRowHandle(groupRowHandle, i);

                if (view.IsGroupRow(childRowHandle))
                {
                    var innerRows = view.GetChildRowsRec<T>(childRowHandle);

                    if (innerRows != null && innerRows.Count() > 0)
                    {
                        listRows.AddRange(innerRows);
                    }
                }
                else
                {
                    var row = view.GetRow(childRowHandle) as T;

                    // Data rows that are already in the list, by equality, are added only once
                    // within one group.
                    if (!listRows.Contains(row))
                    {
                        listRows.Add(row);
                    }
                }
            }

            return listRows;
        }
        
        /// <summary>
        /// Draws an SVG image in the specified grid cell based on error or warning status.
        /// </summary>
        /// <remarks>If both <paramref name="isError"/> and <paramref name="isWarning"/> are <see
        /// langword="true"/>, the error image takes precedence. This method should be called from the grid's
        /// CustomDrawCell event handler.</remarks>
        /// <param name="view">The grid view containing the cell to draw. Used to determine the appropriate image size if available.</param>
        /// <param name="e">The event data for the custom cell drawing event, providing access to the cell's bounds and drawing cache.</param>
        /// <param name="isWarning">A value indicating whether the cell represents a warning condition. If <see langword="true"/>, a warning
        /// icon is drawn.</param>
        /// <param name="isError">A value indicating whether the cell represents an error condition. If <see langword="true"/>, an error
        /// icon is drawn. If both isError and isWarning are <see langword="true"/>, the error icon is displayed.</param>
        public static void DrawSvgImageInCell(this GridView view, RowCellCustomDrawEventArgs e, bool isWarning,
            bool isError)
        {
            // The default cell content is drawn first so the icon is painted over it.
            e.DefaultDraw();
            
            // The 16-pixel icon is scaled for the display DPI when the grid control is reachable,
            // otherwise 16 is used as it is.
            var size = view?.GridControl?.GetDpiCorrected(16) ?? 16;

            // The icon is set 2 pixels in from the left and 3 pixels down from the top of the
            // cell.
            var bounds = new Rectangle(
                e.Bounds.Location.X + 2, e.Bounds.Location.Y + 3, size, size);

            if (isError)
            {
                e.Cache.DrawSvgImage(Resources.IconInvalidRectangle(), bounds);
                return;
            }

            if (isWarning)
            {
                e.Cache.DrawSvgImage(Resources.IconWarningRectangle(), bounds);
            }
        }
    }
}
