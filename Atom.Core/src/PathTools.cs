#region using directives

using System;
using System.IO;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Which system folder holds the application data.
  /// </summary>
  public enum AppDataDirectoryType
  {
    /// <summary>%APPDATA% (roaming profile).</summary>
    Roaming,
    /// <summary>%LOCALAPPDATA%.</summary>
    Local,
    /// <summary>%PROGRAMDATA%, shared by all users.</summary>
    Common
  }

  /// <summary>
  /// Path helpers. Application data lives in &lt;system folder&gt;\&lt;manufacturer&gt;\&lt;application name&gt;.
  /// </summary>
  public static class PathTools
  {
    private static string _appName;
    private static string _appManufacturer;
    private static AppDataDirectoryType _appDataDirectoryType = AppDataDirectoryType.Roaming;

    public static void SetAppName(string appName)
    {
      _appName = appName;
    }

    public static void SetAppManufacturer(string manufacturer)
    {
      _appManufacturer = manufacturer;
    }

    public static void SetAppDataDirectoryType(AppDataDirectoryType type)
    {
      _appDataDirectoryType = type;
    }

    /// <summary>
    /// Path of <paramref name="name"/> in the application data folder chosen by SetAppDataDirectoryType.
    /// The application folder is created when missing.
    /// </summary>
    public static string GetApplicationDataPath(string name)
    {
      Environment.SpecialFolder folder = _appDataDirectoryType switch
      {
        AppDataDirectoryType.Local => Environment.SpecialFolder.LocalApplicationData,
        AppDataDirectoryType.Common => Environment.SpecialFolder.CommonApplicationData,
        _ => Environment.SpecialFolder.ApplicationData
      };
      return BuildAppPath(folder, name, false);
    }

    /// <summary>
    /// Path of <paramref name="name"/> in the local application data folder.
    /// With <paramref name="isFolder"/> the path itself is created as a folder, otherwise only its parent.
    /// </summary>
    public static string GetApplicationLocalAppDataPath(string name, bool isFolder = false)
    {
      return BuildAppPath(Environment.SpecialFolder.LocalApplicationData, name, isFolder);
    }

    /// <summary>
    /// Full path of a path given relative to the application folder.
    /// </summary>
    public static string GetFullPathFromApplication(string relativePath)
    {
      return Path.GetFullPath(ConcatPath(AppDomain.CurrentDomain.BaseDirectory, relativePath));
    }

    /// <summary>
    /// Joins two path parts with one separator, whatever separators they end or start with.
    /// </summary>
    public static string ConcatPath(string path1, string path2)
    {
      if (string.IsNullOrEmpty(path1))
      {
        return path2 ?? string.Empty;
      }
      if (string.IsNullOrEmpty(path2))
      {
        return path1;
      }
      char[] separators = { '\\', '/' };
      return path1.TrimEnd(separators) + Path.DirectorySeparatorChar + path2.TrimStart(separators);
    }

    /// <summary>
    /// Copies a folder's files to another folder, created when missing.
    /// </summary>
    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwrite)
    {
      var dir = new DirectoryInfo(sourceDirName);
      if (!dir.Exists)
      {
        throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
      }

      Directory.CreateDirectory(destDirName);
      foreach (FileInfo file in dir.GetFiles())
      {
        file.CopyTo(Path.Combine(destDirName, file.Name), overwrite);
      }

      if (copySubDirs)
      {
        foreach (DirectoryInfo subDir in dir.GetDirectories())
        {
          DirectoryCopy(subDir.FullName, Path.Combine(destDirName, subDir.Name), true, overwrite);
        }
      }
    }

    /// <summary>
    /// True when the file can be opened for writing (it is created for the test when missing, then removed).
    /// </summary>
    public static bool CheckIfFileCanBeWrite(string filePath)
    {
      if (string.IsNullOrWhiteSpace(filePath))
      {
        return false;
      }
      bool existed = File.Exists(filePath);
      try
      {
        using (new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
        {
        }
        if (!existed)
        {
          File.Delete(filePath);
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private static string BuildAppPath(Environment.SpecialFolder folder, string name, bool isFolder)
    {
      string appFolder = Environment.GetFolderPath(folder, Environment.SpecialFolderOption.Create);
      if (!string.IsNullOrEmpty(_appManufacturer))
      {
        appFolder = Path.Combine(appFolder, _appManufacturer);
      }
      if (!string.IsNullOrEmpty(_appName))
      {
        appFolder = Path.Combine(appFolder, _appName);
      }

      string path = string.IsNullOrEmpty(name) ? appFolder : ConcatPath(appFolder, name);
      Directory.CreateDirectory(isFolder ? path : Path.GetDirectoryName(path));
      return path;
    }
  }
}
