#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core.Validation
{
  /// <summary>
  /// Collects the errors found while checking specifications.
  /// </summary>
  public interface INotification
  {
    void AddError(string message);
  }

  /// <summary>
  /// Error list of a check; ErrorMessage joins them one per line.
  /// </summary>
  public class Notification : INotification
  {
    private readonly List<string> _errors = new List<string>();

    public void AddError(string message)
    {
      _errors.Add(message);
    }

    public string ErrorMessage => string.Join(Environment.NewLine, _errors);
  }

  /// <summary>
  /// Business rule on a T that can be combined with others: <c>a.And(b).IsSatisfiedBy(x)</c>.
  /// </summary>
  public abstract class CompositeSpecification<T>
  {
    public abstract bool IsSatisfiedBy(T obj);

    /// <summary>
    /// Satisfied when both are; both are always checked, so each adds its own errors.
    /// </summary>
    public CompositeSpecification<T> And(CompositeSpecification<T> other)
    {
      return new AndSpecification(this, other ?? throw new ArgumentNullException(nameof(other)));
    }

    private sealed class AndSpecification : CompositeSpecification<T>
    {
      private readonly CompositeSpecification<T> _left;
      private readonly CompositeSpecification<T> _right;

      public AndSpecification(CompositeSpecification<T> left, CompositeSpecification<T> right)
      {
        _left = left;
        _right = right;
      }

      public override bool IsSatisfiedBy(T obj)
      {
        bool left = _left.IsSatisfiedBy(obj);
        bool right = _right.IsSatisfiedBy(obj);
        return left && right;
      }
    }
  }
}
