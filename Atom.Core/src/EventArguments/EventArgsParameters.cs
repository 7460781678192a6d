#region using directives

using System;

#endregion

namespace Atom.Core.EventArguments
{
  /// <summary>
  /// Event data with one value.
  /// </summary>
  public class EventArgsOneParameter<T> : EventArgs
  {
    public EventArgsOneParameter(T arg)
    {
      Arg = arg;
    }

    public T Arg { get; }
  }

  /// <summary>
  /// Event data with one value, which handlers can cancel.
  /// </summary>
  public class EventArgsOneParameterCancellable<T> : EventArgsOneParameter<T>
  {
    public EventArgsOneParameterCancellable(T arg)
      : base(arg)
    {
    }

    public bool Cancelled { get; set; }
  }

  /// <summary>
  /// Event data with two values.
  /// </summary>
  public class EventArgsTwoParameters<T1, T2> : EventArgs
  {
    public EventArgsTwoParameters(T1 firstArg, T2 secondArg)
    {
      FirstArg = firstArg;
      SecondArg = secondArg;
    }

    public T1 FirstArg { get; }

    public T2 SecondArg { get; }
  }

  /// <summary>
  /// Event data with three values.
  /// </summary>
  public class EventArgsThreeParameters<T1, T2, T3> : EventArgs
  {
    public EventArgsThreeParameters(T1 firstArg, T2 secondArg, T3 thirdArg)
    {
      FirstArg = firstArg;
      SecondArg = secondArg;
      ThirddArg = thirdArg;
    }

    public T1 FirstArg { get; }

    public T2 SecondArg { get; }

    public T3 ThirddArg { get; }
  }

  /// <summary>
  /// Event data carrying an object, e.g. the control that raised it.
  /// </summary>
  public class ObjectEventArgs : EventArgs
  {
    public ObjectEventArgs(object obj)
    {
      Obj = obj;
    }

    public object Obj { get; }
  }
}
