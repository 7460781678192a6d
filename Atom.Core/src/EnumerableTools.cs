#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Sequence helpers.
  /// </summary>
  public static class EnumerableTools
  {
    /// <summary>
    /// True when the sequence is null or has no element.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
    {
      if (source == null)
      {
        return true;
      }
      if (source is ICollection<T> collection)
      {
        return collection.Count == 0;
      }
      if (source is System.Collections.ICollection plain)
      {
        return plain.Count == 0;
      }
      using (IEnumerator<T> enumerator = source.GetEnumerator())
      {
        return !enumerator.MoveNext();
      }
    }

    /// <summary>
    /// True when the (non-generic) collection is null or has no element.
    /// </summary>
    public static bool IsNullOrEmpty(this System.Collections.IEnumerable source)
    {
      if (source == null)
      {
        return true;
      }
      if (source is System.Collections.ICollection collection)
      {
        return collection.Count == 0;
      }
      System.Collections.IEnumerator enumerator = source.GetEnumerator();
      try
      {
        return !enumerator.MoveNext();
      }
      finally
      {
        (enumerator as IDisposable)?.Dispose();
      }
    }

    /// <summary>
    /// Walks a tree depth first: each item, then its children (null children are skipped).
    /// </summary>
    public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childrenSelector)
    {
      if (source == null)
      {
        yield break;
      }
      var stack = new Stack<IEnumerator<T>>();
      stack.Push(source.GetEnumerator());
      try
      {
        while (stack.Count > 0)
        {
          IEnumerator<T> current = stack.Peek();
          if (!current.MoveNext())
          {
            current.Dispose();
            stack.Pop();
            continue;
          }
          T item = current.Current;
          yield return item;
          IEnumerable<T> children = item == null ? null : childrenSelector(item);
          if (children != null)
          {
            stack.Push(children.GetEnumerator());
          }
        }
      }
      finally
      {
        while (stack.Count > 0)
        {
          stack.Pop().Dispose();
        }
      }
    }

    /// <summary>
    /// Index of the first item matching <paramref name="match"/>, or -1.
    /// </summary>
    public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
    {
      if (match == null)
      {
        throw new ArgumentNullException(nameof(match));
      }
      if (list == null)
      {
        return -1;
      }
      for (int i = 0; i < list.Count; i++)
      {
        if (match(list[i]))
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Deconstruction of a key/value pair (<c>foreach (var (key, value) in dictionary)</c>), which net48 lacks.
    /// </summary>
    public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
    {
      key = pair.Key;
      value = pair.Value;
    }
  }
}
