#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NLog;

#endregion

namespace Atom.Core.FileWatcher
{
  /// <summary>
  /// Watches the files matching Filter in the folder Path: a FileSystemWatcher gives the changes at once,
  /// and a poll every few seconds compares the files (names, sizes, write times, as NotifyFilter says)
  /// to catch what the watcher misses, e.g. on network shares. Changes go to the handlers given to
  /// AddChangedWatcher, with the FileSystemWatcher as sender. When the folder cannot be reached,
  /// OnIsAliveError is raised with a message, and with an empty message once it is back.
  /// </summary>
  public class WatchFileChangedWithPolling : IDisposable
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly int _pollingInterval;
    private readonly object _lock = new object();
    private readonly List<FileSystemEventHandler> _handlers = new List<FileSystemEventHandler>();
    private Dictionary<string, FileState> _snapshot = new Dictionary<string, FileState>(StringComparer.OrdinalIgnoreCase);
    private FileSystemWatcher _watcher;
    private Timer _timer;
    private int _generation;
    private int _polling;
    private bool _isAlive = true;
    private bool _disposed;

    /// <param name="pollingInterval">Milliseconds between two polls.</param>
    public WatchFileChangedWithPolling(int pollingInterval)
    {
      _pollingInterval = pollingInterval > 0 ? pollingInterval : 10000;
    }

    /// <summary>
    /// Raised with an error message when the folder cannot be reached, and with an empty text when it can again.
    /// </summary>
    public event EventHandler<string> OnIsAliveError;

    /// <summary>
    /// Folder watched.
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// File name or pattern watched in Path, e.g. "report.csv" or "*".
    /// </summary>
    public string Filter { get; set; } = "*";

    /// <summary>
    /// Full path of the watched file, kept for the caller (empty when a pattern is watched).
    /// </summary>
    public string FullPath { get; set; }

    public NotifyFilters NotifyFilter { get; set; } = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;

    public void AddChangedWatcher(FileSystemEventHandler handler)
    {
      if (handler == null)
      {
        throw new ArgumentNullException(nameof(handler));
      }
      lock (_lock)
      {
        _handlers.Add(handler);
      }
    }

    /// <summary>
    /// Starts (or restarts) watching. Fails when Path is not set or the folder does not exist.
    /// </summary>
    public Result StartWatcher()
    {
      if (_disposed)
      {
        return Result.Fail("The watcher is disposed.");
      }
      if (string.IsNullOrWhiteSpace(Path))
      {
        return Result.Fail("No monitoring directory is set.");
      }
      if (!Directory.Exists(Path))
      {
        return Result.Fail("Could not find monitoring directory: " + Path);
      }

      StopWatcher();
      lock (_lock)
      {
        _generation++;
        _snapshot = TakeSnapshot();
        _isAlive = true;
        _watcher = CreateWatcher();
        _timer = new Timer(Poll, _generation, _pollingInterval, _pollingInterval);
      }
      return Result.Ok();
    }

    /// <summary>
    /// Stops watching; no event is raised afterwards.
    /// </summary>
    public void StopWatcher()
    {
      FileSystemWatcher watcher;
      Timer timer;
      lock (_lock)
      {
        _generation++;
        watcher = _watcher;
        timer = _timer;
        _watcher = null;
        _timer = null;
      }
      timer?.Dispose();
      if (watcher != null)
      {
        watcher.EnableRaisingEvents = false;
        watcher.Dispose();
      }
    }

    public void Dispose()
    {
      StopWatcher();
      _disposed = true;
    }

    #region watching

    private FileSystemWatcher CreateWatcher()
    {
      var watcher = new FileSystemWatcher(Path, string.IsNullOrEmpty(Filter) ? "*" : Filter)
      {
        NotifyFilter = NotifyFilter,
        IncludeSubdirectories = false
      };
      int generation = _generation;
      watcher.Changed += (sender, e) => OnWatcherEvent(generation, e);
      watcher.Created += (sender, e) => OnWatcherEvent(generation, e);
      watcher.Deleted += (sender, e) => OnWatcherEvent(generation, e);
      watcher.Renamed += (sender, e) => OnWatcherEvent(generation, e);
      watcher.Error += (sender, e) => Logger.Warn("File watcher error on '{0}': {1}", Path, e.GetException()?.Message);
      try
      {
        watcher.EnableRaisingEvents = true;
      }
      catch (Exception ex)
      {
        // Polling alone keeps watching.
        Logger.Warn("File watcher not available on '{0}', polling only: {1}", Path, ex.Message);
      }
      return watcher;
    }

