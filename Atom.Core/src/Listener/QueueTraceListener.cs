/*
 * Trace listener that keeps a rolling history of recent lines and raises LogAdded for each
 * completed line. Write calls gather text into a pending buffer that the next WriteLine completes;
 * the finished line is queued, trimmed to Capacity and then announced. One lock guards the queue
 * and the buffer, and the event is raised outside it.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Atom.Core.EventArguments;

#endregion

namespace Atom.Core.Listener
{
  /// <summary>
  /// Trace listener that keeps the last lines written to System.Diagnostics.Trace and raises LogAdded
  /// for each. It adds itself to Trace.Listeners when created; NLog feeds it through a "Trace" target
  /// whose layout is "${longdate};${level};${message}".
  /// </summary>
  public class QueueTraceListener : TraceListener, IServiceListening
  {
    /// <summary>
    /// Number of lines kept.
    /// </summary>
    private const int Capacity = 2000;

    private readonly Queue<string> _lines = new Queue<string>();
    /// <summary>
    /// Text from Write calls waiting for the WriteLine that ends the line.
    /// </summary>
    private readonly StringBuilder _pending = new StringBuilder();
    private readonly object _lock = new object();

    public QueueTraceListener()
      : base(nameof(QueueTraceListener))
    {
      // Registration here means each new instance receives Trace output until it is disposed.
      Trace.Listeners.Add(this);
    }

    public event EventHandler<EventArgsOneParameter<string>> LogAdded;

    public string[] ReadOldLogs()
    {
      lock (_lock)
      {
        return _lines.ToArray();
      }
    }

    /// <summary>
    /// Discards the history and any unfinished line instead of pushing output anywhere.
    /// </summary>
    public override void Flush()
    {
      lock (_lock)
      {
        _lines.Clear();
        _pending.Clear();
      }
    }

    public override void Write(string message)
    {
      lock (_lock)
      {
        _pending.Append(message);
      }
    }

    public override void WriteLine(string message)
    {
      string line;
      lock (_lock)
      {
        // The pending text and the message form one line, and the buffer is emptied under the same
        // lock so that no other thread can add text between the two steps.
        line = _pending.Append(message).ToString();
        _pending.Clear();
      }
      // Called after the lock is released; AddLine takes the lock again itself.
      AddLine(line);
    }

    public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
    {
      // With no Filter set, every event is kept.
      if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
      {
        WriteLine(message);
      }
    }

    public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
    {
      if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
      {
        // Formatting is skipped when there are no arguments, so braces in a plain message do not
        // throw.
        WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
      }
    }

    public override void Fail(string message, string detailMessage)
    {
      WriteLine(string.IsNullOrEmpty(detailMessage) ? message : message + " " + detailMessage);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Unregistering here stops Trace from writing to a disposed listener.
        Trace.Listeners.Remove(this);
      }
      base.Dispose(disposing);
    }

    private void AddLine(string line)
    {
      if (line == null)
      {
        return;
      }
      lock (_lock)
      {
        _lines.Enqueue(line);
        // The oldest lines are dropped first once more than Capacity lines are held.
        while (_lines.Count > Capacity)
        {
          _lines.Dequeue();
        }
      }
      // Raised outside the lock so that a handler can call ReadOldLogs without blocking; handlers
      // run on the thread that wrote the line.
      LogAdded?.Invoke(this, new EventArgsOneParameter<string>(line));
    }
  }
}
