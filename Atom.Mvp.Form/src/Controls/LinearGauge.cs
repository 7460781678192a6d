/*
 * Draws a rounded gauge bar whose filled length tracks Value between MinValue and MaxValue, with
 * an optional scale of ticks and numbers on its left. DrawBackground and DrawForeground override
 * the AtomCustomControl drawing hooks: the background pass lays out BarsRect, ScaleRect and
 * _halfBarSize in rearrangeRects, then paints the track, end cap, gradients, outline and scale;
 * the foreground pass reuses that layout to paint the fill and the value text. Properties shown in
 * the background set _isRedrawBackground before Invalidate, whereas Value, drawn only in the
 * foreground, just invalidates.
 */
using Atom.Core.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class LinearGauge : AtomCustomControl
    {
        /// <summary>
        /// _barWidth is the length of the end cap and the inset kept at both ends of the fill
        /// range; _barHeight is passed as the corner arguments to GdiHelper.RoundRect.
        /// </summary>
        private int _barWidth = 7;
        private int _barHeight = 7;

        private float _maxValue = 100;
        private Color _ScaleColor = Color.Black;
        private Color _BarBackColor = Color.DarkBlue;
        private Color _BarForeColor = Color.Blue;

        /// <summary>
        /// Written only by rearrangeRects in the background pass; the foreground pass reads
        /// whatever layout the last background draw left.
        /// </summary>
        private Rectangle BarsRect, ScaleRect;
        private float _minValue;

        /// <summary>
        /// Vertical fills from the bottom upward and uses a left highlight and right shadow;
        /// Horizontal fills from left to right and uses a top highlight and bottom shadow.
        /// </summary>
        public enum DispositionEnum
        {
            Vertical = 0,
            Horizontal = 1
        }

        private float _value;
        private DispositionEnum _disposition;
        /// <summary>
        /// Half of the bar's cross size: half of BarsRect.Width when vertical, half of
        /// BarsRect.Height when horizontal; it sets the size of the highlight and shadow bands.
        /// </summary>
        private int _halfBarSize;
        private bool _scaleEnabled = false;

        public LinearGauge()
            : base()
        {
            this.Animated = false;
        }

        public float Value
        {
            get { return _value; }
            set
            {
                // The incoming value is compared before clamping, and the stored value is then
                // clamped to MaxValue first and MinValue second, so MinValue wins if it exceeds
                // MaxValue. With a 0 to 100 range, 150 is stored as 100 and -5 as 0.
                if (value != _value)
                {
                    _value = Math.Min(this.MaxValue, value);
                    _value = Math.Max(this.MinValue, _value);
                    Invalidate();
                }
            }
        }

        public float MinValue { get { return _minValue; } set { _minValue = value; } }
        public float MaxValue { get { return _maxValue; } set { _maxValue = value; } }
        public bool ScaleEnabled
        {
            get { return _scaleEnabled; }
            set
            {
                if (value != _scaleEnabled)
                {
                    _scaleEnabled = value;
                    _isRedrawBackground = true;
                    Invalidate();
                }
            }
        }

        public Color BarBackColor
        {
            get { return _BarBackColor; }
            set
            {
                _BarBackColor = value;
                _isRedrawBackground = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Hides the base Font so a font change also flags the background, where the scale labels
        /// are drawn and the scale width is measured.
        /// </summary>
        public new Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                _isRedrawBackground = true;
                Invalidate();
            }
        }

        public Color ScaleColor { get { return _ScaleColor; } set { _ScaleColor = value; } }
        public Color BarForeColor
        {
            get { return _BarForeColor; }
            set
            {
                if (_BarForeColor != value)
                {
                    _BarForeColor = value;
                    _isRedrawBackground = true;
                    Invalidate();
                }
            }
        }
        public DispositionEnum Disposition { get { return _disposition; } set { _disposition = value; } }



        protected override void DrawBackground(Graphics gfx)
        {
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // Clears the whole client area to BackColor before the layers are painted over it.
            gfx.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);

            // Must come before every drawing step, because each one reads BarsRect, ScaleRect or
            // _halfBarSize.
            this.rearrangeRects(gfx);

            this.drawBarOutlineAndBackground1(gfx);
            this.drawBarStyle1(gfx);
            this.drawBarBlur1(gfx);

            this.drawBarShine1(gfx);

            // Outlines and scale come after the gradient layers so their lines stay on top.
            this.drawBarOutline1(gfx);
            this.drawScale1(gfx);
            this.drawScale1base(gfx);

        }

        protected override void DrawForeground(Graphics gfx)
        {
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // Fill first and text second, so the value text is not covered by the bar.
            this.drawBarInsetStyle1(gfx);

            this.drawValue1(gfx);
        }

        private void drawBarOutlineAndBackground1(Graphics gfx)
        {
            // Fills the whole track in BarBackColor; the fill drawn in the foreground later covers
            // part of it.
            GraphicsPath bgPath = GdiHelper.RoundRect(new RectangleF(BarsRect.X, BarsRect.Y, BarsRect.Width, BarsRect.Height), _barHeight, _barHeight, _barHeight, _barHeight);
            gfx.FillPath(new SolidBrush(BarBackColor), bgPath);
        }

        private void drawBarOutline1(Graphics gfx)
        {
            // A translucent white line one pixel inside the track, then a gray line on its outer
            // edge.
            GraphicsPath bgPath = GdiHelper.RoundRect(new RectangleF(BarsRect.X + 1, BarsRect.Y + 1, BarsRect.Width - 2, BarsRect.Height - 2), _barHeight, _barHeight, _barHeight, _barHeight);
            gfx.DrawPath(new Pen(Color.FromArgb(100, Color.White)), bgPath);
            bgPath = GdiHelper.RoundRect(new RectangleF(BarsRect.X, BarsRect.Y, BarsRect.Width, BarsRect.Height), _barHeight, _barHeight, _barHeight, _barHeight);
            gfx.DrawPath(new Pen(Color.FromArgb(178, 178, 178)), bgPath);
        }

        /// <summary>
        /// Paints the fixed end cap in BarForeColor, at the bottom when vertical and at the left
        /// when horizontal, so the bar looks started even at MinValue; drawBarInsetStyle1 begins
        /// its fill next to this cap.
        /// </summary>
        private void drawBarStyle1(Graphics gfx)
        {
            GraphicsPath fgPath;
            if (Disposition == DispositionEnum.Vertical)
            {
                fgPath = GdiHelper.RoundRect(new RectangleF(BarsRect.X + 1, BarsRect.Y + BarsRect.Height - 1 - _barWidth, BarsRect.Width - 2, _barWidth), 0, 0, _barHeight, _barHeight);
                gfx.FillPath(new SolidBrush(this.BarForeColor), fgPath);
            }
            else
            {
                fgPath = GdiHelper.RoundRect(new RectangleF(BarsRect.X + 1, BarsRect.Y + 1, _barWidth, BarsRect.Height - 2), _barHeight, 0, 0, _barHeight);
                gfx.FillPath(new SolidBrush(this.BarForeColor), fgPath);
            }
        }

        private void drawBarInsetStyle1(Graphics gfx)
        {
            GraphicsPath fgPath;
            Rectangle rect;
            LinearGradientBrush brush;
            int value = 0;
            int leftWidth;
            if (Disposition == DispositionEnum.Vertical)
            {
                // Pixel length scales the value's fraction of the range by the track length minus
                // both caps. For Value 50 in 0 to 100 on a 100-pixel-tall track with _barWidth 7:
                // 0.5 * (100 - 14) = 43 pixels; a result of zero or less draws nothing.
                value = (int)((Value - this.MinValue) * 1.0f / (this.MaxValue - this.MinValue) * (BarsRect.Height - (2 * _barWidth)));
                if (value > 0)
                {
                    // The fill's bottom edge sits just above the end cap, and it grows upward by
                    // value pixels.
                    Rectangle borderRect = new Rectangle(BarsRect.X + 2, BarsRect.Y + BarsRect.Height - 1 - value - _barWidth, BarsRect.Width - 4, value);
                    gfx.FillRectangle(new SolidBrush(BarForeColor), borderRect);

                    leftWidth = _halfBarSize;
                    rect = new Rectangle(BarsRect.X + 2, BarsRect.Y + BarsRect.Height - 1 - value - _barWidth, leftWidth - 2, value);
                    // Left half gets a white highlight fading right and the right half a dark
                    // shadow, matching the track's bands in drawBarBlur1.
                    brush = new LinearGradientBrush(rect, Color.FromArgb(96, Color.White), Color.Transparent, LinearGradientMode.Horizontal);
                    gfx.FillRectangle(brush, rect);

                    rect = new Rectangle(BarsRect.X + BarsRect.Width - _halfBarSize, BarsRect.Y + BarsRect.Height - 1 - value - _barWidth, leftWidth - 2, value);

                    LinearGradientBrush shadowLeft = new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(96, Color.Black), LinearGradientMode.Horizontal);
                    gfx.FillRectangle(shadowLeft, rect);
                }
            }
            else
            {
                // Same mapping along the width: with BarsRect 170 wide, _barWidth 7 and Value at
                // 50% of the range, the fill is (int)(0.5 * 156) = 78 pixels long.
                value = (int)((Value - this.MinValue) * 1.0f / (this.MaxValue - this.MinValue) * (BarsRect.Width - (2 * _barWidth)));
                if (value > 0)
                {
                    // Starts just past the left cap and stays two pixels inside the track's top
                    // and bottom edges.
                    Rectangle borderRect = new Rectangle(BarsRect.X + _barWidth, BarsRect.Y + 2, value, BarsRect.Height - 4);
                    gfx.FillRectangle(new SolidBrush(this.BarForeColor), borderRect);

                    leftWidth = _halfBarSize;
                    rect = new Rectangle(BarsRect.X + _barWidth, BarsRect.Y + 2, value, leftWidth - 2);
                    brush = new LinearGradientBrush(rect, Color.FromArgb(96, Color.White), Color.Transparent, LinearGradientMode.Vertical);

                    gfx.FillRectangle(brush, rect);

                    rect = new Rectangle(BarsRect.X + _barWidth, BarsRect.Y + BarsRect.Height - _halfBarSize, value, leftWidth - 2);

                    LinearGradientBrush shadowLeft = new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(96, Color.Black), LinearGradientMode.Vertical);

                    gfx.FillRectangle(shadowLeft, rect);

                    // Adds a strong shine strip along the top of the fill and a shaded strip along
                    // its bottom, each _barWidth - 2 pixels tall; the vertical branch does not
                    // draw these strips.
                    rect = new Rectangle(BarsRect.X + _barWidth, BarsRect.Y + 2, value, _barWidth - 2);

                    fgPath = GdiHelper.RoundRect(rect, 0, 0, 0, 0);
                    brush = new LinearGradientBrush(rect, Color.FromArgb(200, Color.White), Color.FromArgb(32, Color.White), LinearGradientMode.Vertical);

                    gfx.FillPath(brush, fgPath);

                    rect = new Rectangle(BarsRect.X + _barWidth, BarsRect.Y + BarsRect.Height - _barWidth, value, _barWidth - 2);

                    GraphicsPath bottomGraphicPath = GdiHelper.RoundRect(rect, 0, 0, 0, 0);
                    // The brush rectangle is moved up one pixel from the path, so its gradient
                    // begins one pixel above the shaded strip.
                    rect.Y = rect.Y - 1;
                    LinearGradientBrush bottomShade = new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(100, Color.Black), LinearGradientMode.Vertical);
                    gfx.FillPath(bottomShade, bottomGraphicPath);


                }
            }
        }

        private void drawValue1(Graphics gfx)
        {
            // The text is centered on the whole control, not on BarsRect, so it can overlap the
            // scale when the scale is shown.
            Rectangle rect = new Rectangle(0, 0, Width, Height);

            // Two decimal places with at least one whole digit: 5 shows as "5.00" and 0.5 as
            // "0.50".
            string text = this.Value.ToString("#0.00");
            StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            // NoWrap and NoClip keep the text on one line and let it extend past the control
            // rectangle instead of being cut off.
            format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            gfx.DrawString(text, Font, new SolidBrush(ForeColor), rect, format);
        }

        /// <summary>
        /// Lays a highlight and a shadow over the track, each covering half of its cross size;
        /// vertical uses left and right bands and returns early, horizontal uses top and bottom
        /// bands.
        /// </summary>
        private void drawBarBlur1(Graphics gfx)
        {
            if (Disposition == DispositionEnum.Vertical)
            {
                Rectangle rect = new Rectangle(BarsRect.X, BarsRect.Y, _halfBarSize, BarsRect.Height);
                GraphicsPath leftPath = GdiHelper.RoundRect(rect, _barHeight, 0, 0, _barHeight);

                LinearGradientBrush left = new LinearGradientBrush(rect, Color.FromArgb(96, Color.White), Color.Transparent, LinearGradientMode.Horizontal);
                gfx.FillPath(left, leftPath);

                rect = new Rectangle(BarsRect.X + BarsRect.Width - _halfBarSize, BarsRect.Y, _halfBarSize, BarsRect.Height);
                GraphicsPath rightPath = GdiHelper.RoundRect(rect, 0, _barHeight, _barHeight, 0);
                // The shadow brush's rectangle is moved one pixel up and left from its path,
                // offsetting the gradient from the filled area.
                rect.X = rect.X - 1;
                rect.Y = rect.Y - 1;
                LinearGradientBrush shadowRight = new LinearGradientBrush(rect, Color.Transparent, Color.FromArgb(96, Color.Black), LinearGradientMode.Horizontal);
                gfx.FillPath(shadowRight, rightPath);
                return;
            }



            Rectangle top = new Rectangle(BarsRect.X, BarsRect.Y, BarsRect.Width, _halfBarSize);
            GraphicsPath topPath = GdiHelper.RoundRect(top, _barHeight, _barHeight, 0, 0);
            LinearGradientBrush topLeft = new LinearGradientBrush(top, Color.FromArgb(96, Color.White), Color.Transparent, LinearGradientMode.Vertical);

            gfx.FillPath(topLeft, topPath);

            Rectangle bottom = new Rectangle(BarsRect.X, BarsRect.Y + BarsRect.Height - _halfBarSize, BarsRect.Width, _halfBarSize);
            GraphicsPath bottomPath = GdiHelper.RoundRect(bottom, 0, 0, _barHeight, _barHeight);
            bottom.X = bottom.X - 1;
            bottom.Y = bottom.Y - 1;
            LinearGradientBrush bottomShadow = new LinearGradientBrush(bottom, Color.Transparent, Color.FromArgb(96, Color.Black), LinearGradientMode.Vertical);

            gfx.FillPath(bottomShadow, bottomPath);
        }

        /// <summary>
        /// Draws in both dispositions: a white shine strip _barWidth tall at the top of the track
        /// and a darker strip at the bottom.
        /// </summary>
        private void drawBarShine1(Graphics gfx)
        {
            Rectangle top = new Rectangle(BarsRect.X, BarsRect.Y, BarsRect.Width, _barWidth);
            GraphicsPath topPath = GdiHelper.RoundRect(top, _barHeight, _barHeight, 0, 0);
            LinearGradientBrush topBrush = new LinearGradientBrush(top, Color.FromArgb(200, Color.White), Color.FromArgb(32, Color.White), LinearGradientMode.Vertical);
            gfx.FillPath(topBrush, topPath);

            // BarsRect.Y is always 0 after rearrangeRects, so this strip starts at BarsRect.Height
            // - _barWidth and ends at the track's bottom.
            Rectangle bottom = new Rectangle(BarsRect.X, BarsRect.Height - (2 * BarsRect.Y) - _barWidth, BarsRect.Width, _barWidth);
            GraphicsPath bottomPath = GdiHelper.RoundRect(bottom, 0, 0, _barHeight, _barHeight);

            bottom.Y = bottom.Y - 1;
            LinearGradientBrush bottomShade = new LinearGradientBrush(bottom, Color.Transparent, Color.FromArgb(100, Color.Black), LinearGradientMode.Vertical);
            gfx.FillPath(bottomShade, bottomPath);
        }

        /// <summary>
        /// Tick marks are spread over the scale height minus a _barWidth margin at each end; the
        /// top, middle and bottom ticks are 6 pixels long and the quarter ticks 3.
        /// </summary>
        private void drawScale1(Graphics gfx)
        {
            if (_scaleEnabled)
            {
                Pen pen = new Pen(this.ScaleColor);
                // For a 100-pixel scale with _barWidth 7, height is 86 and ticks fall at y 7, 28,
                // 50, 71 and 93 after truncation to int.
                int height = this.ScaleRect.Height - (2 * _barWidth);
                gfx.DrawLine(pen, new Point(ScaleRect.Width - 6 - 3, _barWidth), new Point(ScaleRect.Width - 6 + 3, _barWidth));
                gfx.DrawLine(pen, new Point(ScaleRect.Width - 6 - 3, height + _barWidth), new Point(ScaleRect.Width - 6 + 3, height + _barWidth));
                gfx.DrawLine(pen, new Point(ScaleRect.Width - 6 - 3, (int)(height * 0.5) + _barWidth), new Point(ScaleRect.Width - 6 + 3, (int)(height * 0.5) + _barWidth));
                gfx.DrawLine(pen, new Point(ScaleRect.Width - 6, (int)(height * 0.25) + _barWidth), new Point(ScaleRect.Width - 6 + 3, (int)(height * 0.25) + _barWidth));
                gfx.DrawLine(pen, new Point(ScaleRect.Width - 6, (int)(height * 0.75) + _barWidth), new Point(ScaleRect.Width - 6 + 3, (int)(height * 0.75) + _barWidth));
            }
        }

        /// <summary>
        /// Writes MaxValue at the top tick, MinValue at the bottom and the 25%, 50% and 75% values
        /// between, each moved up by half the font height so it is centered on its tick.
        /// </summary>
        private void drawScale1base(Graphics gfx)
        {
            if (ScaleEnabled)
            {
                float height = this.ScaleRect.Height - (2 * _barWidth);
                float interval = MaxValue - MinValue;
                SolidBrush brush = new SolidBrush(this.ScaleColor);

                gfx.DrawString(this.MaxValue.ToString(), new Font(Font, FontStyle.Regular), brush, 0, (height * 0) + _barWidth - (Font.Height / 2f));
                gfx.DrawString(this.MinValue.ToString(), new Font(Font, FontStyle.Regular), brush, 0, height + _barWidth - (Font.Height / 2f));
                gfx.DrawString((this.MinValue + (interval * 0.5f)).ToString(), new Font(Font, FontStyle.Regular), brush, 0, (height * 0.5f) + _barWidth - (Font.Height / 2f));
                // Y grows downward, so the value a quarter of the way up from MinValue is placed
                // 75% of the way down the scale, and the 75% value 25% down.
                gfx.DrawString((this.MinValue + (interval * 0.25f)).ToString(), new Font(Font, FontStyle.Regular), brush, 0, (height * 0.75f) + _barWidth - (Font.Height / 2f));
                gfx.DrawString((this.MinValue + (interval * 0.75f)).ToString(), new Font(Font, FontStyle.Regular), brush, 0, (height * 0.25f) + _barWidth - (Font.Height / 2f));
            }
        }

        /// <summary>
        /// Reserves a left strip for the scale only when ScaleEnabled, with room for the drawn
        /// MaxValue text plus 10 pixels, and gives the rest of the control to the bar.
        /// </summary>
        private void rearrangeRects(Graphics gfx)
        {
            int strMaxValueWidth = (int)GdiHelper.MeasureDisplayStringWidth(gfx, MaxValue.ToString(), Font).Width;

            int y = 0;
            int width = 0;

            y = 0;
            ScaleRect.Y = 0;
            ScaleRect.Height = 0;
            if (this.ScaleEnabled)
            {
                // If MaxValue measures 20 pixels wide, the scale gets 30 pixels; on a 200x40
                // control BarsRect becomes (30, 0, 170, 40) and ScaleRect (0, 0, 30, 40).
                width = strMaxValueWidth + 10;
                ScaleRect.X = 0;
                ScaleRect.Width = 0;
            }
            else
            {
                width = 0;
                ScaleRect.X = 0;
                ScaleRect.Width = 0;
            }

            if (this.Disposition == DispositionEnum.Vertical)
            {
                BarsRect = new Rectangle(width, y, Width - width, Height - (2 * y));
                ScaleRect = new Rectangle(ScaleRect.X, y, width, Height - (2 * y));
                // A 170-pixel-wide vertical bar gives _halfBarSize 85; the horizontal branch below
                // halves the height instead, so a 40-pixel-tall bar gives 20.
                _halfBarSize = (int)(BarsRect.Width * 0.5f);
            }
            else
            {
                BarsRect = new Rectangle(width, y, Width - width, Height - (2 * y));
                ScaleRect = new Rectangle(ScaleRect.X, y, width, Height - (2 * y));
                _halfBarSize = (int)(BarsRect.Height * 0.5f);
            }
        }
    }
}
