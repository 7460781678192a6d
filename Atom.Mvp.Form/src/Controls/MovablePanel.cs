/*
 * Keeps a panel draggable and inside its parent. A left-button press is rewritten before default
 * handling. Every location change runs one clamping routine, and so does every resize of a parent
 * once one is attached. That routine pulls the panel back within the parent's width and height.
 * When the panel is larger than the parent and has left it entirely, the routine places it so part
 * of it stays in view.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Atom.Mvp.Form.Properties;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// Панель, перемещаемая 
    /// </summary>
    public class MovablePanel : Panel
    {
        readonly IntPtr WmNclButtonDown = (IntPtr)2;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public MovablePanel()
        {
            LocationChanged += __OnLocationChanged;
            ParentChanged += __OnParentChanged;
        }

        /// <summary> 
        /// Обработка внутренних сообщений
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A left press is rewritten as a non-client press carrying the hit-test value in
            // WmNclButtonDown, so base.WndProc handles it as a press outside the client area
            // rather than as a plain click.
            if (m.Msg == WndCommands.WM_LBUTTONDOWN)
            {
                m.Msg = WndCommands.WM_NCLBUTTONDOWN;
                m.WParam = WmNclButtonDown;
            }

            base.WndProc(ref m);
        }

        void __OnParentChanged(object sender, EventArgs e)
        {
            if (Parent != null)
            {
                // Subscribing here means that resizing the parent re-runs the clamp through
                // __OnParentResize.
                Parent.Resize += __OnParentResize;

            }
        }

        void __OnParentResize(object sender, EventArgs e)
        {
            __OnLocationChanged(sender, e);

        }

        void __OnLocationChanged(object sender, EventArgs e)
        {
            int locationX = base.Location.X;
            int locationY = base.Location.Y;

            bool changed = false;

            if (Parent != null)
            {
                if (Parent.Width < base.Location.X + base.Width)
                {
                    // A panel narrower than the parent is snapped flush with the right edge; with
                    // parent width 400, width 100 and X 350, X becomes 300.
                    if (base.Width < Parent.Width)
                    {
                        locationX = Parent.Width - base.Width;
                        changed = true;
                    }
                    else if (Parent.Width < base.Location.X)
                    {
                        // A wider panel lying past the right edge is moved to start a quarter of
                        // the parent width in from the right; a parent width of 400 gives X 300.
                        locationX = Parent.Width - (Parent.Width / 4);
                        changed = true;
                    }
                }
                else if (base.Location.X < 0)
                {
                    if (base.Width < base.Parent.Width)
                    {
                        locationX = 0;
                        changed = true;
                    }
                    else if (base.Location.X + base.Width < 0)
                    {
                        // A parent width of 400 gives X -300, so a 500-wide panel ends at 200 and
                        // stays partly visible.
                        locationX = (base.Parent.Width / 4) - base.Parent.Width;
                        changed = true;
                    }
                }

                if (Parent.Height < base.Location.Y + base.Height)
                {
                    if (Height < Parent.Height)
                    {
                        locationY = Parent.Height - base.Height;
                        changed = true;
                    }
                    else if (Parent.Height < base.Location.Y)
                    {
                        locationY = Parent.Height - (Parent.Height / 4);
                        changed = true;
                    }
                }
                else if (base.Location.Y < 0)
                {
                    if (base.Height < Parent.Height)
                    {
                        locationY = 0;
                        changed = true;
                    }
                    else if (base.Location.Y + base.Height < 0)
                    {
                        // This uses the panel's own height; with parent height 300 and height 400,
                        // Y becomes -325, leaving 75 pixels in view.
                        locationY = (Parent.Height / 4) - base.Height;
                        changed = true;
                    }
                }

                if (changed)
                {
                    // Setting Location raises LocationChanged again, but the corrected position
                    // passes none of the tests above, so the second pass changes nothing.
                    this.Location = new Point(locationX, locationY);
                }
            }
        }
    }
}
