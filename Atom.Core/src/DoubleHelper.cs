#region using directives

using System;
using System.Globalization;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Double helpers.
  /// </summary>
  public static class DoubleHelper
  {
    /// <summary>
    /// Number of decimal places in the shortest text of the value, e.g. 0.25 gives 2, 3 gives 0, 1E-05 gives 5.
    /// </summary>
    public static int CountDecimalPlaces(double value)
    {
      if (double.IsNaN(value) || double.IsInfinity(value))
      {
        return 0;
      }
      string text = Math.Abs(value).ToString("R", CultureInfo.InvariantCulture);
      int exponentIndex = text.IndexOfAny(new[] { 'E', 'e' });
      int exponent = 0;
      if (exponentIndex >= 0)
      {
        exponent = int.Parse(text.Substring(exponentIndex + 1), CultureInfo.InvariantCulture);
        text = text.Substring(0, exponentIndex);
      }
      int dot = text.IndexOf('.');
      int decimals = dot >= 0 ? text.Length - dot - 1 : 0;
      return Math.Max(0, decimals - exponent);
    }
  }
}
