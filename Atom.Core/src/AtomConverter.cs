#region using directives

using System;
using System.Globalization;
using System.Text;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Conversions for edit controls. "TimeSpan24" texts show hours past 24 as hours (27:30:00), not days.
  /// </summary>
  public static class AtomConverter
  {
    /// <summary>
    /// Parses [[[d:]h:]m:]s[.fff] (',' accepted as decimal separator). Returns null when the text is not a duration.
    /// </summary>
    public static TimeSpan? ToTimeSpan24(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return null;
      }

      string value = text.Trim().Replace(',', '.').Replace(' ', '0').Replace('_', '0');
      bool negative = value.StartsWith("-", StringComparison.Ordinal);
      if (negative)
      {
        value = value.Substring(1);
      }

      string[] parts = value.Split(':');
      if (parts.Length > 4)
      {
        return null;
      }

      if (!double.TryParse(parts[parts.Length - 1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double seconds))
      {
        return null;
      }

      double[] factors = { 60, 3600, 86400 };
      double totalSeconds = seconds;
      for (int i = parts.Length - 2, f = 0; i >= 0; i--, f++)
      {
        if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out int unit))
        {
          return null;
        }
        totalSeconds += unit * factors[f];
      }

      TimeSpan result = TimeSpan.FromTicks((long)Math.Round(totalSeconds * TimeSpan.TicksPerSecond));
      return negative ? result.Negate() : result;
    }

    /// <summary>
    /// Turns an edit mask such as "00:00:00.000" or "90:00,00" into a format for TimeSpan24ToString,
    /// e.g. "hh:mm:ss.fff" or "mm:ss.ff".
    /// </summary>
    public static string GetStdTimeSpanFormat(string mask)
    {
      if (string.IsNullOrWhiteSpace(mask))
      {
        return "hh:mm:ss";
      }

      string value = mask.Replace(',', '.');
      int dot = value.IndexOf('.');
      string fraction = dot >= 0 ? value.Substring(dot + 1) : string.Empty;
      string[] parts = (dot >= 0 ? value.Substring(0, dot) : value).Split(':');

      string[] units = { "ss", "mm", "hh", "d" };
      var format = new StringBuilder();
      for (int i = 0; i < parts.Length && i < units.Length; i++)
      {
        format.Insert(0, (i > 0 ? units[i] + ":" : units[i]));
      }
      int digits = 0;
      foreach (char c in fraction)
      {
        if (char.IsDigit(c) || c == '#')
        {
          digits++;
        }
      }
      if (digits > 0)
      {
        format.Append('.').Append('f', Math.Min(digits, 7));
      }
      return format.ToString();
    }

    /// <summary>
    /// Writes a duration with a format from GetStdTimeSpanFormat. The leading unit holds the whole rest,
    /// so 1 day 3 h with "hh:mm:ss" gives "27:00:00"; with <paramref name="showDays"/> and a format
    /// without "d", days are written first as "1.03:00:00".
    /// </summary>
    public static string TimeSpan24ToString(TimeSpan value, string format, bool showDays)
    {
      if (string.IsNullOrEmpty(format))
      {
        format = "hh:mm:ss";
      }

      bool negative = value < TimeSpan.Zero;
      TimeSpan duration = value.Duration();
      int dot = format.IndexOf('.');
      string fractionFormat = dot >= 0 ? format.Substring(dot + 1) : string.Empty;
      string[] units = (dot >= 0 ? format.Substring(0, dot) : format).Split(':');

      if (showDays && Array.IndexOf(units, "d") < 0 && duration.Days > 0)
      {
        var withDays = new string[units.Length + 1];
        withDays[0] = "d";
        Array.Copy(units, 0, withDays, 1, units.Length);
        units = withDays;
      }

      var text = new StringBuilder(negative ? "-" : string.Empty);
      for (int i = 0; i < units.Length; i++)
      {
        long amount = UnitValue(duration, units[i], i == 0);
        if (i > 0)
        {
          text.Append(showDays && units[i - 1] == "d" ? '.' : ':');
        }
        text.Append(amount.ToString(units[i].Length >= 2 ? "00" : "0", CultureInfo.InvariantCulture));
      }

      if (fractionFormat.Length > 0)
      {
        long fraction = duration.Ticks % TimeSpan.TicksPerSecond;
        string ticks = fraction.ToString("0000000", CultureInfo.InvariantCulture);
        text.Append('.').Append(ticks.Substring(0, Math.Min(fractionFormat.Length, 7)));
      }
      return text.ToString();
    }

    /// <summary>
    /// Reads a number from an edit value (number or text in the current or invariant culture); null
    /// gives 0, a text that is no number (empty included) gives NaN.
    /// </summary>
    public static double ToDouble(object value)
    {
      if (value == null || value is DBNull)
      {
        return 0d;
      }
      if (value is string text)
      {
        if (string.IsNullOrWhiteSpace(text))
        {
          return double.NaN;
        }
        if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double current))
        {
          return current;
        }
        return double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double invariant) ? invariant : double.NaN;
      }
      return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    private static long UnitValue(TimeSpan duration, string unit, bool isLeading)
    {
      switch (unit)
      {
        case "d":
          return duration.Days;
        case "hh":
        case "h":
          return isLeading ? (long)duration.TotalHours : duration.Hours;
        case "mm":
        case "m":
          return isLeading ? (long)duration.TotalMinutes : duration.Minutes;
        default:
          return isLeading ? (long)duration.TotalSeconds : duration.Seconds;
      }
    }
  }
}
