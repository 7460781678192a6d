#region using directives

using System;
using System.IO;
using System.Xml.Serialization;
using Atom.Core.Helpers;

#endregion

namespace Atom.Core.Data
{
  /// <summary>
  /// Object stored in an XML file (XmlSerializer). Writing goes through a temporary file, so a
  /// failed write leaves the previous file whole. With <c>lockFile</c> the file stays open, and
  /// locked for other programs, from the first Read or Write until Dispose.
  /// </summary>
  public class FileXml<T> : IDisposable where T : class
  {
    private readonly bool _lockFile;
    private FileStream _lockStream;

    public FileXml(bool lockFile)
    {
      _lockFile = lockFile;
    }

    public string FilePath { get; set; }

    /// <summary>
    /// Object read from the file, or null when the file does not exist or is empty.
    /// </summary>
    public T Read()
    {
      CheckPath();
      if (_lockFile)
      {
        FileStream stream = GetLockStream();
        if (stream.Length == 0)
        {
          return null;
        }
        stream.Position = 0;
        return (T)XmlSerializerHelper.Get(typeof(T)).Deserialize(stream);
      }

      if (!File.Exists(FilePath) || new FileInfo(FilePath).Length == 0)
      {
        return null;
      }
      using (var stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        return (T)XmlSerializerHelper.Get(typeof(T)).Deserialize(stream);
      }
    }

    public void Write(T value)
    {
      CheckPath();
      XmlSerializer serializer = XmlSerializerHelper.Get(typeof(T));
      if (_lockFile)
      {
        FileStream stream = GetLockStream();
        var buffer = new MemoryStream();
        serializer.Serialize(buffer, value);
        stream.SetLength(0);
        buffer.Position = 0;
        buffer.CopyTo(stream);
        stream.Flush(true);
        return;
      }

      string directory = Path.GetDirectoryName(Path.GetFullPath(FilePath));
      Directory.CreateDirectory(directory);
      string tempPath = FilePath + ".tmp";
      using (var stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        serializer.Serialize(stream, value);
      }
      if (File.Exists(FilePath))
      {
        File.Replace(tempPath, FilePath, null);
      }
      else
      {
        File.Move(tempPath, FilePath);
      }
    }

    public void Dispose()
    {
      _lockStream?.Dispose();
      _lockStream = null;
    }

    private FileStream GetLockStream()
    {
      if (_lockStream == null)
      {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
        _lockStream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
      }
      return _lockStream;
    }

    private void CheckPath()
    {
      if (string.IsNullOrWhiteSpace(FilePath))
      {
        throw new InvalidOperationException("FilePath is not set.");
      }
    }
  }
}
