#region using directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Atom.Core.Collection;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Dictionary that XmlSerializer can write and read.
  /// Each entry is written as &lt;item&gt;&lt;key&gt;..&lt;/key&gt;&lt;value&gt;..&lt;/value&gt;&lt;/item&gt;;
  /// a key or value of a derived type carries its type name, so derived values read back as themselves.
  /// </summary>
  [Serializable]
  [XmlRoot("dictionary")]
  public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable, ICloneable
  {
    private const string ItemTag = "item";
    private const string KeyTag = "key";
    private const string ValueTag = "value";

    public SerializableDictionary()
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Returns a copy holding the same keys, each value cloned when it can be (ICloneable), so
    /// values keep what XML would not carry (e.g. get-only members).
    /// </summary>
    public object Clone()
    {
      var copy = new SerializableDictionary<TKey, TValue>();
      foreach (KeyValuePair<TKey, TValue> pair in this)
      {
        copy.Add(pair.Key, pair.Value is ICloneable cloneable ? (TValue)cloneable.Clone() : pair.Value);
      }
      return copy;
    }

    #region IXmlSerializable

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      bool isEmpty = reader.IsEmptyElement;
      reader.ReadStartElement();
      if (isEmpty)
      {
        return;
      }

      reader.MoveToContent();
      while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
      {
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != ItemTag)
        {
          reader.Skip();
          reader.MoveToContent();
          continue;
        }

        reader.ReadStartElement(ItemTag);
        reader.MoveToContent();
        var key = (TKey)XmlItemSerializer.ReadTypedElement(reader, KeyTag, typeof(TKey));
        reader.MoveToContent();
        var value = (TValue)XmlItemSerializer.ReadTypedElement(reader, ValueTag, typeof(TValue));
        reader.MoveToContent();
        reader.ReadEndElement();
        reader.MoveToContent();

        this[key] = value;
      }

      reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
      foreach (KeyValuePair<TKey, TValue> pair in this)
      {
        writer.WriteStartElement(ItemTag);
        XmlItemSerializer.WriteTypedElement(writer, KeyTag, pair.Key, typeof(TKey));
        XmlItemSerializer.WriteTypedElement(writer, ValueTag, pair.Value, typeof(TValue));
        writer.WriteEndElement();
      }
    }

    #endregion
  }
}
