namespace LapMonitor.IViews;

public enum ExcludedLapType
{
    /// <summary>
    /// In is 0, so it is the default value of this type.
    /// </summary>
    In = 0,
    Out,
    Test,
    Time,
    // The names PresenterLapFilter uses.
    InRange = In,
    OutOfRange = Out,
    TimeOutOfBound = Time,
}
