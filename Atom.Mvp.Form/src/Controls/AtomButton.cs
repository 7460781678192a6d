/*
 * A self-painting Windows Forms button that draws its background and its foreground in two
 * separate passes. The background is chosen by Theme: the two VS2015 themes and the two DevExpress
 * themes get a flat tab, and any other theme gets a 3D rectangle. The foreground draws
 * BackgroundImage first and then the text. The Pushed state drives both passes: it picks the tab
 * fill, bolds the text, changes text colours and shifts the content by one pixel. Clicking sets or
 * toggles Pushed according to ButtonType. A disabled button draws a cached grayscale copy of its
 * image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Atom.Core.Drawing;
using Atom.Mvp.Form.Helpers;
using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Controls
{
    public class AtomButton : AtomCustomControl
    {
        /// <summary>
        /// Backing field for Pushed; it changes only through the Pushed setter, so PushedChanged
        /// fires only on real changes.
        /// </summary>
        private bool _pushed;
        private bool _useHightLightEffect;
        private Color _buttonColor;
        private AtomButtonType _buttonType;
        /// <summary>
        /// Grayscale copy of BackgroundImage, built the first time the button is painted while
        /// disabled and reused on later disabled paints.
        /// </summary>
        private Image _grayImage;
        /// <summary>
        /// Both sizes start at 3 and their setters reject negative values; BorderSize also insets
        /// the text and image.
        /// </summary>
        private int _cornerSize = 3;
        private int _borderSize = 3;


        /// <summary>
        /// Copying BackColor means ButtonColor usually starts as SystemColors.Control, which
        /// DrawBackground reads as "use the theme's default colours".
        /// </summary>
        public AtomButton()
        {
            this.InitializeComponent();

            this.Margin = new Padding(0);

            this._buttonColor = this.BackColor;
        }

        public event EventHandler PushedChanged;

        public int CornerSize
        {
            get => this._cornerSize;
            set
            {
                // A negative value is ignored and the old size kept; the setter does not
                // invalidate, so the change appears at the next paint.
                if (value >= 0)
                {
                    this._cornerSize = value;
                    this._isRedrawBackground = true;
                }
            }
        }

        public int BorderSize
        {
            get => this._borderSize;
            set
            {
                if (value >= 0)
                {
                    this._borderSize = value;
                    this._isRedrawBackground = true;
                }
            }
        }

        public Color ButtonColor
        {
            get => this._buttonColor;
            set
            {
                // There is no equality check, so every assignment sets the redraw flag.
                this._buttonColor = value;
                this._isRedrawBackground = true;
            }
        }

        public AtomButtonType ButtonType
        {
            get => this._buttonType;
            // ButtonType is read only in OnClick, so changing it needs no repaint.
            set => this._buttonType = value;
        }


        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleCenter;


        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;


        public bool Pushed
        {
            get => this._pushed;
            set
            {
                // Assigning the current value does nothing. On a real change the state is stored
                // before the redraw flag, the Invalidate call and the event, so PushedChanged
                // handlers already read the new value.
                if (value != this._pushed)
                {
                    this._pushed = value;
                    this._isRedrawBackground = true;
                    this.Invalidate();
                    this.PushedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool HighLight
        {
            get => this._useHightLightEffect;
            set
            {
                if (value != this._useHightLightEffect)
                {
                    this._useHightLightEffect = value;
                    this._isRedrawBackground = true;
                    // Refresh repaints at once, while the Pushed setter only queues a repaint with
                    // Invalidate.
                    this.Refresh();
                }
            }
        }


        /// <summary>
        /// Read only by DrawTextInfo, which strikes a line through the middle of the text; the
        /// setter does not repaint.
        /// </summary>
        public bool IsCrossed { get; set; }


        protected override void DrawBackground(Graphics gfx)
        {
            this.Margin = new Padding(0);
            // With AutoSize on, Width = 1.05 × bold text width + 2 × BorderSize + 6 × DPI
            // correction + side image width, and Height is kept. For example, 80 px of text,
            // BorderSize 3, correction 1 and a left-aligned 16 px image give 84 + 6 + 6 + 16 =
            // 112. The text is measured in bold because pushed text is drawn bold.
            if (this.AutoSize)
            {
                var imgOffset = 0;

                // A centre-aligned image sits above, below or behind the text, so it adds no
                // width.
                if (this.BackgroundImage != null &&
                    this.ImageAlign != ContentAlignment.BottomCenter &&
                    this.ImageAlign != ContentAlignment.MiddleCenter &&
                    this.ImageAlign != ContentAlignment.TopCenter)

                {
                    imgOffset = this.BackgroundImage.Width;
                }


                var textMetrics = TextRenderer.MeasureText(this.Text,
                    new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold));

                this.Size = new Size((int)(textMetrics.Width * 1.05) + 2 * this.BorderSize +
                                     (int)(6 * this.GetDpiCorrection()) + imgOffset,
                    this.Height);
            }

            // Built from Size after any AutoSize change, so the fill matches the new width.
            var rect = new Rectangle(0, 0, this.Size.Width, this.Size.Height);

            switch (this.Theme)
            {
                case ThemeStyle.VS2015Light:
                case ThemeStyle.DevExpressVS2010:
                {
                    // SystemColors.Control counts as "not customised" and is swapped for theme
                    // colours; any other ButtonColor is used for both the fill and the underline.
                    var backColor = this.ButtonColor == SystemColors.Control
                        ? ColorVS2015Light.LightDark
                        : this.ButtonColor;

                    var underligneColor = this.ButtonColor == SystemColors.Control
                        ? ColorVS2015Dark.DarkBlue
                        : this.ButtonColor;

                    this.DrawFlatTab(gfx, rect, backColor, ColorVS2015Light.Light, underligneColor, this.Pushed, this.HighLight);
                    break;
                }
                // VS2015Dark and DevExpressWhite share the dark palette and the dark selected
                // fill.
                case ThemeStyle.VS2015Dark:
                case ThemeStyle.DevExpressWhite:
                {
                    var backColor = this.ButtonColor == SystemColors.Control
                        ? ColorVS2015Dark.DarkLight
                        : this.ButtonColor;

                    var underligneColor = this.ButtonColor == SystemColors.Control
                        ? ColorVS2015Dark.DarkBlue
                        : this.ButtonColor;

                    this.DrawFlatTab(gfx, rect, backColor, ColorVS2015Dark.Dark, underligneColor, this.Pushed, this.HighLight);
                    break;
                }

                // CornerSize and BorderSize reach the background only on this branch.
                default:
                    this.Draw3DRectangle(gfx, rect, this.ButtonColor, this.CornerSize, this.BorderSize, this.Pushed, this.HighLight);
                    break;
            }


        }


        /// <summary>
        /// Saves the graphics modes and fills the background with the selected colour when Pushed.
        /// It then adds an optional highlight and, when selected, a frame with an underline, and
        /// restores the caller's modes at the end.
        /// </summary>
        protected void DrawFlatTab(Graphics gfx, Rectangle r, Color backColor, Color backColorSelected, Color underligneColor,
            bool selected, bool highLight)
        {
            var pOffsetMode = gfx.PixelOffsetMode;
            var smoothingMode = gfx.SmoothingMode;

            gfx.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            var bkgBrush = new SolidBrush(this.Pushed ? backColorSelected : backColor);

            // The fill runs from r.Y - 1 to r.Bottom, one row taller than r, starting one pixel
            // above it.
            var rectBack = new Rectangle(r.X, r.Y - 1, r.Width, r.Height + 1);

            gfx.FillRectangle(bkgBrush, rectBack);


            if (highLight)
            {
                // The gradient runs vertically from transparent at the top to the theme back
                // colour at alpha 127 at the bottom.
                var brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Transparent,
                    Color.FromArgb(127, ThemeHelper.CurrentThemeBackColor),
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical);


                // The path comes from GdiHelper.RoundRect with two values of half the height (12
                // for a 24 px button) and two zeros.
                var roundRectHilight = GdiHelper.RoundRect(r, Convert.ToSingle(r.Height * 0.50),
                    Convert.ToSingle(r.Height * 0.50), 0, 0);

                gfx.FillPath(brush, roundRectHilight);
            }


            // Modes go back to Default before the 2 px lines, so the frame and underline are drawn
            // without antialiasing.
            gfx.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;


            var borderLineThickness = 2;


            var underlignedTabPen = new Pen(new SolidBrush(underligneColor), borderLineThickness);


            // Only a selected tab gets a frame: right, left and bottom lines in the theme's
            // selected fill, then the underline. The underline runs at Y + Height - 3 from X + 2
            // to Right - 2, so a 24 px tab at Y 0 is underlined at y = 21.
            if (selected)
            {
                switch (this.Theme)
                {
                    case ThemeStyle.VS2015Light:
                    case ThemeStyle.DevExpressVS2010:
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Light.Light), 2), r.Right - 1, r.Top, r.Right - 1, r.Bottom);
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Light.Light), 2), r.Left + 1, r.Top, r.Left + 1, r.Bottom);
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Light.Light), 2), r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
                        gfx.DrawLine(underlignedTabPen, new Point(r.X + 2, r.Y + r.Height - borderLineThickness - 1),
                            new Point(r.X + r.Width - 2, r.Y + r.Height - borderLineThickness - 1));

                        break;
                    case ThemeStyle.VS2015Dark:
                    case ThemeStyle.DevExpressWhite:
                    // Any theme value not listed above uses the dark palette.
                    default:
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Dark.Dark), 2), r.Right - 1, r.Top, r.Right - 1, r.Bottom);
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Dark.Dark), 2), r.Left + 1, r.Top, r.Left + 1, r.Bottom);
                        gfx.DrawLine(new Pen(new SolidBrush(ColorVS2015Dark.Dark), 2), r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
                        gfx.DrawLine(underlignedTabPen, new Point(r.X + 2, r.Y + r.Height - borderLineThickness - 1),
                            new Point(r.X + r.Width - 2, r.Y + r.Height - borderLineThickness - 1));
                        break;
                }
            }

            // Restoring the caller's modes keeps this method's settings from leaking into the
            // foreground drawing.
            gfx.PixelOffsetMode = pOffsetMode;
            gfx.SmoothingMode = smoothingMode;

        }


        protected override void DrawForeground(Graphics gfx)
        {
            // The image is drawn first so the text paints over it.
            this.DrawIcon(gfx);
            this.DrawTextInfo(gfx);
        }



        protected override void OnClick(EventArgs e)
        {
            // base.OnClick runs first, so Click handlers still see the old Pushed value before
            // PushedChanged fires.
            base.OnClick(e);

            if (this._buttonType == AtomButtonType.Standard)
            {
                // A Standard button only ever sets Pushed to true here, while a Pushed-type button
                // toggles it; any other type leaves it alone.
                this.Pushed = true;
                this.Refresh();
            }
            else if (this._buttonType == AtomButtonType.Pushed)
            {
                this.Pushed = !this.Pushed;
                this.Refresh();
            }
        }


        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Only AutoSize width depends on the text, so only then is the background flagged;
            // Invalidate always runs so the new text is shown.
            if (this.AutoSize)
            {
                this._isRedrawBackground = true;
            }

            this.Invalidate();
        }

        private void DrawTextInfo(Graphics gfx)
        {
            // When the text is centred horizontally, xCorrection keeps it centred in the space
            // beside a side image. With Width 112, BorderSize 3 and a 16 px left image, the rect
            // becomes x = 19, width 90, centre 64 instead of 56. A right image gives x = -13,
            // width 122, centre 48.
            var xCorrection = 0;

            if (this.BackgroundImage != null)
            {
                if (this.TextAlign == ContentAlignment.BottomCenter ||
                    this.TextAlign == ContentAlignment.MiddleCenter ||
                    this.TextAlign == ContentAlignment.TopCenter)

                {
                    if (this.ImageAlign == ContentAlignment.BottomLeft ||
                        this.ImageAlign == ContentAlignment.MiddleLeft ||
                        this.ImageAlign == ContentAlignment.TopLeft)
                    {
                        xCorrection = this.BackgroundImage.Width;
                    }
                    else if (this.ImageAlign != ContentAlignment.BottomCenter &&
                             this.ImageAlign != ContentAlignment.MiddleCenter &&
                             this.ImageAlign != ContentAlignment.TopCenter)
                    {
                        xCorrection = -this.BackgroundImage.Width;
                    }
                }
            }



            // LineLimit lets DrawString show only whole lines that fit the rectangle.
            var sf = new StringFormat(StringFormatFlags.LineLimit);

            // Maps each of the nine ContentAlignment values to a horizontal and a vertical
            // StringAlignment.
            switch (this.TextAlign)
            {
                case ContentAlignment.BottomRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.MiddleCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.TopCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

            }

            // Pushed text is bold at the font's point size, otherwise regular; the using block
            // disposes whichever font is built.
            var fBold = this.Pushed
                    ? new Font(this.Font.FontFamily, this.Font.SizeInPoints, FontStyle.Bold)
                    : new Font(this.Font, FontStyle.Regular);


            using (fBold)
            {
                switch (this.Theme)
                {
                    case ThemeStyle.VS2015Light:
                    case ThemeStyle.DevExpressVS2010:
                        {
                            var color = this.ForeColor;
                            int offset;

                            // Pushed text is moved one pixel up and left and forced to the theme
                            // blue whatever ForeColor is. Unpushed text replaces a default
                            // ForeColor with ButtonColor.GetForeColor() and maps ControlText to
                            // the theme's dark colour.
                            if (this.Pushed)
                            {
                                offset = 1;
                                color = ColorVS2015Light.DarkBlue;
                            }
                            else
                            {
                                if (color == Control.DefaultForeColor)
                                {
                                    color = this.ButtonColor.GetForeColor();
                                }

                                offset = 0;
                                color = (color == SystemColors.ControlText)
                                    ? ColorVS2015Light.Dark
                                    : color;
                            }

                            // The rect is inset by BorderSize on each side; offset moves only its
                            // origin, not its size.
                            var textRect = new RectangleF(this.BorderSize - offset + xCorrection, this.BorderSize - offset,
                                this.Width - 2 * this.BorderSize - xCorrection, this.Height - 2 * this.BorderSize);

                            gfx.DrawString(this.Text, fBold, new SolidBrush(color), textRect, sf);

                            break;
                        }
                    case ThemeStyle.VS2015Dark:
                    case ThemeStyle.DevExpressWhite:
                        {
                            var color = this.ForeColor;
                            int offset;
                            if (this.Pushed)
                            {
                                offset = 1;

                                color = ColorVS2015Dark.LightBlue;
                            }
                            else
                            {
                                // Same colour rules as the light branch, using the dark palette's
                                // light colour instead.
                                if (color == Control.DefaultForeColor)
                                {
                                    color = this.ButtonColor.GetForeColor();
                                }

                                offset = 0;
                                color = (color == SystemColors.ControlText)
                                    ? ColorVS2015Dark.Light
                                    : color;
                            }

                            var textRect = new RectangleF(this.BorderSize - offset + xCorrection, this.BorderSize - offset,
                                this.Width - 2 * this.BorderSize - xCorrection, this.Height - 2 * this.BorderSize);

                            gfx.DrawString(this.Text, fBold, new SolidBrush(color), textRect, sf);

                            break;
                        }

                    default:
                        {
                            var offset = 0;
                            if (this.Pushed)
                            {
                                offset = 1;
                            }

                            // Unlike the themed branches, this branch adds the offset, so pushed
                            // text moves one pixel down and right and keeps ForeColor.
                            var textRect = new RectangleF(this.BorderSize + offset + xCorrection, this.BorderSize + offset,
                                this.Width - 2 * this.BorderSize - xCorrection, this.Height - 2 * this.BorderSize);

                            gfx.DrawString(this.Text, fBold, new SolidBrush(this.ForeColor), textRect, sf);
                            break;
                        }

                }
            }

            if (this.IsCrossed)
            {
                // The strike line is drawn after the text, at Height / 2, between the two borders.
                gfx.DrawLine(new Pen(this.ForeColor), this.BorderSize, this.Height / 2, this.Width - this.BorderSize,
                    this.Height / 2);
            }
        }



        /// <summary>
        /// Places BackgroundImage at its natural size from ImageAlign, inset PICSIZ = 2 +
        /// BorderSize from the edges. With a 112×24 button, BorderSize 3 and a 16×16 image at
        /// MiddleRight: x = 112 - 5 - 16 = 91 and y = 12 - 8 = 4. When pushed it moves to (90, 3).
        /// </summary>
        private void DrawIcon(Graphics gfx)
        {
            if (this.BackgroundImage != null)
            {
                var offset = 0;
                if (this.Pushed)
                {
                    offset = 1;
                }

                var point = new Point(0, 0);

                var PICSIZ = 2 + this.BorderSize;
                switch (this.ImageAlign)
                {
                    case ContentAlignment.BottomCenter:
                        point = new Point(this.Width / 2 - this.BackgroundImage.Width / 2,
                            this.Height - PICSIZ - this.BackgroundImage.Height);
                        break;

                    case ContentAlignment.BottomLeft:
                        point = new Point(PICSIZ, this.Height - PICSIZ - this.BackgroundImage.Height);
                        break;

                    case ContentAlignment.BottomRight:
                        point = new Point(this.Width - PICSIZ - this.BackgroundImage.Width,
                            this.Height - PICSIZ - this.BackgroundImage.Height);
                        break;

                    case ContentAlignment.MiddleCenter:
                        point = new Point(this.Width / 2 - this.BackgroundImage.Width / 2,
                            this.Height / 2 - this.BackgroundImage.Height / 2);
                        break;

                    case ContentAlignment.MiddleLeft:
                        point = new Point(PICSIZ, this.Height / 2 - this.BackgroundImage.Height / 2);
                        break;

                    case ContentAlignment.MiddleRight:
                        point = new Point(this.Width - PICSIZ - this.BackgroundImage.Width,
                            this.Height / 2 - this.BackgroundImage.Height / 2);
                        break;

                    case ContentAlignment.TopCenter:
                        point = new Point(this.Width / 2 - this.BackgroundImage.Width / 2, PICSIZ);
                        break;

                    case ContentAlignment.TopLeft:
                        point = new Point(PICSIZ, PICSIZ);
                        break;

                    case ContentAlignment.TopRight:
                        point = new Point(this.Width - PICSIZ - this.BackgroundImage.Width, PICSIZ);
                        break;
                }

                // The pushed offset is subtracted, moving the image up and left the same way as
                // themed text.
                point = new Point(point.X - offset, point.Y - offset);


                var image = this.BackgroundImage;

                // While disabled, the grayscale copy is built once and reused afterwards.
                if (!this.Enabled)
                {
                    if (this._grayImage == null)
                    {
                        this._grayImage = GdiHelper.CreateGrayScaleImage(this.BackgroundImage);
                    }

                    image = this._grayImage;
                }

                // The source and destination rectangles have the same size, so the image is drawn
                // unscaled.
                gfx.DrawImage(image,
                    new Rectangle(point, new Size(image.Width, image.Height)),
                    new Rectangle(new Point(0, 0), new Size(image.Width, image.Height)), GraphicsUnit.Pixel);
            }
        }
    }
}
