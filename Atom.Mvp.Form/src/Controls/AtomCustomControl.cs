/*
 * Provides a base for owner-drawn WinForms controls that keep their background in two cached
 * bitmaps and draw a foreground on top at every paint. Changes to back color, fore color, size or
 * enabled state only mark the cache stale. The next OnPaint rebuilds the plain bitmap through the
 * subclass's DrawBackground, then builds the hover bitmap through DrawFocusedBackground, which
 * copies the plain one, so that order matters. The hover bitmap is shown while the mouse is over
 * the control and Animated is true. Draw3DRectangle and the color helpers let subclasses draw
 * theme-dependent gradient boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Atom.Core.Drawing;
using Atom.Mvp.Form.Themes;
using Atom.Mvp.Form.Utils;

namespace Atom.Mvp.Form.Controls
{
    public abstract class AtomCustomControl : Control
    {
        /// <summary>
        /// Rebuilt in OnPaint whenever _isRedrawBackground is set, at the control's size at that
        /// moment.
        /// </summary>
        protected Bitmap _backgroundBitmap = null;
        /// <summary>
        /// Hover variant, made of _backgroundBitmap plus a translucent tint, rebuilt together with
        /// it.
        /// </summary>
        protected Bitmap _focusedBackgroundBitmap = null;
        /// <summary>
        /// Set by OnMouseEnter and OnMouseLeave; OnPaint reads it to choose which cached bitmap to
        /// show.
        /// </summary>
        protected bool _isMouseHover = false;
        /// <summary>
        /// While true, OnPaint draws nothing at all, and base.OnPaint is skipped as well.
        /// </summary>
        private bool _updating = false;

        /// <summary>
        /// When false, the hover bitmap is still built but never shown.
        /// </summary>
        private bool _animated = true;
        private ThemeStyle _theme;

        protected IContainer components = null;

        /// <summary>
        /// Opaque base color; DrawFocusedBackground uses it at alpha 32 for the tint, and at full
        /// alpha for the border in the default theme branch.
        /// </summary>
        protected readonly Color FocusColor = Color.FromArgb(255, 10, 36, 106);


        public AtomCustomControl()
        {
            // InitializeComponent is virtual, so a subclass override runs here, before the
            // subclass's own constructor body.
            this.InitializeComponent();
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // These four handlers only mark the cached bitmaps stale; they do not request a
            // repaint themselves.
            this.BackColorChanged += new EventHandler(AtomCustomControl_PropertyChanged);
            this.ForeColorChanged += new EventHandler(AtomCustomControl_PropertyChanged);
            this.SizeChanged += new EventHandler(AtomCustomControl_PropertyChanged);
            this.EnabledChanged += new EventHandler(AtomCustomControl_PropertyChanged);
        }


        public bool Animated { get { return _animated; } set { _animated = value; } }
        public ThemeStyle Theme { get { return _theme; } set { _theme = value; } }

        /// <summary>
        /// A plain flag with no nesting count, so one EndUpdate resumes painting after any number
        /// of BeginUpdate calls.
        /// </summary>
        public void BeginUpdate()
        {
            _updating = true;
        }

        /// <summary>
        /// Refresh repaints at once so that changes made while painting was suppressed appear; pass
        /// false to leave that to a later paint.
        /// </summary>
        public void EndUpdate(bool callRefresh = true)
        {
            _updating = false;
            if (callRefresh)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Refresh right away so the hover bitmap appears as soon as the pointer enters.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _isMouseHover = true;
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isMouseHover = false;
            Refresh();
        }

        protected void Draw3DRectangle(Graphics gfx, Rectangle r, Color mainColor, int cornerSize, int borderSize, bool sunken)
        {
            Draw3DRectangle(gfx, r, mainColor, cornerSize, borderSize, sunken, false);
        }

        /// <summary>
        /// For Classic, Flat, VS2013 and VS2015 this fills r with solid mainColor and draws no
        /// corners, edge bands or outline. Any other theme gets a vertical gradient fill on a
        /// rounded path, translucent edge bands and a dark one-pixel outline. The caller's
        /// smoothing and pixel-offset modes are saved and restored.
        /// </summary>
        protected void Draw3DRectangle(Graphics gfx, Rectangle r, Color mainColor, int cornerSize, int borderSize, bool sunken, bool highLight)
        {
            Color BrightColor = GetBrigthColor(mainColor);
            Color DarkColor = GetDarkColor(mainColor);
            Color color1 = mainColor;
            Color color2 = mainColor;
            var highQuality = false;

            var oldPOM = gfx.PixelOffsetMode;
            var oldSM = gfx.SmoothingMode;

            gfx.PixelOffsetMode = PixelOffsetMode.Half;
            gfx.SmoothingMode = SmoothingMode.AntiAlias;

            switch (Theme)
            {
                case ThemeStyle.Classic:
                case ThemeStyle.Flat:
                case ThemeStyle.VS2013:
                case ThemeStyle.VS2015:

                    highQuality = true;
                    // Zeroing cornerSize and borderSize here also skips the edge-band block below,
                    // which needs both to be above zero.
                    cornerSize = 0;
                    borderSize = 0;
                    break;
            }

            if (highQuality)
            {
                color1 = color2 = mainColor;
            }
            else
            {
                // Sunken runs from mainColor at the top to the darker shade at the bottom; raised
                // runs from the brighter shade down to mainColor.
                if (sunken)
                {
                    color1 = mainColor;
                    color2 = DarkColor;
                }
                else
                {
                    color1 = BrightColor;
                    color2 = mainColor;
                }
            }

            GraphicsPath path;
            if (highQuality)
            {
                path = new GraphicsPath();
                path.AddRectangle(r);
            }
            else
            {
                path = GdiHelper.RoundRect(r, cornerSize, cornerSize, cornerSize, cornerSize);
            }

            Brush brush;
            if (highQuality)
            {
                brush = new SolidBrush(mainColor);
            }
            else
            {
                brush = new LinearGradientBrush(r, color1, color2, LinearGradientMode.Vertical);
            }
            gfx.FillPath(brush, path);


            // Four bands, each borderSize thick, run along the top, bottom, left and right edges,
            // each fading between a half-alpha theme color and transparent. For r = (0,0,100,30)
            // and borderSize 4 they are (0,0,100,4), (0,26,100,4), (0,0,4,30) and (96,0,4,30).
            // Raised boxes use the theme back color on the top and left bands and the fore color
            // on the bottom and right; sunken boxes swap them.
            if (cornerSize > 0 && borderSize > 0)
            {
                Rectangle rect;

                rect = new Rectangle(r.X, r.Y, r.Width, borderSize);

                using (var path1 = GdiHelper.RoundRect(rect, cornerSize, cornerSize, 0, 0))
                using (var brush1 = sunken
                   ? new LinearGradientBrush(rect, Color.FromArgb(127, ThemeHelper.CurrentThemeForeColor), Color.Transparent, LinearGradientMode.Vertical)
                   : new LinearGradientBrush(rect, Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor), Color.Transparent, LinearGradientMode.Vertical)
                  )
                    gfx.FillPath(brush1, path1);

                rect = new Rectangle(r.X, r.Y + r.Height - borderSize, r.Width, borderSize);
                using (var path1 = GdiHelper.RoundRect(rect, 0, 0, cornerSize, cornerSize))
                using (var brush1 = sunken
                   ? new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor), LinearGradientMode.Vertical)
                   : new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(127, ThemeHelper.CurrentThemeForeColor), LinearGradientMode.Vertical)
                  )
                    gfx.FillPath(brush1, path1);


                rect = new Rectangle(r.X, r.Y, borderSize, r.Height);
                using (var path1 = GdiHelper.RoundRect(rect, cornerSize, 0, 0, cornerSize))
                using (var brush1 = sunken
                   ? new LinearGradientBrush(rect, Color.FromArgb(127, ThemeHelper.CurrentThemeForeColor), Color.Transparent, LinearGradientMode.Horizontal)
                   : new LinearGradientBrush(rect, Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor), Color.Transparent, LinearGradientMode.Horizontal)
                  )
                    gfx.FillPath(brush1, path1);

                rect = new Rectangle(r.X + r.Width - borderSize, r.Y, borderSize, r.Height);
                using (var path1 = GdiHelper.RoundRect(rect, 0, cornerSize, cornerSize, 0))
                using (var brush1 = sunken
                   ? new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor), LinearGradientMode.Horizontal)
                   : new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(127, ThemeHelper.CurrentThemeForeColor), LinearGradientMode.Horizontal)
                   )
                    gfx.FillPath(brush1, path1);

            }
            // Overlays all of r with a vertical gradient from transparent to half-alpha theme back
            // color, with a corner radius of half the height, so a height of 20 gives a radius of
            // 10.
            if (highLight)
            {
                var b1 = new LinearGradientBrush(r, Color.Transparent, Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor), LinearGradientMode.Vertical);
                using (GraphicsPath path1 = GdiHelper.RoundRect(r, Convert.ToSingle(r.Height * 0.5), Convert.ToSingle(r.Height * 0.5), 0, 0))
                    gfx.FillPath(b1, path1);
            }

            // Antialiasing and the half-pixel offset are turned off before the outline is drawn.
            gfx.PixelOffsetMode = PixelOffsetMode.Default;
            gfx.SmoothingMode = SmoothingMode.Default;

            // The outline uses the darker shade and is drawn only for non-flat themes, along the
            // same path that was filled.
            if (!highQuality)
            {
                Pen PenGray = new Pen(new SolidBrush(DarkColor), 1);
                gfx.DrawPath(PenGray, path);
            }

            gfx.PixelOffsetMode = oldPOM;
            gfx.SmoothingMode = oldSM;

            path.Dispose();
        }

        /// <summary>
        /// Starts from a copy of _backgroundBitmap, so it must run after that bitmap has been
        /// rebuilt, as OnPaint does. Classic and VS2013 add a tint at alpha 64; Flat and VS2015 add
        /// a FocusColor tint at alpha 32; any other theme also adds a one-pixel FocusColor border.
        /// </summary>
        protected virtual void DrawFocusedBackground(Graphics gfx)
        {
            gfx.DrawImageUnscaled(_backgroundBitmap, 0, 0);
            Rectangle rect = new Rectangle(0, 0, Width, Height);
            switch (Theme)
            {
                case ThemeStyle.Classic:
                case ThemeStyle.VS2013:
                    Color color4 = Color.FromArgb(64, ColorVS2015Dark.Light);
                    gfx.FillRectangle(new SolidBrush(color4), rect);
                    break;
                case ThemeStyle.Flat:
                case ThemeStyle.VS2015:
                    Color color1 = Color.FromArgb(32, FocusColor);
                    gfx.FillRectangle(new SolidBrush(color1), rect);
                    break;
                default:
                    Color color2 = Color.FromArgb(32, FocusColor);
                    gfx.FillRectangle(new SolidBrush(color2), rect);
                    gfx.DrawRectangle(new Pen(new SolidBrush(FocusColor), 1), rect);
                    break;
            }
        }

        /// <summary>
        /// GetHue gives degrees from 0 to 360, which are scaled to 0–1 for AHSL2ARGB. Brightness
        /// drops by 0.25, so 0.5 becomes 0.25. Alpha is forced to 255, so the input color's alpha
        /// is dropped.
        /// </summary>
        protected Color GetDarkColor(Color baseColor)
        {
            var h = baseColor.GetHue() / 360;
            var s = baseColor.GetSaturation();
            var l = baseColor.GetBrightness() - 0.25F;
            return GdiHelper.AHSL2ARGB(255, h, s, l);
        }

        /// <summary>
        /// Same as GetDarkColor, but brightness rises by 0.15, so 0.5 becomes 0.65.
        /// </summary>
        protected Color GetBrigthColor(Color baseColor)
        {
            var h = baseColor.GetHue() / 360;
            var s = baseColor.GetSaturation();
            var l = baseColor.GetBrightness() + 0.15F;
            return GdiHelper.AHSL2ARGB(255, h, s, l);
        }

        /// <summary>
        /// Starts true so that the first paint builds both caches.
        /// </summary>
        protected bool _isRedrawBackground = true;
        /// <summary>
        /// Runs only when the cache is rebuilt, drawing into a bitmap of the control's size;
        /// DrawForeground runs at every paint onto the screen Graphics, on top of the chosen
        /// bitmap.
        /// </summary>
        protected abstract void DrawBackground(Graphics gfx);
        protected abstract void DrawForeground(Graphics gfx);


        /// <summary>
        /// Marks the cache stale without invalidating the control, so the change shows at the next
        /// paint, whatever triggers it.
        /// </summary>
        protected void AtomCustomControl_PropertyChanged(object sender, EventArgs e)
        {
            _isRedrawBackground = true;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (!_updating)
            {
                if (_isRedrawBackground)
                {
                    // The flag is cleared before drawing starts, so a later property change during
                    // this paint marks the cache stale again.
                    _isRedrawBackground = false;
                    if (_backgroundBitmap != null)
                        _backgroundBitmap.Dispose();

                    _backgroundBitmap = new Bitmap(Width, Height);
                    var gfx = System.Drawing.Graphics.FromImage(_backgroundBitmap);
                    DrawBackground(gfx);

                    if (_focusedBackgroundBitmap != null)
                        _focusedBackgroundBitmap.Dispose();

                    // Built second because DrawFocusedBackground copies the just-built plain
                    // background.
                    _focusedBackgroundBitmap = new Bitmap(Width, Height);
                    gfx = System.Drawing.Graphics.FromImage(_focusedBackgroundBitmap);
                    DrawFocusedBackground(gfx);
                }

                var pegfx = pe.Graphics;

                // These modes stay set on pe.Graphics when DrawForeground runs, so subclasses
                // inherit them unless they change them.
                pegfx.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                pegfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                if (_isMouseHover && Animated)
                {
                    pegfx.DrawImageUnscaled(_focusedBackgroundBitmap, 0, 0);
                }
                else
                {
                    pegfx.DrawImageUnscaled(_backgroundBitmap, 0, 0);
                }

                DrawForeground(pegfx);
                // The Paint event is raised after the foreground is drawn, so handlers attached to
                // Paint draw on top.
                base.OnPaint(pe);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gives the control a default size of 16 by 16.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AtomCustomControl
            // 
            this.Size = new System.Drawing.Size(16, 16);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
