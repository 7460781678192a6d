/*
 * A text cell and a matching column that also draw an image at the cell's left edge. The column's
 * template makes new cells of this type, and a cell with no image of its own borrows the column's
 * image. Painting shifts the text right by a DPI-dependent margin for non-right alignments, then
 * draws the image clipped to the cell and centred vertically.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Atom.Mvp.Form.Controls.DataGridView
{
    public class DataGridViewTextImageCell : DataGridViewTextBoxCell
    {
        private Image image;

        public DataGridViewTextImageCell()
        {
        }
        
        // Method to return the cell's image
        public Image Image { 
            get
            {
                // Without an owning column of the image type, the cell's own image is returned,
                // possibly null. Otherwise, the column's image fills in when the cell has none.
                if (OwningColumn == null || GetImageColumn() == null)
                {
                    return this.image;
                }

                return this.image ?? ((DataGridViewTextImageColumn) OwningColumn).Image;
            }

            set {
                if (this.image != value)
                    this.image = value;
            }
        }

        private DataGridViewTextImageColumn GetImageColumn()
        {
            return OwningColumn as DataGridViewTextImageColumn;
        }

        // Method to return a clone of the derived cell
        public override object Clone()
        {
            // The clone shares the same Image instance; the image itself is not copied.
            DataGridViewTextImageCell currentImageCell = (base.Clone() as DataGridViewTextImageCell);
            currentImageCell.image = this.image;
            return currentImageCell;
        }

        // Handles the cell repainting to show image
        protected override void Paint(
              Graphics graphics,
              Rectangle clipBounds,
              Rectangle cellBounds,
              int rowIndex,
              DataGridViewElementStates cellState,
              object value,
              object formattedValue,
              string errorText,
              DataGridViewCellStyle cellStyle,
              DataGridViewAdvancedBorderStyle advancedBorderStyle,
              DataGridViewPaintParts paintParts)
        {
            // Non-right alignments move the text right by 14 pixels per unit of scale above 1; for
            // example, 7 pixels at 144 DPI (factor 1.5) and none at 96 DPI. Right-aligned text
            // keeps its position.
            var marginCorrection = cellStyle.Alignment == DataGridViewContentAlignment.TopRight 
                                   || cellStyle.Alignment == DataGridViewContentAlignment.BottomRight
                                   || cellStyle.Alignment == DataGridViewContentAlignment.MiddleRight
                ? 0
                : (int)(14 * (DataGridView.GetDpiCorrection() - 1));
            cellBounds.X += marginCorrection;
            // Paint the base content
            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                       cellState, value, formattedValue,
                       errorText, cellStyle, advancedBorderStyle, paintParts);
            if (Image != null)
            {
                // Undoes the shift so the image sits at the cell's original left edge.
                cellBounds.X -= marginCorrection;
                // Draw the image clipped to the cell.
                int heightDiff = cellBounds.Height - Image.Height;
                // The container confines the clip to this cell and restores the caller's graphics
                // state afterwards. A 30-pixel cell with a 16-pixel image draws it 7 pixels down,
                // and an image as tall as the cell or taller is drawn at the top.
                var container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                if (heightDiff > 0)
                    graphics.DrawImageUnscaled(Image, new Point(cellBounds.Location.X, cellBounds.Location.Y + heightDiff / 2));
                else
                    graphics.DrawImageUnscaled(Image, cellBounds.Location);
                graphics.EndContainer(container);
            }
        }
    }

    public class DataGridViewTextImageColumn : DataGridViewTextBoxColumn
    {
        private Image image;
        public DataGridViewTextImageColumn()
        {
            CellTemplate = new DataGridViewTextImageCell();
        }

        public Image Image { 
            get { return this.image; }

            set {
                if (this.image != value)
                    this.image = value;
            }
        }

        public override object Clone()
        {
            DataGridViewTextImageColumn currentCol = (base.Clone() as DataGridViewTextImageColumn);
            currentCol.image = this.image;
            return currentCol;
        }

    }
}
