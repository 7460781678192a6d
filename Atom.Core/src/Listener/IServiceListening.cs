#region using directives

using System;
using Atom.Core.EventArguments;

#endregion

namespace Atom.Core.Listener
{
  /// <summary>
  /// Source of log lines ("timestamp;level;message") for a log view.
  /// </summary>
  public interface IServiceListening
  {
    /// <summary>
    /// Raised for each new line.
    /// </summary>
    event EventHandler<EventArgsOneParameter<string>> LogAdded;

    /// <summary>
    /// Lines kept so far, oldest first.
    /// </summary>
    string[] ReadOldLogs();

    /// <summary>
    /// Forgets the kept lines.
    /// </summary>
    void Flush();
  }
}
