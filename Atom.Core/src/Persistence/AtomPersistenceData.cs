#region using directives

using System;
using System.Windows.Forms;
using Atom.Core.Helpers;

#endregion

namespace Atom.Core.Persistence
{
  /// <summary>
  /// Base of the data a view saves in a layout (XML-serializable).
  /// It can go through the clipboard, as XML under a format named after its type.
  /// </summary>
  [Serializable]
  public abstract class AtomPersistenceData : ICloneable
  {
    /// <summary>
    /// Member-wise copy; derived types with reference members override it.
    /// </summary>
    public virtual object Clone()
    {
      return MemberwiseClone();
    }

    /// <summary>
    /// Puts this data on the clipboard.
    /// </summary>
    public void CopyToClipboard()
    {
      var data = new DataObject();
      data.SetData(ClipboardFormat, XmlSerializerHelper.Serialize(this));
      Clipboard.SetDataObject(data, true);
    }

    /// <summary>
    /// True when the clipboard holds data of this type.
    /// </summary>
    public bool IsInClipboard()
    {
      try
      {
        return Clipboard.ContainsData(ClipboardFormat);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Data of this type read from the clipboard, or null when there is none.
    /// </summary>
    public AtomPersistenceData PasteFromClipboard()
    {
      if (!IsInClipboard())
      {
        return null;
      }
      return Clipboard.GetData(ClipboardFormat) is string xml
        ? (AtomPersistenceData)XmlSerializerHelper.Deserialize(xml, GetType())
        : null;
    }

    private string ClipboardFormat => GetType().FullName;
  }
}
