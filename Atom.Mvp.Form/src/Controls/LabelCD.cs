using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
	/// <summary>
	/// Label whose single-line border is drawn in BorderColor instead of the system border.
	/// </summary>
	public class LabelCD : Label
	{
		private Color _borderColor = Color.Gray;
		private BorderStyle _BorderStyle = BorderStyle.FixedSingle;

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		[DefaultValue(BorderStyle.FixedSingle)]
		public override BorderStyle BorderStyle
		{
			get { return _BorderStyle; }
			set
			{
				// Only Fixed3D reaches the base control; FixedSingle and None leave the base
				// border off.
				if (value != BorderStyle.None && value == BorderStyle.Fixed3D)
				{
					base.BorderStyle = value;
				}
				else
				{
					// We use our custom border, so we need to set this to none.
					base.BorderStyle = BorderStyle.None;
				}
				// The requested style is kept separately so OnPaint knows whether to draw the
				// custom border.
				_BorderStyle = value;
				// Label's CreateParams reads BorderStyle, so the window is rebuilt with the new style.
				RecreateHandle();
				Invalidate();
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Label adds WS_BORDER for FixedSingle; that border is drawn in OnPaint instead.
				cp.Style &= ~0x00800000;
				return cp;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The border is drawn after the base paint so it sits on top of the text and
			// background.
			if (_BorderStyle == BorderStyle.FixedSingle)
			{
				Pen pen = new Pen(BorderColor, 1);
				Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
				e.Graphics.DrawRectangle(pen, rect);
				pen.Dispose();
			}
		}
	}
}
