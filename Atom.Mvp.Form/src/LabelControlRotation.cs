/*
 * Draws the label's text rotated a quarter turn, so it reads from bottom to top and is centered in
 * the control. Painting falls back to the standard label drawing if the rotated drawing throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace Atom.Mvp.Form
{
   #region LabelControlRotation
   internal sealed class LabelControlRotation : LabelControl
   {
      public LabelControlRotation()
      {
      }

      /// <summary>
      /// Returns the current size, so auto-sizing never changes the control's bounds.
      /// </summary>
      public override System.Drawing.Size GetPreferredSize(Size proposedSize)
      {
         return Size;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         try
         {
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using SolidBrush brush = new(ForeColor);
            using StringFormat stringFormat = new();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            // Shifting the origin to the bottom-left corner and rotating by -90 degrees makes x
            // run up the control and y run across it.
            e.Graphics.TranslateTransform(0f, Height);
            e.Graphics.RotateTransform(-90f);
            // Width and height swap in rotated space: a control 20 wide and 100 tall gives a 100
            // by 20 rectangle, so the text can run along the 100-pixel edge.
            Rectangle rect = new(0, 0, Height, Width);
            e.Graphics.DrawString(Text, Font, brush, rect, stringFormat);
            e.Graphics.ResetTransform();
         }
         catch
         {
            // Any drawing failure falls back to the unrotated base painting.
            base.OnPaint(e);
         }
      }
   }
   #endregion
}
