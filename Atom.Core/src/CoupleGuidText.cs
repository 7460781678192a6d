#region using directives

using System;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// An id and its display text, e.g. a list item.
  /// </summary>
  [Serializable]
  public class CoupleGuidText
  {
    public CoupleGuidText()
    {
    }

    public CoupleGuidText(Guid id, string text)
    {
      Id = id;
      Text = text;
    }

    public Guid Id { get; set; }

    public string Text { get; set; }

    public override string ToString()
    {
      return Text ?? string.Empty;
    }
  }
}
