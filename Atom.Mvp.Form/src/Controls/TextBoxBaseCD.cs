/*
 * Hosts a borderless inner text box of type C inside a UserControl and paints a one-pixel frame
 * around it, inset by three pixels on each side. The inner box's focus events invalidate the host,
 * so OnPaint can pick FocusedBorderColor while the inner box is focused, enabled and not
 * read-only. Text, Multiline, MaxLength, ReadOnly, BackColor and Enabled are passed through to the
 * inner box; subclasses cast _tb to reach members specific to their type.
 */
using System;
using System.Windows.Forms; // mandatory: using statement
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace Atom.Mvp.Form.Controls
{
    public abstract class TextBoxBaseCD<C> : UserControl where C : TextBoxBase, new()
    {
        protected TextBoxBase _tb;
        private Color _borderColor = Color.Gray;
        private Color _focusedBorderColor = Color.Blue;

        public TextBoxBaseCD()
            : base()
        {
            this.DoubleBuffered = true;
            // The new() constraint lets the base class create the inner box of the subclass's
            // type.
            _tb = new C();
            _tb.BorderStyle = BorderStyle.None;
            base.Controls.Add(_tb);
            _tb.GotFocus += AtomCustomPanel_GotFocus;
            // Each focus change on the inner box repaints the host so the frame color follows it.
            _tb.LostFocus += AtomCustomPanel_LostFocus;
        }
        public override String Text { get { return _tb.Text; } set { _tb.Text = value; } }
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }
        public bool Multiline { get { return _tb.Multiline; } set { _tb.Multiline = value; } }
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                _tb.BackColor = value;
            }
        }
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                _tb.Enabled = value;
                // Goes through the BackColor override, so the inner box is recolored too: lighter
                // when enabled, the default control gray when disabled.
                this.BackColor = value ? SystemColors.ControlLightLight : SystemColors.Control;
            }
        }
        public int MaxLength { get { return _tb.MaxLength; } set { _tb.MaxLength = value; } }
        public Color FocusedBorderColor { get { return _focusedBorderColor; } set { _focusedBorderColor = value; } }
        public bool ReadOnly { get { return _tb.ReadOnly; } set { _tb.ReadOnly = value; } }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //Adjust the inner object
            _tb.SuspendLayout();
            // Leaves a three-pixel margin for the frame: a 100x24 host gives a 94x18 inner box at
            // (3, 3).
            _tb.Size = new System.Drawing.Size(Width - 6, Height - 6);
            _tb.Location = new System.Drawing.Point(3, 3);
            _tb.ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Focus is read from the inner box, because it holds the keyboard focus rather than
            // the host.
            Color borderColor = _tb.Focused && this.Enabled && !_tb.ReadOnly ? this.FocusedBorderColor : this.BorderColor;
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, borderColor, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Makes the inner box borderless, adds it to Controls, hooks the focus handlers and copies
        /// its BackColor to the host through the BackColor override.
        /// </summary>
        protected virtual void EndConstructor()
        {
            _tb.BorderStyle = BorderStyle.None;
            base.Controls.Add(_tb);
            _tb.GotFocus += AtomCustomPanel_GotFocus;
            _tb.LostFocus += AtomCustomPanel_LostFocus;
            this.BackColor = _tb.BackColor;
        }
        private void AtomCustomPanel_LostFocus(object sender, EventArgs e) { Invalidate(); }
        private void AtomCustomPanel_GotFocus(object sender, EventArgs e) { Invalidate(); }

    }

    /// <summary>
    /// Text-box flavor of the host; ScrollBars is reached by casting the inner box to TextBox.
    /// </summary>
    public class TextBoxCD : TextBoxBaseCD<TextBox>
    {
        public TextBoxCD() : base() { }
        public ScrollBars ScrollBars { get { return ((TextBox)_tb).ScrollBars; } set { ((TextBox)_tb).ScrollBars = value; } }

    }

}
