/*
 * Draws one lap as a clickable tile with three equal horizontal bands: the lap number, a short
 * tag, and the lap time. The lap data lives in a LapItem held by reference. Each property setter
 * writes straight into that item, marks the background for redrawing and invalidates the control,
 * so a change shows on the next repaint. Setters do nothing while no item is set. A left click on
 * an enabled tile toggles Pushed and then raises AfterClick. A right click opens a context menu
 * that can raise EditTag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Atom.Mvp.Form.Controls;
using Atom.Core.Drawing;

namespace LapMonitor.Views.Controls
{
	internal sealed class LapItemControl : AtomCustomControl
	{
		private const int Cornersize = 0;
		private const int Bordersize = 0;
		private ContextMenuStrip _contextMenuLap;
		private ToolStripMenuItem _menuEditTag;
		/// <summary>
		/// Property setters write into this object, so any other holder of the same LapItem sees
		/// the changes.
		/// </summary>
		private LapItem _value;
		private Color _onColor;
		private Color _offColor;
		private ToolTip _toolTip;
		/// <summary>
		/// The flag stays false until the tooltip text has been built for the current item, and
		/// SetValue clears it again.
		/// </summary>
		private bool _isToolTipValid;
		private bool _allowEditTag = false;

		public event EventHandler AfterClick;
		public event EventHandler<LapClickedEventArgs> EditTag;

		/// <summary>
		/// Both colors start as the current BackColor, so pushed and unpushed tiles look alike
		/// until OnColor or OffColor is assigned.
		/// </summary>
		public LapItemControl()
		{
			MouseClick += new MouseEventHandler(LapItemControl_MouseClick);
			MouseEnter += new EventHandler(LapItemControl_MouseEnter);
			OnColor = BackColor;
			OffColor = BackColor;
		}

		public LapItemControl(ref LapItem value) : this()
		{
			SetValue(ref value);
		}

		public int LapNumber
		{
			// With no item set, the getters return neutral values (0, an empty string, a zero
			// TimeSpan, false), and the drawing code shows those.
			get { return _value != null ? _value.LapNumber : 0; }
			set
			{
				// Setters have no effect while no item is set, and they skip the repaint when the
				// value is unchanged.
				if (_value != null && _value.LapNumber != value)
				{
					_value.LapNumber = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public int LapInRunNumber
		{
			get { return _value != null ? _value.LapInRunNumber : 0; }
			set
			{
				if (_value != null && _value.LapInRunNumber != value)
				{
					_value.LapInRunNumber = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public string LapComment
		{
			get { return _value != null ? _value.LapComment : string.Empty; }
			set
			{
				if (_value != null && _value.LapComment != value)
				{
					_value.LapComment = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public TimeSpan LapTime
		{
			get { return _value != null ? _value.LapTime : new TimeSpan(0L); }
			set
			{
				// The comparison uses whole durations in milliseconds, so TimeSpans that differ by
				// less than one tick-rounded millisecond count as equal.
				if (_value != null && value.TotalMilliseconds != _value.LapTime.TotalMilliseconds)
				{
					_value.LapTime = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public bool Pushed
		{
			get { return _value != null && _value.Pushed; }
			set
			{
				if (_value != null && value != _value.Pushed)
				{
					_value.Pushed = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public Color OnColor
		{
			get
			{
				return _onColor;
			}
			set
			{
				if (_onColor != value)
				{
					_onColor = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public Color OffColor
		{
			get
			{
				return _offColor;
			}
			set
			{
				if (_offColor != value)
				{
					_offColor = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// This hides Control.Enabled, so a caller holding the tile as a plain Control reaches the
		/// WinForms property instead. This one reads the item and only changes click handling and
		/// the drawing style.
		/// </summary>
		public new bool Enabled
		{
			get { return _value != null && _value.Enabled; }
			set
			{
				if (_value != null && value != _value.Enabled)
				{
					_value.Enabled = value;
					_isRedrawBackground = true;
					Invalidate();
				}
			}
		}

		public bool AllowEditTag
        {
			set => _allowEditTag = value;
			get => _allowEditTag;
		}

		/// <summary>
		/// The method does not call Invalidate. The new item paints on the next repaint, and the
		/// tooltip is rebuilt on the next mouse enter.
		/// </summary>
		public void SetValue(ref LapItem value)
		{
			_value = value;
			_isRedrawBackground = true;
			_isToolTipValid = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (_menuEditTag != null)
			{
				_menuEditTag.Click -= new System.EventHandler(this.menuEditTag_Click);
			}
			MouseClick -= new MouseEventHandler(LapItemControl_MouseClick);
			MouseEnter -= new EventHandler(LapItemControl_MouseEnter);

			if (_toolTip != null)
			{
				_toolTip.RemoveAll();
				_toolTip.Dispose();
				_toolTip = null;
			}
			base.Dispose(disposing);
		}

		protected override void DrawBackground(Graphics gfx)
		{
			Rectangle rec = new Rectangle(0, 0, Size.Width, Size.Height);
			// A pushed tile uses OnColor with the pushed flag; any other tile uses OffColor.
			if (Pushed)
            {
				Draw3DRectangle(gfx, rec, OnColor, Cornersize, Bordersize, true);
			}
            else
            {
				Draw3DRectangle(gfx, rec, OffColor, Cornersize, Bordersize, false);
			}
		}

		protected override void DrawForeground(Graphics gfx)
		{
			Brush brush = new SolidBrush(ForeColor);

			StringFormat drawFormat = new StringFormat(StringFormatFlags.LineLimit);
			drawFormat.Alignment = StringAlignment.Center;
			drawFormat.LineAlignment = StringAlignment.Center;

			// A pushed tile shifts all text one pixel right and down.
			int offs = 0;
			if (Pushed) offs = 1;

			Font f;
			Color fc = ForeColor;
			if (Enabled)
            {
				f = new Font(Font, FontStyle.Regular);
            }
            else
            {
				// A disabled lap draws italic text two units smaller, in the same hue and
				// saturation at 75% of the brightness.
				f = new Font(Font.Name, Font.Size - 2, FontStyle.Italic, Font.Unit);
				fc = GdiHelper.AHSL2ARGB(255, ForeColor.GetHue(), ForeColor.GetSaturation(), ForeColor.GetBrightness() * 0.75f);
			}

            RectangleF r = new RectangleF(offs, offs, Width, Height / 3f);
			Brush fb = new SolidBrush(fc);
			gfx.DrawString(LapNumber.ToString(), f, fb, r, drawFormat);
			// Band tops use integer division while band heights do not. For example, Height 40
			// gives tops 0, 13 and 26, each band 13.33 tall.
			RectangleF r2 = new RectangleF(offs, offs + Height/3, Width, Height / 3f);
			// The second band shows the comment if there is one, otherwise the in-run number, cut
			// to three characters. For example, "Outlap" shows "Out" and 7 shows "7".
			string comment = string.IsNullOrEmpty(LapComment) ? LapInRunNumber.ToString() : LapComment;
			string subcomment = !string.IsNullOrEmpty(comment) ? comment.Substring(0, (comment.Length > 2) ? 3 : comment.Length) : string.Empty;
			gfx.DrawString(subcomment, f, fb, r2, drawFormat);

			// The time uses a font one unit smaller, or two units smaller from a Hours value of 2
			// upward, where the hours format applies.
			Font f2 = new Font(f.Name, LapTime.Hours > 1 ? f.Size - 2: f.Size - 1, f.Style, f.Unit);
			f.Dispose();
			f = f2;
			RectangleF r3 = new RectangleF(offs, offs + 2 * Height / 3, Width, Height / 3f);
			// Up to 1h59 the time reads minutes'seconds.tenths, e.g. 1:23.456 as 1'23.4 and
			// 1:05:04.3 as 65'04.3; from 2h on it reads hours and minutes, e.g. 2h05m, with a
			// smaller font.
			string time = LapTime.Hours > 1 ? LapTime.Hours.ToString("#0") + "h" + LapTime.Minutes.ToString("00") + "m" : ((int)LapTime.TotalMinutes).ToString("#0") + "'" + LapTime.Seconds.ToString("00") + "." + (LapTime.Milliseconds / 100).ToString("0");
			gfx.DrawString(time, f, fb, r3, drawFormat);
			fb.Dispose();
			brush.Dispose();
			f.Dispose();
			drawFormat.Dispose();

			// Filtered laps get a 16x16 icon, centered over the text using the returned image's
			// own size.
			if (_value != null && _value.Filtered)
            {
				var filterImage = SvgFactory.GetImage("FilterGhost", new Size(16, 16), this.GetType(), ControlHelper.GetDpiCorrection(this));

				var _w = (Width - filterImage.Width) / 2;
				var _h = (Height - filterImage.Height) / 2;
				gfx.DrawImageUnscaled(filterImage, _w, _h);
			}
		}

		private void menuEditTag_Click(object sender, EventArgs e)
		{
			if (EditTag != null)
			{
				// The event args carry an empty string, the current lap number and false.
				var x = new LapClickedEventArgs(string.Empty, LapNumber, false);
				EditTag(this, x);
			}
		}

		private void LapItemControl_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The menu is built on the first right click and reused after that.
				if (_contextMenuLap == null)
				{
					_contextMenuLap = new ContextMenuStrip();
					_menuEditTag = new ToolStripMenuItem();
					// 
					// contextMenuLap
					// 
					this._contextMenuLap.Items.AddRange(new ToolStripItem[] {
						_menuEditTag
					});
					this._contextMenuLap.Name = "contextMenuLap";
					this._contextMenuLap.Size = new System.Drawing.Size(140, 26);
					// 
					// menuEditTag
					// 
					this._menuEditTag.Name = "menuEditTag";
					this._menuEditTag.Size = new System.Drawing.Size(139, 22);
					this._menuEditTag.Text = "Edit the Tag";
					this._menuEditTag.Click += new System.EventHandler(this.menuEditTag_Click);
				}
				// Visibility is read from AllowEditTag at each click, so changing it takes effect
				// without rebuilding the menu.
				_menuEditTag.Visible = _allowEditTag;
				_contextMenuLap.Show(PointToScreen(e.Location));
			}
			else
			{
				if (Enabled)
				{
					// The Pushed setter repaints, so AfterClick handlers already see the toggled
					// state.
					Pushed = !Pushed;
					if (AfterClick != null) AfterClick(this, EventArgs.Empty);
				}
			}
		}
		private void LapItemControl_MouseEnter(object sender, EventArgs e)
		{
			// The tooltip has four lines: lap number, in-run number, comment ("-" if empty) and
			// the full TimeSpan text.
			if (!_isToolTipValid)
			{
				if (_toolTip == null) _toolTip = new ToolTip();
				_toolTip.SetToolTip(this, LapNumber.ToString() + Environment.NewLine + LapInRunNumber.ToString() + Environment.NewLine + (string.IsNullOrEmpty(LapComment)?"-":LapComment) + Environment.NewLine + LapTime.ToString());
				_isToolTipValid = true;
			}
		}
	}
}
