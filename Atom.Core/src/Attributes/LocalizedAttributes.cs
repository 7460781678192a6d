/*
 * Three property grid attributes that take their text from a resource class instead of a literal.
 * Each one stores the resource type and key, and asks ResourceLookup.GetString for the string when
 * the grid reads the category, description or display name.
 */
#region using directives

using System;
using System.ComponentModel;
using Atom.Core.Helper;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// Property grid category read from a resource class: <c>[CategoryLocalized(typeof(LocalRes), "Key")]</c>.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class CategoryLocalizedAttribute : CategoryAttribute
  {
    /// <summary>
    /// Resource class that is searched for the key.
    /// </summary>
    private readonly Type _resourceType;

    public CategoryLocalizedAttribute(Type resourceType, string resourceKey)
      : base(resourceKey)
    {
      _resourceType = resourceType;
    }

    /// <summary>
    /// The key handed to the base constructor arrives here as value. CategoryAttribute calls this
    /// method when its Category is first read.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      return ResourceLookup.GetString(_resourceType, value);
    }
  }

  /// <summary>
  /// Property grid description read from a resource class.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class DescriptionLocalizedAttribute : DescriptionAttribute
  {
    private readonly Type _resourceType;
    private readonly string _resourceKey;

    public DescriptionLocalizedAttribute(Type resourceType, string resourceKey)
    {
      _resourceType = resourceType;
      _resourceKey = resourceKey;
    }

    /// <summary>
    /// Looked up on every read of Description instead of being stored.
    /// </summary>
    public override string Description => ResourceLookup.GetString(_resourceType, _resourceKey);
  }

  /// <summary>
  /// Property grid display name read from a resource class.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
  public class DisplayNameLocalizedAttribute : DisplayNameAttribute
  {
    private readonly Type _resourceType;
    private readonly string _resourceKey;

    public DisplayNameLocalizedAttribute(Type resourceType, string resourceKey)
    {
      _resourceType = resourceType;
      _resourceKey = resourceKey;
    }

    /// <summary>
    /// Looked up on every read in the same way as Description.
    /// </summary>
    public override string DisplayName => ResourceLookup.GetString(_resourceType, _resourceKey);
  }
}
