#region using directives

using System;

#endregion

namespace Atom.Core.Editors
{
  /// <summary>
  /// Position of a property in a property grid sorted by PropertySorter.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class PropertyOrderAttribute : Attribute
  {
    public PropertyOrderAttribute(int order)
    {
      Order = order;
    }

    public int Order { get; }
  }
}
