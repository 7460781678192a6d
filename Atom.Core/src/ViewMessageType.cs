namespace Atom.Core
{
  /// <summary>
  /// Kind of message shown to the user.
  /// </summary>
  public enum ViewMessageType
  {
    Information,
    Warning,
    Error
  }
}
