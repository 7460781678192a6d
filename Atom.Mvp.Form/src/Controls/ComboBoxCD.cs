/*
 * Adds a colored one-pixel frame to a standard ComboBox by painting over it after the base control
 * has handled each paint message. The frame and a divider line beside the drop-down button use
 * FocusedBorderColor while the control is enabled and focused, and BorderColor otherwise.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
	[ToolboxBitmap(typeof(ComboBox))]
	public class ComboBoxCD : ComboBox
	{
		private Color _borderColor = Color.Gray;
		private Color _focusedBorderColor = Color.Blue;

		public ComboBoxCD()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.DoubleBuffered = true;
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		public Color FocusedBorderColor
		{
			get { return _focusedBorderColor; }
			set { _focusedBorderColor = value; }
		}

		protected override void WndProc(ref Message m)
		{
			// If message is a paint-message, do this after it has be dealt with.
			if (m.Msg == 0xF)
			{
				// The base paint runs first so the custom frame is drawn on top of the native
				// combo box rather than being painted over by it.
				base.WndProc(ref m);
				PaintMyUI();
				return;
			}

			base.WndProc(ref m);
		}

		private void PaintMyUI()
		{
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				// Width and height are reduced by one because DrawRectangle covers width plus one
				// pixels; a 120x21 control gives a 119x20 rectangle reaching the last pixel column
				// and row.
				Rectangle rect = new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
				Pen pen = new Pen((Enabled && Focused) ? FocusedBorderColor : BorderColor, 1);
				graphics.DrawRectangle(pen, rect);
				// Vertical divider one scroll-bar width in from the right edge, running the full
				// control height.
				graphics.DrawLine(pen, new Point(Width - SystemInformation.VerticalScrollBarWidth, 0), new Point(Width - SystemInformation.VerticalScrollBarWidth, Height - 1));
				pen.Dispose();
			}
		}
	}
}
