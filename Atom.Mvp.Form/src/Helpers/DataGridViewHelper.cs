using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Atom.Mvp.Form.Helpers
{
    public static class DataGridViewHelper
    {
        /// <summary>
        /// Scrolls the specified DataGridView to make the current cell visible within its parent XtraScrollableControl.
        /// </summary>
        /// <remarks>This method is useful for ensuring that the active cell in a DataGridView is visible
        /// when the grid is contained within a scrollable parent, such as XtraScrollableControl. It is typically called
        /// after navigating programmatically between cells to improve user experience. The method does not modify the
        /// current cell or selection; it only changes the scroll position of the parent control if necessary.</remarks>
        /// <param name="grid">The DataGridView to be scrolled. The DataGridView must be contained within an XtraScrollableControl as its
        /// parent. If grid has no current cell or does not have a valid parent control, the method has no effect.</param>
        public static void ScrollCurrentCellIntoView(this DataGridView grid)
        {
            // With no current cell there is nothing to bring into view.
            if (grid.CurrentCell == null)
            {
                return;
            }

            // Only an XtraScrollableControl parent is scrolled; any other parent leaves the method
            // without effect.
            if (grid.Parent is XtraScrollableControl parent == false)
            {
                return;
            }

            var cellRect = grid.GetCellDisplayRectangle(
                grid.CurrentCell.ColumnIndex,
                grid.CurrentCell.RowIndex,
                false);

            // AutoScrollPosition is negative when scrolled, so subtracting it shifts the visible
            // rectangle into scrolled content coordinates.
            var visibleRect = parent.ClientRectangle;

            visibleRect.X -= parent.AutoScrollPosition.X;
            visibleRect.Y -= parent.AutoScrollPosition.Y;

            var scrollDelta = Point.Empty;

            // Scrolls so that about one extra cell width shows past the right edge, giving the
            // cell a margin instead of sitting flush.
            if (cellRect.Right + cellRect.Width >= visibleRect.Right)
            {
                // Right secured
                scrollDelta.X = cellRect.Width * 2 + (cellRect.Right - visibleRect.Right);
            }
            else if (cellRect.Left - grid.RowHeadersWidth < visibleRect.Left)
            {
                // Left secured
                scrollDelta.X = -cellRect.Width - grid.RowHeadersWidth - (visibleRect.Left - cellRect.Left);
            }

            // The same margin rule applies vertically, using cell height and the column header
            // height.
            if (cellRect.Bottom + cellRect.Height >= visibleRect.Bottom)
            {
                // Bottom secured
                scrollDelta.Y = cellRect.Height * 2 + (cellRect.Bottom - visibleRect.Bottom);
            }
            else if (cellRect.Top - grid.ColumnHeadersHeight < visibleRect.Top)
            {
                // Top secured
                scrollDelta.Y = -cellRect.Height - grid.ColumnHeadersHeight - (visibleRect.Top - cellRect.Top);
            }

            if (!scrollDelta.IsEmpty)
            {
                // AutoScrollPosition is read as negative but set as positive, so the current value
                // is negated before the delta is added.
                parent.AutoScrollPosition = new Point(
                    -parent.AutoScrollPosition.X + scrollDelta.X,
                    -parent.AutoScrollPosition.Y + scrollDelta.Y);
            }
        }
    }
}
