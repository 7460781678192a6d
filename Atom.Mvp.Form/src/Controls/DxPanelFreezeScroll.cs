/*
 * Scrollable DevExpress container that, while FreezeScrollToControl is set, keeps its scroll
 * position when a control becomes active instead of scrolling to it. It remembers the location of
 * the control most recently passed to ScrollToControl, and Tab or Shift+Tab scrolls to that
 * location explicitly.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Atom.Mvp.Form.Controls
{
    public class DxPanelFreezeScroll : XtraScrollableControl
    {
        private Point? lastPoint = null;

        public bool FreezeScrollToControl
        {
            get { return !AlwaysScrollActiveControlIntoView; }
            set { AlwaysScrollActiveControlIntoView = !value; }
        }

        protected override Point ScrollToControl(Control activeControl)
        {
            if (FreezeScrollToControl)
            {
                lastPoint = activeControl.Location;
                Point p = this.DisplayRectangle.Location;
                // Returning the display origin, shifted by the left and bottom padding, keeps the
                // view where it is instead of scrolling to the control.
                p.Offset(new Point(-1 * Padding.Left, -1 * Padding.Bottom));
                return p;
            }
            else
                return base.ScrollToControl(activeControl);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (FreezeScrollToControl)
            {
                // Keys.Shift is 0x10000 and Keys.Tab is 9, so 65545 is Tab combined with Shift.
                if (keyData == Keys.Tab || (int)keyData == 65545) //TAB + SHIFT
                {
                    if (lastPoint != null)
                        AutoScrollPosition = lastPoint.Value;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

    }
}
