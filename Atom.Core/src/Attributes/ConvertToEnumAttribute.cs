#region using directives

using System;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// Names the member of another enum that an enum member stands for (see EnumTools.ConvertBackTo).
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class ConvertToEnumAttribute : Attribute
  {
    public ConvertToEnumAttribute(object value)
    {
      Value = value;
    }

    public object Value { get; }
  }
}
