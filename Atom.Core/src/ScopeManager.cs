#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Named scopes, e.g. to tell code-driven GUI changes from user ones:
  /// <c>using (ScopeManager.Instance.GetScope(id))</c> opens the scope, <c>HasScope(id)</c> tells whether it is open.
  /// Scopes nest: the scope closes when its last holder is disposed.
  /// </summary>
  public sealed class ScopeManager
  {
    private readonly Dictionary<string, int> _scopes = new Dictionary<string, int>(StringComparer.Ordinal);
    private readonly object _lock = new object();

    private ScopeManager()
    {
    }

    public static ScopeManager Instance { get; } = new ScopeManager();

    public bool HasScope(string scopeId)
    {
      lock (_lock)
      {
        return scopeId != null && _scopes.ContainsKey(scopeId);
      }
    }

    /// <summary>
    /// Opens (or re-enters) the scope; dispose the returned object to leave it.
    /// </summary>
    public IDisposable GetScope(string scopeId)
    {
      if (scopeId == null)
      {
        throw new ArgumentNullException(nameof(scopeId));
      }
      lock (_lock)
      {
        _scopes.TryGetValue(scopeId, out int count);
        _scopes[scopeId] = count + 1;
      }
      return new Scope(this, scopeId);
    }

    private void Release(string scopeId)
    {
      lock (_lock)
      {
        if (_scopes.TryGetValue(scopeId, out int count))
        {
          if (count <= 1)
          {
            _scopes.Remove(scopeId);
          }
          else
          {
            _scopes[scopeId] = count - 1;
          }
        }
      }
    }

    private sealed class Scope : IDisposable
    {
      private ScopeManager _owner;
      private readonly string _scopeId;

      public Scope(ScopeManager owner, string scopeId)
      {
        _owner = owner;
        _scopeId = scopeId;
      }

      public void Dispose()
      {
        _owner?.Release(_scopeId);
        _owner = null;
      }
    }
  }
}
