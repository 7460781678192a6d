#region using directives

using System;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Kind of a Result.
  /// </summary>
  public enum ResultType
  {
    Successful,
    Failed
  }

  /// <summary>
  /// Outcome of an operation: success, or failure with an error message.
  /// </summary>
  public class Result
  {
    protected Result(bool isSuccess, string errorMsg)
    {
      IsSuccess = isSuccess;
      ErrorMsg = isSuccess ? string.Empty : errorMsg ?? string.Empty;
    }

    public bool IsSuccess { get; }

    public bool IsFailure => !IsSuccess;

    public ResultType Type => IsSuccess ? ResultType.Successful : ResultType.Failed;

    /// <summary>
    /// Error message of a failure, empty on success.
    /// </summary>
    public string ErrorMsg { get; }

    public static Result Ok()
    {
      return new Result(true, null);
    }

    public static Result Fail(string errorMsg)
    {
      return new Result(false, errorMsg);
    }

    public static Result<T> Ok<T>(T value)
    {
      return new Result<T>(value, true, null);
    }

    public static Result<T> Fail<T>(string errorMsg)
    {
      return new Result<T>(default, false, errorMsg);
    }

    public override string ToString()
    {
      return IsSuccess ? "Ok" : "Fail: " + ErrorMsg;
    }
  }

  /// <summary>
  /// Result carrying a value on success.
  /// </summary>
  public class Result<T> : Result
  {
    private readonly T _value;

    protected internal Result(T value, bool isSuccess, string errorMsg)
      : base(isSuccess, errorMsg)
    {
      _value = value;
    }

    /// <summary>
    /// Value of a success. Reading it on a failure throws.
    /// </summary>
    public T Value
    {
      get
      {
        if (IsFailure)
        {
          throw new InvalidOperationException("A failed result has no value: " + ErrorMsg);
        }
        return _value;
      }
    }
  }
}
