/*
 * Value type for a point with double coordinates, with equality and hashing based on both
 * coordinates and an invariant-culture text form.
 */
#region using directives

using System;
using System.Globalization;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Point with double coordinates.
  /// </summary>
  [Serializable]
  public struct PointD : IEquatable<PointD>
  {
    public PointD(double x, double y)
    {
      X = x;
      Y = y;
    }

    public double X { get; set; }

    public double Y { get; set; }

    public bool Equals(PointD other)
    {
      // Exact comparison through double.Equals, so NaN equals NaN here, while 0.1 + 0.2 and 0.3
      // count as different.
      return X.Equals(other.X) && Y.Equals(other.Y);
    }

    public override bool Equals(object obj)
    {
      return obj is PointD other && Equals(other);
    }

    public override int GetHashCode()
    {
      // Built from the same two fields that Equals compares, so equal points hash alike.
      return HashCode.Combine(X, Y);
    }

    public static bool operator ==(PointD left, PointD right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(PointD left, PointD right)
    {
      return !left.Equals(right);
    }

    public override string ToString()
    {
      // The invariant culture keeps the decimal point fixed; for example, (1.5; -2).
      return string.Format(CultureInfo.InvariantCulture, "({0}; {1})", X, Y);
    }
  }
}
