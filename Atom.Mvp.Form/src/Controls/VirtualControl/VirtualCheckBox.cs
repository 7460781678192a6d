/*
 * Draws a skinned check box inside a virtual label, scaled by a zoom factor and centred in the
 * paint area. The left mouse button or the space key toggles it unless it is read-only or
 * disabled. Setting Checked repaints and raises CheckedChanged only when the value actually
 * changes. Focus is a local flag that selects the hot painting state. Tab passes focus to the next
 * control through the virtual parent, while Enter and Escape just drop it.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls.VirtualControl {
  public class VirtualCheckBox : VirtualLabel {
    bool  m_Checked  = false;
    bool  m_Focused  = false;
    /// <summary>
    /// Scale applied to the glyph when drawing; 1 keeps the skin's own glyph size.
    /// </summary>
    float m_ZoomFactor = 1f;

    public VirtualCheckBox( float zoomFactor = 1f) {
      m_ZoomFactor = zoomFactor;
    }

    public event EventHandler CheckedChanged;

    public override bool CanFocus {
      get { return true; }
    }

    public override bool Focused {
      get { return m_Focused; }
    }

    public bool Checked {
      get {  return m_Checked;  }
      set {
        // Assigning the current value does nothing, so no repaint or event happens for an
        // unchanged value.
        if (m_Checked != value ) {
          m_Checked = value;
          Invalidate();
          OnCheckedChanged(EventArgs.Empty);
        }
      }
    }

    public override bool Focus() {
      this.m_Focused = true;
      Invalidate();
      return true;
    }

    public override void UnFocus() {
      this.m_Focused = false;
      Invalidate();
    }

    public override void DoPaint(Graphics graphics, Rectangle clipRectangle) {
      base.DoPaint(graphics, clipRectangle);

      CheckObjectInfoArgs e = new CheckObjectInfoArgs(AppearanceObject.ControlAppearance);
      e.Graphics = graphics;
      e.CheckState = m_Checked ? CheckState.Checked : CheckState.Unchecked;
      e.CheckStyle = CheckStyles.Standard;
      // A focused box is painted in the hot state; a disabled box is painted disabled whether
      // focused or not.
      e.State = (Enabled) ? (this.Focused ? ObjectState.Hot : ObjectState.Normal) : ObjectState.Disabled;

      SkinCheckObjectPainter painter = new SkinCheckObjectPainter(UserLookAndFeel.Default);
      painter.CalcObjectBounds(e);

      // The glyph is drawn into a bitmap of its natural size and then stretched onto the target.
      // Example: a 16x16 glyph with zoom 1.5 becomes 24x24, offset by half the leftover width and
      // height so it sits centred.
      Bitmap bmpCheckBox = new Bitmap(e.GlyphRect.Width, e.GlyphRect.Height);
      try {
        using (Graphics bmpGraphics = Graphics.FromImage(bmpCheckBox)) {
          e.Graphics = bmpGraphics;
          // Bounds are recalculated against the bitmap graphics so the glyph lands inside the
          // bitmap rather than at its on-screen position.
          painter.CalcObjectBounds(e);
          painter.DrawObject(e);

          int xImageSize = (int)(bmpCheckBox.Width * m_ZoomFactor);
          int yImageSize = (int)(bmpCheckBox.Height * m_ZoomFactor);

          Point centerPoint = new Point(PaintClientRectangle.Location.X + (PaintClientRectangle.Size.Width - xImageSize) / 2, PaintClientRectangle.Location.Y + (PaintClientRectangle.Size.Height - yImageSize) / 2);
          Rectangle rect = new Rectangle(centerPoint.X, centerPoint.Y, xImageSize, yImageSize);
          graphics.DrawImage(bmpCheckBox, rect);

        }
      } finally {
        bmpCheckBox.Dispose();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)  {
      if ( Enabled) {
        // A click focuses the box even when it is read-only; only the left button toggles it.
        Focus();
        if (!ReadOnly && (e.Button == MouseButtons.Left)) {
          this.Checked = !this.Checked;
        }
      }
      base.OnMouseUp(e);
    }

    protected virtual void OnCheckedChanged(EventArgs e) {
      if (CheckedChanged != null) {
        CheckedChanged(this, e);
      }
    }

    protected override void OnKeyPress(KeyPressEventArgs e) {
      if (e.KeyChar == (char)Keys.Tab) {
        // Holding Shift reverses the direction in which focus moves.
        OnKeyTab((Control.ModifierKeys & Keys.Shift) != 0);
      }
      else if ((e.KeyChar == (char)Keys.Enter) || (e.KeyChar == (char)Keys.Escape)) {
        UnFocus();
      }
      else if (e.KeyChar == (char) Keys.Space) {
        if (!ReadOnly && Enabled) {
          this.Checked = !this.Checked;
        }
      }
      else {
        base.OnKeyPress(e);
      } 
    }

    private void OnKeyTab(bool shift) {
      UnFocus();
      VirtualParent.SetFocusOnNextControl(this, shift);
    }
  }
}
