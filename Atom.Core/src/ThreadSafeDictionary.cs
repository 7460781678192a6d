#region using directives

using System.Collections.Generic;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Dictionary whose every operation holds one lock. Values returns a snapshot, safe to enumerate
  /// while other threads change the dictionary.
  /// </summary>
  public class ThreadSafeDictionary<TKey, TValue>
  {
    private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
    private readonly object _lock = new object();

    public int Count
    {
      get
      {
        lock (_lock)
        {
          return _items.Count;
        }
      }
    }

    public IEnumerable<TValue> Values
    {
      get
      {
        lock (_lock)
        {
          return new List<TValue>(_items.Values);
        }
      }
    }

    /// <summary>
    /// Adds the entry unless the key is present or the dictionary already holds <paramref name="maxCount"/>
    /// entries (0 or less: no limit). Returns whether it was added.
    /// </summary>
    public bool Add(TKey key, TValue value, int maxCount)
    {
      lock (_lock)
      {
        if (_items.ContainsKey(key) || (maxCount > 0 && _items.Count >= maxCount))
        {
          return false;
        }
        _items.Add(key, value);
        return true;
      }
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
      lock (_lock)
      {
        return _items.TryGetValue(key, out value);
      }
    }

    public bool ContainsKey(TKey key)
    {
      lock (_lock)
      {
        return _items.ContainsKey(key);
      }
    }

    public bool Remove(TKey key)
    {
      lock (_lock)
      {
        return _items.Remove(key);
      }
    }

    public void Clear()
    {
      lock (_lock)
      {
        _items.Clear();
      }
    }
  }
}
