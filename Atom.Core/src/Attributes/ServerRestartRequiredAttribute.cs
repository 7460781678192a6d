#region using directives

using System;

#endregion

namespace Atom.Core.Attributes
{
  /// <summary>
  /// Marks a setting that takes effect only after the server restarts; Description tells the user.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class ServerRestartRequiredAttribute : Attribute
  {
    public ServerRestartRequiredAttribute(string description)
    {
      Description = description;
    }

    public string Description { get; }
  }
}
