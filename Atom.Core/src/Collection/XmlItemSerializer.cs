#region using directives

using System;
using System.Xml;
using Atom.Core.Helpers;

#endregion

namespace Atom.Core.Collection
{
  /// <summary>
  /// Writes and reads the keys and values of the XML-serializable collections.
  /// </summary>
  internal static class XmlItemSerializer
  {
    private const string TypeAttribute = "type";
    private const string NilAttribute = "nil";

    /// <summary>
    /// Writes &lt;name&gt; holding value, with its type name when it is not exactly declaredType.
    /// </summary>
    public static void WriteTypedElement(XmlWriter writer, string name, object value, Type declaredType)
    {
      writer.WriteStartElement(name);
      if (value == null)
      {
        writer.WriteAttributeString(NilAttribute, "true");
      }
      else
      {
        Type type = value.GetType();
        if (type != declaredType)
        {
          writer.WriteAttributeString(TypeAttribute, type.FullName + ", " + type.Assembly.GetName().Name);
        }
        XmlSerializerHelper.Get(type).Serialize(writer, value);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Reads an element written by WriteTypedElement.
    /// </summary>
    public static object ReadTypedElement(XmlReader reader, string name, Type declaredType)
    {
      Type type = declaredType;
      string typeName = reader.GetAttribute(TypeAttribute);
      if (!string.IsNullOrEmpty(typeName))
      {
        type = Type.GetType(typeName, true);
      }
      bool isNil = reader.GetAttribute(NilAttribute) == "true";

      if (reader.IsEmptyElement)
      {
        reader.Read();
        return isNil || type.IsClass ? null : Activator.CreateInstance(type);
      }

      reader.ReadStartElement(name);
      reader.MoveToContent();
      object value = XmlSerializerHelper.Get(type).Deserialize(reader);
      reader.MoveToContent();
      reader.ReadEndElement();
      return value;
    }
  }
}
