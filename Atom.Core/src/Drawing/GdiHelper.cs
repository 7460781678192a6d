#region using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

#endregion

namespace Atom.Core.Drawing
{
  /// <summary>
  /// GDI+ helpers: rounded rectangles, HSL colours, grey images, text measuring.
  /// </summary>
  public static class GdiHelper
  {
    /// <summary>
    /// Rectangle path with its own radius for each corner (0 gives a square corner).
    /// </summary>
    public static GraphicsPath RoundRect(RectangleF rect, float radiusTopLeft, float radiusTopRight, float radiusBottomRight, float radiusBottomLeft)
    {
      var path = new GraphicsPath();
      float max = Math.Min(rect.Width, rect.Height) / 2f;
      float tl = Clamp(radiusTopLeft, 0, max);
      float tr = Clamp(radiusTopRight, 0, max);
      float br = Clamp(radiusBottomRight, 0, max);
      float bl = Clamp(radiusBottomLeft, 0, max);

      path.StartFigure();
      AddCorner(path, rect.Left, rect.Top, tl, 180f);
      AddCorner(path, rect.Right - 2 * tr, rect.Top, tr, 270f);
      AddCorner(path, rect.Right - 2 * br, rect.Bottom - 2 * br, br, 0f);
      AddCorner(path, rect.Left, rect.Bottom - 2 * bl, bl, 90f);
      path.CloseFigure();
      return path;
    }

    /// <summary>
    /// Colour from alpha (0-255) and hue, saturation, lightness (0-1). A hue above 1 is read as degrees;
    /// saturation and lightness are clamped to 0-1.
    /// </summary>
    public static Color AHSL2ARGB(int alpha, float hue, float saturation, float lightness)
    {
      double h = hue > 1f ? hue / 360.0 : hue;
      h -= Math.Floor(h);
      double s = Clamp(saturation, 0f, 1f);
      double l = Clamp(lightness, 0f, 1f);

      double r = l, g = l, b = l;
      if (s > 0)
      {
        double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
        double p = 2 * l - q;
        r = HueToRgb(p, q, h + 1.0 / 3);
        g = HueToRgb(p, q, h);
        b = HueToRgb(p, q, h - 1.0 / 3);
      }
      return Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), ToByte(r), ToByte(g), ToByte(b));
    }

    /// <summary>
    /// Black or white, whichever reads better on <paramref name="backColor"/>.
    /// </summary>
    public static Color GetForeColor(this Color backColor)
    {
      double luminance = (0.299 * backColor.R + 0.587 * backColor.G + 0.114 * backColor.B) / 255;
      return luminance > 0.5 ? Color.Black : Color.White;
    }

    /// <summary>
    /// Grey copy of an image (alpha kept).
    /// </summary>
    public static Image CreateGrayScaleImage(Image image)
    {
      if (image == null)
      {
        return null;
      }
      var matrix = new ColorMatrix(new[]
      {
        new[] { 0.299f, 0.299f, 0.299f, 0f, 0f },
        new[] { 0.587f, 0.587f, 0.587f, 0f, 0f },
        new[] { 0.114f, 0.114f, 0.114f, 0f, 0f },
        new[] { 0f, 0f, 0f, 1f, 0f },
        new[] { 0f, 0f, 0f, 0f, 1f }
      });
      return Draw(image, matrix);
    }

    /// <summary>
    /// Light grey copy of a bitmap, e.g. to show an item as disabled (alpha kept).
    /// </summary>
    public static Image CreateGrayScaleImageLighting(Bitmap bitmap)
    {
      if (bitmap == null)
      {
        return null;
      }
      const float lift = 0.35f;
      var matrix = new ColorMatrix(new[]
      {
        new[] { 0.2f, 0.2f, 0.2f, 0f, 0f },
        new[] { 0.35f, 0.35f, 0.35f, 0f, 0f },
        new[] { 0.1f, 0.1f, 0.1f, 0f, 0f },
        new[] { 0f, 0f, 0f, 1f, 0f },
        new[] { lift, lift, lift, 0f, 1f }
      });
      return Draw(bitmap, matrix);
    }

    /// <summary>
    /// Largest font size (in the font's unit) at which the text fits the rectangle.
    /// </summary>
    public static float GetBestFitFontSize(Graphics graphics, Rectangle rect, string text, Font font, StringFormat format)
    {
      if (string.IsNullOrEmpty(text) || rect.Width <= 0 || rect.Height <= 0)
      {
        return font.Size;
      }
      float low = 1f;
      float high = Math.Max(1f, rect.Height * 2f);
      while (high - low > 0.5f)
      {
        float size = (low + high) / 2f;
        using (var test = new Font(font.FontFamily, size, font.Style, font.Unit))
        {
          SizeF measured = graphics.MeasureString(text, test, new SizeF(float.MaxValue, float.MaxValue), format);
          if (measured.Width <= rect.Width && measured.Height <= rect.Height)
          {
            low = size;
          }
          else
          {
            high = size;
          }
        }
      }
      return (float)Math.Floor(low);
    }

    /// <summary>
    /// Size of the text as drawn, without the padding MeasureString adds.
    /// </summary>
    public static SizeF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
    {
      if (string.IsNullOrEmpty(text))
      {
        return SizeF.Empty;
      }
      using (var format = new StringFormat(StringFormat.GenericTypographic))
      {
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        format.SetMeasurableCharacterRanges(new[] { new CharacterRange(0, text.Length) });
        var layout = new RectangleF(0, 0, float.MaxValue, float.MaxValue);
        Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
        try
        {
          return regions.Length > 0 ? regions[0].GetBounds(graphics).Size : SizeF.Empty;
        }
        finally
        {
          foreach (Region region in regions)
          {
            region.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Width of the text as drawn, rounded up to whole pixels.
    /// </summary>
    public static int MeasureDisplayStringWidthInt(Graphics graphics, string text, Font font)
    {
      return (int)Math.Ceiling(MeasureDisplayStringWidth(graphics, text, font).Width);
    }

    private static void AddCorner(GraphicsPath path, float x, float y, float radius, float startAngle)
    {
      if (radius <= 0)
      {
        // With no radius the arc box origin is the corner point itself.
        path.AddLine(x, y, x, y);
        return;
      }
      path.AddArc(x, y, 2 * radius, 2 * radius, startAngle, 90f);
    }

    private static Image Draw(Image source, ColorMatrix matrix)
    {
      var result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
      using (Graphics graphics = Graphics.FromImage(result))
      using (var attributes = new ImageAttributes())
      {
        attributes.SetColorMatrix(matrix);
        graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
      }
      return result;
    }

    private static double HueToRgb(double p, double q, double t)
    {
      if (t < 0)
      {
        t += 1;
      }
      if (t > 1)
      {
        t -= 1;
      }
      if (t < 1.0 / 6)
      {
        return p + (q - p) * 6 * t;
      }
      if (t < 0.5)
      {
        return q;
      }
      if (t < 2.0 / 3)
      {
        return p + (q - p) * (2.0 / 3 - t) * 6;
      }
      return p;
    }

    private static int ToByte(double value)
    {
      return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
    }

    private static float Clamp(float value, float min, float max)
    {
      return value < min ? min : value > max ? max : value;
    }
  }
}
