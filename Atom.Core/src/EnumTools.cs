#region using directives

using System;
using System.Reflection;
using Atom.Core.Attributes;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Enum helpers.
  /// </summary>
  public static class EnumTools
  {
    /// <summary>
    /// Member of <typeparamref name="TEnum"/> whose ConvertToEnumAttribute names <paramref name="value"/>;
    /// without such a member, the member of the same name.
    /// </summary>
    public static TEnum ConvertBackTo<TEnum>(Enum value) where TEnum : struct, Enum
    {
      if (value == null)
      {
        throw new ArgumentNullException(nameof(value));
      }
      foreach (FieldInfo field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        var attribute = field.GetCustomAttribute<ConvertToEnumAttribute>();
        if (attribute != null && Equals(attribute.Value, value))
        {
          return (TEnum)field.GetValue(null);
        }
      }
      return (TEnum)Enum.Parse(typeof(TEnum), value.ToString(), false);
    }
  }
}
