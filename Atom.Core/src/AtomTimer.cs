#region using directives

using System;
using System.Threading;
using NLog;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Work done on each tick of an AtomTimer, with the guard that allows it.
  /// </summary>
  public class TimerAction
  {
    public TimerAction(Action action, Func<bool> canExecute = null)
    {
      Action = action ?? throw new ArgumentNullException(nameof(action));
      CanExecute = canExecute;
    }

    public Action Action { get; }

    public Func<bool> CanExecute { get; }
  }

  /// <summary>
  /// Periodic timer on the thread pool. Ticks never overlap: a tick that comes while the previous
  /// one still runs is skipped. The action runs only when the guard returns true; its exceptions are logged.
  /// </summary>
  public class AtomTimer : IDisposable
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly TimerAction _timerAction;
    private readonly object _lock = new object();
    private Timer _timer;
    private Func<bool> _guard;
    private int _running;
    private int _interval;

    /// <param name="interval">Milliseconds between ticks.</param>
    public AtomTimer(int interval, TimerAction timerAction)
    {
      _interval = interval;
      _timerAction = timerAction ?? throw new ArgumentNullException(nameof(timerAction));
      _guard = timerAction.CanExecute;
    }

    /// <summary>
    /// Milliseconds between ticks; a running timer takes the new value at once.
    /// </summary>
    public int Interval
    {
      get => _interval;
      set
      {
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException(nameof(value), "The interval must be positive.");
        }
        lock (_lock)
        {
          _interval = value;
          _timer?.Change(value, value);
        }
      }
    }

    /// <summary>
    /// Starts (or restarts) the timer; <paramref name="canExecute"/> replaces the guard when given.
    /// </summary>
    public void Start(Func<bool> canExecute = null)
    {
      lock (_lock)
      {
        if (canExecute != null)
        {
          _guard = canExecute;
        }
        _timer?.Dispose();
        _timer = new Timer(OnTick, null, _interval, _interval);
      }
    }

    public void Stop()
    {
      lock (_lock)
      {
        _timer?.Dispose();
        _timer = null;
      }
    }

    public void Dispose()
    {
      Stop();
    }

    private void OnTick(object state)
    {
      if (Interlocked.Exchange(ref _running, 1) == 1)
      {
        return;
      }
      try
      {
        Func<bool> guard = _guard;
        if (guard == null || guard())
        {
          _timerAction.Action();
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "AtomTimer: the timer action failed.");
      }
      finally
      {
        Interlocked.Exchange(ref _running, 0);
      }
    }
  }

  /// <summary>
  /// Value shared between threads, read and written under a lock.
  /// </summary>
  public class LockSyncValue<T>
  {
    private readonly object _lock = new object();
    private T _value;

    public T Value
    {
      get
      {
        lock (_lock)
        {
          return _value;
        }
      }
      set
      {
        lock (_lock)
        {
          _value = value;
        }
      }
    }
  }
}
