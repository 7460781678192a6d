/*
 * Draws a colored frame over a DateTimePicker after each native paint, using a cached transparent
 * bitmap instead of redrawing the lines directly. The bitmap is rebuilt only when _newImage is
 * set, which happens at construction and on resize, focus gain and focus loss, so the frame color
 * follows focus. Between those events, the same bitmap is copied onto the window unscaled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
	public class DateTimePickerCD : DateTimePicker
	{
		private Image _image;
		private Color _borderColor = Color.Gray;
		private Color _focusedBorderColor = Color.Blue;
		/// <summary>
		/// Starts true so the first paint builds the bitmap; paintMyUI clears it after each
		/// rebuild.
		/// </summary>
		private bool _newImage = true;

		public DateTimePickerCD()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			DoubleBuffered = true;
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
				base.WndProc(ref m);
				paintMyUI();
				return;
			}

			base.WndProc(ref m);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Flags a rebuild because the cached bitmap was sized to the old Width and Height.
			_newImage = true;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus changes the frame color chosen in paintMyUI, so the cached bitmap must be
			// redrawn.
			_newImage = true;
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			_newImage = true;
		}

		private void paintMyUI()
		{
			if (_newImage)
			{
				// Dispose of the PREVIOUS image.
				if (_image != null)
				{
					_image.Dispose();
				}

				// generate the NEW image
				_image = new Bitmap(Width, Height);
				Graphics graphics = Graphics.FromImage(_image);
				Rectangle rect = new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
				Pen pen = new Pen((Enabled && Focused) ? FocusedBorderColor : BorderColor, 1);
				graphics.DrawRectangle(pen, rect);
				// Divider two scroll-bar widths in from the right edge, set further in than in
				// ComboBoxCD.
				graphics.DrawLine(pen, new Point(Width - (2 * SystemInformation.VerticalScrollBarWidth), 0), new Point(Width - (2 * SystemInformation.VerticalScrollBarWidth), Height - 1));
				pen.Dispose();
				graphics.Dispose();
				_newImage = false;
			}

			//Write it directly to the control through GDI
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				// Copied at 0,0 without scaling; the bitmap matches the control size because any
				// resize has set _newImage.
				graphics.DrawImageUnscaled(_image, 0, 0);
			}
		}
	}
}
