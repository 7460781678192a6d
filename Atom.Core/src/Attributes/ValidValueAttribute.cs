#region using directives

using System;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// Example of a valid value of a serialized member, e.g. the text form a TimeSpan is written in.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
  public class ValidValueAttribute : Attribute
  {
    public ValidValueAttribute(object value)
    {
      Value = value;
    }

    public object Value { get; }
  }
}
