/*
 * Extension methods that draw or fill rounded rectangles with anti-aliasing, plus a helper that
 * picks a gray text color for a given background. Drawing and filling share a private path
 * builder. It returns a plain rectangle for a non-positive radius, a capsule or circle when the
 * radius reaches half the shorter side, and four corner arcs otherwise. The integer overloads
 * convert to float and forward to the float versions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Atom.Mvp.Form.Helpers
{
    public static class GraphicsExtension
    {
        public static void DrawRoundedRectangle(this Graphics graphics, Pen pen, float x, float y, float width, float height, float radius)
        {
            RectangleF _rect = new RectangleF(x, y, width, height);
            GraphicsPath _path = graphics._GetRoundedRectanglePath(_rect, radius);
            // The caller's smoothing mode is saved and put back, so the Graphics object is left as
            // it was found.
            SmoothingMode oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.DrawPath(pen, _path);
            graphics.SmoothingMode = oldMode;
        }

        public static void DrawRoundedRectangle(this Graphics graphics, Pen pen, int x, int y, int width, int height, int radius)
        {
            DrawRoundedRectangle(graphics, pen, Convert.ToSingle(x), Convert.ToSingle(y), Convert.ToSingle(width), Convert.ToSingle(height), Convert.ToSingle(radius));
        }

        public static void FillRoundedRectangle(this Graphics graphics, Brush brush, float x, float y, float width, float height, float radius)
        {
            RectangleF _rect = new RectangleF(x, y, width, height);
            GraphicsPath _path = graphics._GetRoundedRectanglePath(_rect, radius);
            SmoothingMode oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillPath(brush, _path);
            graphics.SmoothingMode = oldMode;
        }

        public static void FillRoundedRectangle(this Graphics graphics, Brush brush, int x, int y, int width, int height, int radius)
        {
            FillRoundedRectangle(graphics, brush, Convert.ToSingle(x), Convert.ToSingle(y), Convert.ToSingle(width), Convert.ToSingle(height), Convert.ToSingle(radius));
        }

        /// <summary>
        /// Weights R, G and B by 0.299/0.587/0.114 to get a brightness of 0–255 and inverts it.
        /// Small results are then halved and large ones doubled (capped at 255), pushing the gray
        /// away from the middle. White gives 255, inverted to 0, so #000000. Black inverts to 255
        /// and doubles to 510, capped to #FFFFFF. Gray 160 inverts to 95 and halves to 47, giving
        /// #2F2F2F.
        /// </summary>
        public static Color GetForeColor(Color backColor)
        {
            int _brightness = Convert.ToInt32(((backColor.R * 0.299) + (backColor.G * 0.587) + (backColor.B * 0.114)));

            int _colVal = 255 - _brightness;

            if (_colVal < 105)
            {
                _colVal /= 2;
            }
            else
            {
                _colVal *= 2;
                if (_colVal > 255)
                    _colVal = 255;
            }

            ColorConverter _converter = new ColorConverter();
            // R, G and B are given the same value, so the result is always a shade of gray.
            return (Color)_converter.ConvertFromString($"#{_colVal:X2}{_colVal:X2}{_colVal:X2}");
        }

        /// <summary>
        /// For a 100×40 rectangle, a radius of 10 takes the corner-arc branch with 20×20 arc boxes.
        /// A radius of 20 or more reaches half of 40 and goes to the capsule builder.
        /// </summary>
        private static GraphicsPath _GetRoundedRectanglePath(this Graphics graphics, RectangleF rect, float radius)
        {
            GraphicsPath path = new GraphicsPath();
            if (radius <= 0f)
            {
                path.AddRectangle(rect);
                path.CloseFigure();
                return path;
            }
            else if (radius >= (Math.Min(rect.Width, rect.Height)) / 2)
            {
                return _GetRoundedRectanglePath(graphics, rect);
            }
            else
            {
                //  雙倍半徑的寬、高
                float _diameter = radius * 2;
                SizeF sizeF = new SizeF(_diameter, _diameter);

                // One arc box is reused and moved from corner to corner. Angles run clockwise from
                // the positive x axis, each call adds a 90° quarter circle, and the path joins
                // consecutive arcs with straight edges.
                RectangleF arc = new RectangleF(rect.Location, sizeF);

                //  左上角
                path.AddArc(arc, 180, 90);

                //  右上角
                arc.X = rect.Right - _diameter;
                path.AddArc(arc, 270, 90);

                //  右下角
                arc.Y = rect.Bottom - _diameter;
                path.AddArc(arc, 0, 90);

                //  左下角
                arc.X = rect.Left;
                path.AddArc(arc, 90, 90);

                //  封閉線段
                path.CloseFigure();

                return path;
            }
        }

        /// <summary>
        /// Puts a half circle at each end whose diameter is the shorter side. For a 100×40
        /// rectangle these are 40×40 boxes at x = 0 and x = 60; a square becomes a single circle.
        /// </summary>
        private static GraphicsPath _GetRoundedRectanglePath(this Graphics graphics, RectangleF rect)
        {
            GraphicsPath gp = new GraphicsPath();
            SizeF size;
            RectangleF arc;

            //  寬度大於高
            if (rect.Width > rect.Height)
            {
                size = new SizeF(rect.Height, rect.Height);

                arc = new RectangleF(rect.Location, size);

                //  左半圓
                gp.AddArc(arc, 90, 180);

                //  右半圓
                arc.X = rect.Right - rect.Height;
                gp.AddArc(arc, 270, 180);
            }
            //  高度大於寬
            else if (rect.Width < rect.Height)
            {
                size = new SizeF(rect.Width, rect.Width);

                arc = new RectangleF(rect.Location, size);

                //  上半圓
                gp.AddArc(arc, 180, 180);

                //  下半圓
                arc.Y = rect.Bottom - rect.Width;
                gp.AddArc(arc, 0, 180);
            }
            else
                gp.AddEllipse(rect);

            gp.CloseFigure();

            return gp;
        }
    }
}
