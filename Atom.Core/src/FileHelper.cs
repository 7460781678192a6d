#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// File helpers.
  /// </summary>
  public static class FileHelper
  {
    /// <summary>
    /// Copies a file after checking the source exists; the target folder is created when missing.
    /// </summary>
    public static void FileCopyWithCheck(string sourceFileName, string destFileName, bool overwrite)
    {
      if (!File.Exists(sourceFileName))
      {
        throw new FileNotFoundException("File to copy not found: " + sourceFileName, sourceFileName);
      }
      string directory = Path.GetDirectoryName(Path.GetFullPath(destFileName));
      if (!string.IsNullOrEmpty(directory))
      {
        Directory.CreateDirectory(directory);
      }
      File.Copy(sourceFileName, destFileName, overwrite);
    }

    /// <summary>
    /// Replaces the characters that a file name cannot hold with '_'.
    /// </summary>
    public static string CleanFileName(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        return fileName ?? string.Empty;
      }
      char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
      return new string(fileName.Select(c => Array.IndexOf(invalid, c) >= 0 ? '_' : c).ToArray());
    }

    /// <summary>
    /// Files matching <paramref name="searchPattern"/> in a folder and its sub-folders; folders that
    /// cannot be read are skipped.
    /// </summary>
    public static IEnumerable<string> GetFilesRecursive(string rootPath, string searchPattern)
    {
      var result = new List<string>();
      var folders = new Stack<string>();
      if (Directory.Exists(rootPath))
      {
        folders.Push(rootPath);
      }
      while (folders.Count > 0)
      {
        string folder = folders.Pop();
        try
        {
          result.AddRange(Directory.GetFiles(folder, searchPattern));
          foreach (string subFolder in Directory.GetDirectories(folder))
          {
            folders.Push(subFolder);
          }
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch (IOException)
        {
        }
      }
      return result;
    }
  }
}
