/*
 * Panel that fills its own background with BackColor and draws a solid one-pixel frame in
 * BorderColor. The WS_EX_TRANSPARENT extended style and the Opaque style let a BackColor with low
 * alpha show the windows underneath, as the precondition comment describes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// A Panel with a border of BorderColor colour.
    /// </summary>
    public class PanelCD : Panel
    {
        private Color _borderColor = Color.Gray;

        public PanelCD()
            : base()
        {
            // Turns off the built-in border so it does not overlap the frame drawn with
            // BorderColor.
            this.BorderStyle = BorderStyle.None;

            // Opaque stops the framework painting a background, so the BackColor fill is done in
            // OnPaint instead.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color BorderColor
        {
            get{ return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        // Apply transparency behaviour
        // Pre-condition:   Set the panel's Color to a colour with a low alpha (AKA -BackColor = Color.FromArgb( 64, Color.Black );)

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20; // turn on WS_EX_TRANSPARENT
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // The frame is drawn here only while the built-in border is off; OnPaint draws it
            // again either way.
            if (BorderStyle == BorderStyle.None)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(this.BackColor))
            {
                // With Opaque set, this fill supplies the whole background; a semi-transparent
                // BackColor lets the content underneath show through.
                e.Graphics.FillRectangle(b, this.ClientRectangle);
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }
    }
}
