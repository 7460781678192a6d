namespace LapMonitor.StaticData
{
    public enum AxisType
    {
        None = 0,
        Laps = 1,
        TimeOfTheDay = 2,
        SortByLap = 3,
        SortByRun = 4
    }

    public enum GraphSymbolType
    {
        None = 0,
        Circle = 1,
        Square = 2,
        Diamond = 3,
        Triangle = 4
    }

    public enum LanguageApp
    {
        fr = 0,
        en = 1
    }

    public enum LapMonitorPermissions
    {
        CanAccessAlarms,
        CanAccessFilters,
        CanAccessMonitoring,
        CanShareProjects,
        CanAccessTags,
        CanAccessReports,
        CanAccessWebApi,
        CanAccessFullLapSelection
    }

    public enum LapSelectionDisplayMode
    {
        None = 0,
        Session = 1,
        Channel = 2,
        Alarm = 3
    }

    public enum LapStatus
    {
        Normal = 0,
        Maintenance = 1,
        SafetyCar = 2
    }

    public enum ReComputeReason
    {
        LapChanged = 0,
        RunChanged = 1,
        SessionChanged = 2
    }

    public enum RegressionType
    {
        None = 0,
        Linear = 1,
        Polynomial = 2
    }

    public enum TelemetryFileFormat
    {
        Atlas = 0,
        Motec = 1,
        PiToolbox = 2,
        [System.ComponentModel.Browsable(false)]
        SessionResume = 3,
        Wintax = 4
    }
}
