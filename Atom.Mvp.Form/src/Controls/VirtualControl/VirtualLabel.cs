/*
 * Implements a windowless label: a VirtualParent owns the real window, calls DoPaint to draw it
 * and forwards clicks, mouse and key presses through the Do* methods. Every visual setter stores
 * its field and then calls Invalidate, which only asks the parent to repaint; nothing is drawn
 * until the parent calls DoPaint. Geometry is kept in the parent's content coordinates and becomes
 * client coordinates by adding the parent's ScrollPosition; the border and padding are then
 * subtracted to get the text area. Each paint measures the text and records in _isTextOverflow
 * whether it fit, so IsTextOverflow describes the last paint, not the current text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Controls.VirtualControl
{
    /// <summary>
    /// Lightweight label with no window of its own: its VirtualParent paints it through DoPaint
    /// and routes mouse and key input to it through the Do* methods. It keeps the Control-like
    /// members (events, colours, font, bounds, padding) that derived editors use.
    /// </summary>
    public class VirtualLabel : Component, IVirtualControl
    {
        /// <summary>
        /// Width in pixels of the ellipsis cell cut from the right of the client area when text
        /// does not fit; it shrinks to the client width when the label is narrower.
        /// </summary>
        private const int OverflowMarkWidth = 12;

        private string _text = string.Empty;
        private Font _font;
        private Color _foreColor = Color.Empty;
        private Color _backColor = Color.Empty;
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
        private Padding _padding = Padding.Empty;
        private bool _wordWrap = true;
        private bool _multiline;
        private BorderStyle _borderStyle = BorderStyle.None;
        private bool _readOnly;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _isReallyVisible = true;
        private Point _location = Point.Empty;
        /// <summary>
        /// Default size for a label created without a Size.
        /// </summary>
        private Size _size = new Size(100, 23);
        private int _tabIndex;
        private Cursor _cursor;
        private bool _isTextOverflow;
        /// <summary>
        /// Set by the container; null means Invalidate does nothing, PointToScreen returns
        /// parent-relative points and Font, BackColor and PaintRectangle use their fallbacks.
        /// </summary>
        private IVirtualContainer _virtualParent;

        public VirtualLabel()
        {
        }

        #region Events

        public event EventHandler Click;

        public event EventHandler DoubleClick;

        public event MouseEventHandler MouseDown;

        public event MouseEventHandler MouseUp;

        public event MouseEventHandler MouseMove;

        public event KeyPressEventHandler KeyPress;

        public event KeyEventHandler KeyDown;

        public event KeyEventHandler KeyUp;

        public event EventHandler VisibleChanged;

        public event EventHandler Resize;

        public event EventHandler LocationChanged;

        public event EventHandler TextChanged;

        public event EventHandler Validated;

        #endregion

        #region Static state of the input devices

        /// <summary>
        /// Modifier keys held now (same as Control.ModifierKeys).
        /// </summary>
        public static Keys ModifierKeys => Control.ModifierKeys;

        /// <summary>
        /// Mouse position in screen coordinates (same as Control.MousePosition).
        /// </summary>
        public static Point MousePosition => Control.MousePosition;

        #endregion

        #region Properties

        public string Name { get; set; }

        public object Tag { get; set; }

        public ContextMenuStrip ContextMenuStrip { get; set; }

        public virtual string Text
        {
            get => _text;
            set
            {
                // Null is stored as empty, so setting null on an empty label raises no
                // TextChanged.
                string text = value ?? string.Empty;
                if (_text != text)
                {
                    _text = text;
                    // Repaint is requested before TextChanged fires, so a handler that reads
                    // IsTextOverflow still sees the value from the previous paint.
                    Invalidate();
                    TextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Falls back to the parent's font, then to the default control font.
        /// </summary>
        public Font Font
        {
            // The parent's font is used only when the parent is a Control; any other container
            // goes straight to Control.DefaultFont.
            get => _font ?? (VirtualParent as Control)?.Font ?? Control.DefaultFont;
            set
            {
                _font = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Falls back to the current theme's fore colour.
        /// </summary>
        public Color ForeColor
        {
            get => _foreColor.IsEmpty ? ThemeHelper.CurrentThemeForeColor : _foreColor;
            set
            {
                _foreColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Falls back to the parent's back colour; Transparent paints no background.
        /// </summary>
        public Color BackColor
        {
            // With no parent, or a parent that is not a Control, an unset colour becomes
            // Transparent, and DoPaint then skips the background fill.
            get => _backColor.IsEmpty ? ((VirtualParent as Control)?.BackColor ?? Color.Transparent) : _backColor;
            set
            {
                _backColor = value;
                Invalidate();
            }
        }

        public ContentAlignment TextAlign
        {
            get => _textAlign;
            set
            {
                _textAlign = value;
                Invalidate();
            }
        }

        public Padding Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                Invalidate();
            }
        }

        public bool WordWrap
        {
            get => _wordWrap;
            set
            {
                _wordWrap = value;
                Invalidate();
            }
        }

        public bool Multiline
        {
            get => _multiline;
            set
            {
                _multiline = value;
                Invalidate();
            }
        }

        public BorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        public bool ReadOnly
        {
            get => _readOnly;
            // Stores the flag only; no repaint is requested.
            set => _readOnly = value;
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Enabled also gates DoClick and DoDoubleClick; mouse and key routing ignore it.
                _enabled = value;
                Invalidate();
            }
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    // The parent is notified once while the old value is still set and again after
                    // the change, so both states get a repaint request.
                    InvalidateArea();
                    _visible = value;
                    Invalidate();
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Visible and not hidden by an off-screen container.
        /// </summary>
        public bool IsReallyVisible
        {
            // Both flags must hold; setting IsReallyVisible to true does not show a label whose
            // Visible is false.
            get => _visible && _isReallyVisible;
            set => _isReallyVisible = value;
        }

        /// <summary>
        /// Position in the parent's content coordinates.
        /// </summary>
        public Point Location
        {
            get => _location;
            set
            {
                if (_location != value)
                {
                    // Same two-step notification as Visible: once with the old location, once with
                    // the new one.
                    InvalidateArea();
                    _location = value;
                    Invalidate();
                    OnLocationChanged(EventArgs.Empty);
                }
            }
        }

        public Size Size
        {
            get => _size;
            set
            {
                if (_size != value)
                {
                    // Same two-step notification as Location, then Resize fires.
                    InvalidateArea();
                    _size = value;
                    Invalidate();
                    OnResize(EventArgs.Empty);
                }
            }
        }

        public int Width
        {
            get => _size.Width;
            // Goes through Size so the invalidation and Resize event still happen.
            set => Size = new Size(value, _size.Height);
        }

        public int Height
        {
            get => _size.Height;
            set => Size = new Size(_size.Width, value);
        }

        public int Left => _location.X;

        public int Top => _location.Y;

        public Rectangle Bounds => new Rectangle(_location, _size);

        /// <summary>
        /// Size inside the border.
        /// </summary>
        public Size ClientSize
        {
            get
            {
                int border = BorderWidth;
                // Each side loses the border width, e.g. 100x23 with Fixed3D (2) gives 96x19;
                // Math.Max keeps tiny labels at 0 instead of negative.
                return new Size(Math.Max(0, _size.Width - 2 * border), Math.Max(0, _size.Height - 2 * border));
            }
        }

        public int TabIndex
        {
            get => _tabIndex;
            set => _tabIndex = value;
        }

        /// <summary>
        /// A virtual label is never docked.
        /// </summary>
        public DockStyle Dock => DockStyle.None;

        /// <summary>
        /// The cursor is shown by the parent control while the mouse is over this label; null
        /// gives the parent's own cursor back.
        /// </summary>
        public Cursor Cursor
        {
            get => _cursor;
            set
            {
                _cursor = value;
                // The value is pushed to the parent at once when it is a Control; with any other
                // parent only the field changes.
                if (VirtualParent is Control parent)
                {
                    parent.Cursor = value;
                }
            }
        }

        public IVirtualContainer VirtualParent
        {
            get => _virtualParent;
            set => _virtualParent = value;
        }

        /// <summary>
        /// Derived editors override these together with Focus and UnFocus to take focus.
        /// </summary>
        public virtual bool CanFocus => false;

        public virtual bool Focused => false;

        /// <summary>
        /// True when the last paint could not show the whole text; an ellipsis mark was drawn in
        /// PaintOverflowRectangle.
        /// </summary>
        public bool IsTextOverflow => _isTextOverflow;

        /// <summary>
        /// Bounds in the parent's client coordinates (scrolling applied).
        /// </summary>
        protected Rectangle PaintRectangle
        {
            get
            {
                Point scroll = VirtualParent?.ScrollPosition ?? Point.Empty;
                // Example: Location (10, 40) with ScrollPosition (0, -30) paints at (10, 10); the
                // size is unchanged.
                return new Rectangle(_location.X + scroll.X, _location.Y + scroll.Y, _size.Width, _size.Height);
            }
        }

        /// <summary>
        /// PaintRectangle inside the border.
        /// </summary>
        protected Rectangle PaintClientRectangle
        {
            get
            {
                Rectangle r = PaintRectangle;
                int border = BorderWidth;
                // Negative inflate removes the border width from all four sides.
                r.Inflate(-border, -border);
                return r;
            }
        }

        /// <summary>
        /// Where the ellipsis mark is drawn when the text overflows: at the right edge of the
        /// client area.
        /// </summary>
        protected Rectangle PaintOverflowRectangle
        {
            get
            {
                Rectangle client = PaintClientRectangle;
                // Example: client width 96 gives a 12-pixel cell at X = client.Right - 12; a
                // client 8 wide gives an 8-pixel cell covering it all.
                int width = Math.Min(OverflowMarkWidth, client.Width);
                return new Rectangle(client.Right - width, client.Y, width, client.Height);
            }
        }

        private int BorderWidth
        {
            get
            {
                // Matches the pixel widths DoPaint draws: one line for FixedSingle, two for
                // Fixed3D.
                switch (_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        return 1;
                    case BorderStyle.Fixed3D:
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        #endregion

        #region Focus

        /// <summary>
        /// Returns false because a plain label never takes focus; derived controls override it.
        /// </summary>
        public virtual bool Focus()
        {
            return false;
        }

        public virtual void UnFocus()
        {
        }

        #endregion

        #region Painting

        /// <summary>
        /// Asks the parent to repaint this label's area.
        /// </summary>
        public void Invalidate()
        {
            // Only a request; drawing happens when the parent calls DoPaint.
            _virtualParent?.InvalidateVirtualControl(this);
        }

        public Point PointToScreen(Point point)
        {
            // The input point is taken as relative to the client area, so border and scroll offset
            // are added before the parent converts it.
            Rectangle client = PaintClientRectangle;
            Point inParent = new Point(client.X + point.X, client.Y + point.Y);
            return _virtualParent != null ? _virtualParent.PointToScreen(inParent) : inParent;
        }

        /// <summary>
        /// Paints background, border and text; derived controls paint over it.
        /// </summary>
        public virtual void DoPaint(Graphics graphics, Rectangle clipRectangle)
        {
            // A hidden label paints nothing, and _isTextOverflow keeps its value from the last
            // paint.
            if (!IsReallyVisible || graphics == null)
            {
                return;
            }

            Rectangle bounds = PaintRectangle;
            Color backColor = BackColor;
            // Alpha 0, such as Transparent, leaves whatever the parent already drew.
            if (backColor.A > 0)
            {
                using (var brush = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }

            if (_borderStyle != BorderStyle.None)
            {
                // The border uses the theme fore colour, not ForeColor, and is drawn inside
                // bounds, which is why PaintClientRectangle shrinks by BorderWidth.
                ControlPaint.DrawBorder(graphics, bounds, ThemeHelper.CurrentThemeForeColor,
                    _borderStyle == BorderStyle.Fixed3D ? ButtonBorderStyle.Inset : ButtonBorderStyle.Solid);
            }

            Rectangle client = PaintClientRectangle;
            // Padding is applied inside the border; Math.Max keeps width and height at 0 when
            // padding exceeds the client area.
            Rectangle textBounds = new Rectangle(
                client.X + _padding.Left,
                client.Y + _padding.Top,
                Math.Max(0, client.Width - _padding.Horizontal),
                Math.Max(0, client.Height - _padding.Vertical));

            TextFormatFlags flags = GetTextFormatFlags();
            Font font = Font;
            // Width is fixed and height is unlimited, so with WordBreak the result shows how tall
            // the wrapped text would be; with SingleLine it shows how wide one line is.
            Size needed = TextRenderer.MeasureText(graphics, _text, font, new Size(textBounds.Width, int.MaxValue), flags);
            // Example: text area 90x19 and text measuring 130 wide on one line gives overflow;
            // empty text is never counted as overflow.
            _isTextOverflow = !string.IsNullOrEmpty(_text) && (needed.Width > textBounds.Width || needed.Height > textBounds.Height);

            if (_isTextOverflow)
            {
                Rectangle overflow = PaintOverflowRectangle;
                // The text area ends where the ellipsis cell begins, so the text does not run
                // under the mark; example: text area from X 4, cell from X 86, width becomes 82.
                textBounds.Width = Math.Max(0, overflow.X - textBounds.X);
            }

            // A disabled label always uses the system grey text colour instead of ForeColor.
            Color foreColor = _enabled ? ForeColor : SystemColors.GrayText;
            TextRenderer.DrawText(graphics, _text, font, textBounds, foreColor, flags);

            if (_isTextOverflow)
            {
                // Draws the single character U+2026 (horizontal ellipsis) centred in the overflow
                // cell with the same font and colour as the text.
                TextRenderer.DrawText(graphics, "\u2026", font, PaintOverflowRectangle, foreColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
        }

        private TextFormatFlags GetTextFormatFlags()
        {
            // NoPrefix makes "&" show as itself instead of underlining the next character.
            TextFormatFlags flags = TextFormatFlags.NoPrefix;
            // Wrapping needs both flags; Multiline alone, or WordWrap alone, still draws one line.
            if (_multiline && _wordWrap)
            {
                flags |= TextFormatFlags.WordBreak;
            }
            else
            {
                flags |= TextFormatFlags.SingleLine;
            }

            // Left alignment adds no flag because TextFormatFlags.Left is zero; the second switch
            // likewise leaves Top rows at the zero Top flag.
            switch (_textAlign)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Right;
                    break;
            }

            switch (_textAlign)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    flags |= TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Bottom;
                    break;
            }

            return flags;
        }

        private void InvalidateArea()
        {
            Invalidate();
        }

        #endregion

        #region Input routed by the parent

        /// <summary>
        /// Clicks are dropped while disabled, unlike the mouse and key methods below.
        /// </summary>
        public void DoClick()
        {
            if (_enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        public void DoDoubleClick()
        {
            if (_enabled)
            {
                OnDoubleClick(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forwarded even when disabled; handlers must check Enabled themselves.
        /// </summary>
        public void DoMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        public void DoMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        public void DoMouseMove(MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        public void DoKeyPress(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }

        protected virtual void OnDoubleClick(EventArgs e)
        {
            DoubleClick?.Invoke(this, e);
        }

        protected virtual void OnMouseDown(MouseEventArgs e)
        {
            MouseDown?.Invoke(this, e);
        }

        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            MouseUp?.Invoke(this, e);
        }

        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            MouseMove?.Invoke(this, e);
        }

        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            KeyPress?.Invoke(this, e);
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }

        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            KeyUp?.Invoke(this, e);
        }

        protected virtual void OnValidated(EventArgs e)
        {
            Validated?.Invoke(this, e);
        }

        protected virtual void OnVisibleChanged(EventArgs e)
        {
            VisibleChanged?.Invoke(this, e);
        }

        protected virtual void OnResize(EventArgs e)
        {
            Resize?.Invoke(this, e);
        }

        protected virtual void OnLocationChanged(EventArgs e)
        {
            LocationChanged?.Invoke(this, e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the references to the parent and the context menu; the menu itself is not
                // disposed here.
                _virtualParent = null;
                ContextMenuStrip = null;
            }
            base.Dispose(disposing);
        }
    }
}
