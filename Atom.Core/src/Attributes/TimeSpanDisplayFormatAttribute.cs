#region using directives

using System;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// How a TimeSpan property is edited: which units can be changed and the edit mask.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class TimeSpanDisplayFormatAttribute : Attribute
  {
    public TimeSpanDisplayFormatAttribute(string mask)
    {
      Mask = mask;
    }

    /// <summary>
    /// Edit mask, e.g. "hh:mm:ss".
    /// </summary>
    public string Mask { get; }

    public bool AllowEditDays { get; set; }

    public bool AllowEditHours { get; set; } = true;

    public bool AllowEditMinutes { get; set; } = true;

    public bool AllowEditSeconds { get; set; } = true;

    public bool AllowEditMilliseconds { get; set; }
  }
}
