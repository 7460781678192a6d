#region using directives

using System.Drawing;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// One log line with the colour it is printed in.
  /// </summary>
  public class MessageQueue
  {
    public MessageQueue(Color printableColor, string message)
    {
      PrintableColor = printableColor;
      Message = message;
    }

    public Color PrintableColor { get; }

    public string Message { get; }

    public override string ToString()
    {
      return Message ?? string.Empty;
    }
  }
}
