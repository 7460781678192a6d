/*
 * Column order of the lap filter grid, starting with Channel at 0.
 */
namespace LapMonitor.IViews;

public enum LapFilterColumn
{
    Channel,
    In,
    Out,
    Test,
    Time,
    Value,
    MinValue,
    MaxValue,
    Laps,
    Opposite
}
