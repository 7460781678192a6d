#region using directives

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace Atom.Core.Helpers
{
  /// <summary>
  /// XmlSerializer plumbing shared by the XML persistence types of Atom.Core.
  /// </summary>
  internal static class XmlSerializerHelper
  {
    private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

    public static XmlSerializer Get(Type type)
    {
      return Serializers.GetOrAdd(type, t => new XmlSerializer(t));
    }

    public static string Serialize(object value)
    {
      var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
      using (var text = new StringWriter())
      using (var writer = XmlWriter.Create(text, settings))
      {
        Get(value.GetType()).Serialize(writer, value);
        writer.Flush();
        return text.ToString();
      }
    }

    public static object Deserialize(string xml, Type type)
    {
      using (var reader = new StringReader(xml))
      {
        return Get(type).Deserialize(reader);
      }
    }

    /// <summary>
    /// Copies an object by writing it to XML and reading it back as its own type.
    /// </summary>
    public static T DeepCopy<T>(T value) where T : class
    {
      if (value == null)
      {
        return null;
      }
      return (T)Deserialize(Serialize(value), value.GetType());
    }
  }
}
