#region using directives

using System;
using System.Windows.Forms;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Shows the wait cursor while an action runs; disposing restores the previous cursor.
  /// </summary>
  public sealed class DoActionScope : IDisposable
  {
    private readonly Cursor _previousCursor;
    private bool _disposed;

    public DoActionScope()
    {
      _previousCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
    }

    public void Dispose()
    {
      if (!_disposed)
      {
        _disposed = true;
        Cursor.Current = _previousCursor ?? Cursors.Default;
      }
    }
  }
}
