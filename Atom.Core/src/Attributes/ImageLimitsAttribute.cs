#region using directives

using System;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// Image formats (file extensions without dot, e.g. "png") that an image property accepts.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class ImageLimitsAttribute : Attribute
  {
    public ImageLimitsAttribute(params string[] allowedFormats)
    {
      AllowedFormats = allowedFormats ?? new string[0];
    }

    public string[] AllowedFormats { get; }
  }
}
