namespace LapMonitor.Resources
{
    /// <summary>
    /// LapMonitor.Resources holds no public type; it is still imported by callers (PresenterAlarm).
    /// </summary>
    internal static class ResourcesNamespace
    {
    }
}
