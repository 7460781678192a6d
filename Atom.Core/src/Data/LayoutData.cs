#region using directives

using System;
using Atom.Core.Helpers;
using Atom.Core.Persistence;

#endregion

namespace Atom.Core.Data
{
  /// <summary>
  /// A saved layout: its id and name, its place among the layouts, the docking of its views and the
  /// data each view saved in it (by view name).
  /// </summary>
  [Serializable]
  public class LayoutData : ICloneable, IEquatable<LayoutData>
  {
    public Guid Id { get; set; }

    /// <summary>
    /// Name shown for the layout.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Position of the layout in the layout list.
    /// </summary>
    public int DisplayIndex { get; set; }

    /// <summary>
    /// Docking layout of the views, as saved by the dock panel.
    /// </summary>
    public string LayoutXml { get; set; }

    /// <summary>
    /// Data saved by each view of the layout, keyed by view name.
    /// </summary>
    public SerializableDictionary<string, AtomPersistenceData> ListValue { get; set; } = new SerializableDictionary<string, AtomPersistenceData>();

    /// <summary>
    /// Deep copy.
    /// </summary>
    public object Clone()
    {
      return XmlSerializerHelper.DeepCopy(this);
    }

    /// <summary>
    /// Layouts are equal when their XML is the same.
    /// </summary>
    public bool Equals(LayoutData other)
    {
      if (other is null)
      {
        return false;
      }
      return ReferenceEquals(this, other) || XmlSerializerHelper.Serialize(this) == XmlSerializerHelper.Serialize(other);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as LayoutData);
    }

    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }
  }
}