    private void OnWatcherEvent(int generation, FileSystemEventArgs e)
    {
      FileSystemWatcher sender;
      lock (_lock)
      {
        if (generation != _generation || _watcher == null)
        {
          return;
        }
        sender = _watcher;
        try
        {
          _snapshot = TakeSnapshot();
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
          // The next poll reports an unreachable folder.
        }
      }
      Raise(sender, e);
    }

    private void Poll(object state)
    {
      if (Interlocked.Exchange(ref _polling, 1) == 1)
      {
        return;
      }
      try
      {
        PollOnce((int)state);
      }
      catch (Exception ex)
      {
        Logger.Warn("File polling failed on '{0}': {1}", Path, ex.Message);
      }
      finally
      {
        Interlocked.Exchange(ref _polling, 0);
      }
    }

    private void PollOnce(int generation)
    {
      string aliveMessage = null;
      var changes = new List<FileSystemEventArgs>();
      FileSystemWatcher sender;
      lock (_lock)
      {
        if (generation != _generation || _watcher == null)
        {
          return;
        }
        sender = _watcher;

        bool alive = Directory.Exists(Path);
        if (alive != _isAlive)
        {
          _isAlive = alive;
          aliveMessage = alive ? string.Empty : "Monitoring directory is not reachable: " + Path;
        }

        if (alive)
        {
          Dictionary<string, FileState> current = TakeSnapshot();
          CompareSnapshots(_snapshot, current, changes);
          _snapshot = current;
          if (aliveMessage != null)
          {
            // The folder is back: the system watcher has to be made again.
            sender.Dispose();
            _watcher = CreateWatcher();
            sender = _watcher;
          }
        }
      }

      if (aliveMessage != null)
      {
        OnIsAliveError?.Invoke(this, aliveMessage);
      }
      foreach (FileSystemEventArgs change in changes)
      {
        lock (_lock)
        {
          if (generation != _generation)
          {
            return;
          }
        }
        Raise(sender, change);
      }
    }

    private void Raise(object sender, FileSystemEventArgs e)
    {
      FileSystemEventHandler[] handlers;
      lock (_lock)
      {
        handlers = _handlers.ToArray();
      }
      foreach (FileSystemEventHandler handler in handlers)
      {
        try
        {
          handler(sender, e);
        }
        catch (Exception ex)
        {
          // Events come on pool threads, where an exception would end the program.
          Logger.Error(ex, "File change handler failed for '{0}'.", e.FullPath);
        }
      }
    }

    #endregion

    #region snapshot

    private Dictionary<string, FileState> TakeSnapshot()
    {
      var snapshot = new Dictionary<string, FileState>(StringComparer.OrdinalIgnoreCase);
      foreach (string file in Directory.GetFiles(Path, string.IsNullOrEmpty(Filter) ? "*" : Filter))
      {
        var info = new FileInfo(file);
        snapshot[info.Name] = new FileState(info.Exists ? info.Length : -1, info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue);
      }
      return snapshot;
    }

    private void CompareSnapshots(Dictionary<string, FileState> previous, Dictionary<string, FileState> current, List<FileSystemEventArgs> changes)
    {
      bool names = (NotifyFilter & NotifyFilters.FileName) != 0;
      bool size = (NotifyFilter & NotifyFilters.Size) != 0;
      bool lastWrite = (NotifyFilter & NotifyFilters.LastWrite) != 0;

      foreach (KeyValuePair<string, FileState> file in current)
      {
        if (!previous.TryGetValue(file.Key, out FileState before))
        {
          if (names)
          {
            changes.Add(new FileSystemEventArgs(WatcherChangeTypes.Created, Path, file.Key));
          }
        }
        else if ((size && before.Length != file.Value.Length) || (lastWrite && before.LastWriteUtc != file.Value.LastWriteUtc))
        {
          changes.Add(new FileSystemEventArgs(WatcherChangeTypes.Changed, Path, file.Key));
        }
      }
      if (names)
      {
        foreach (string name in previous.Keys)
        {
          if (!current.ContainsKey(name))
          {
            changes.Add(new FileSystemEventArgs(WatcherChangeTypes.Deleted, Path, name));
          }
        }
      }
    }

    private readonly struct FileState
    {
      public FileState(long length, DateTime lastWriteUtc)
      {
        Length = length;
        LastWriteUtc = lastWriteUtc;
      }

      public long Length { get; }

      public DateTime LastWriteUtc { get; }
    }

    #endregion
  }
}
