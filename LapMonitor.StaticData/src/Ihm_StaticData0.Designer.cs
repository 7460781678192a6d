namespace LapMonitor.StaticData
{
    public enum AxisType
    {
        None = 0,
        Laps = 1,
        TimeOfTheDay = 2,
        Time = 5, Date = 6, Timestamp = 7, LapNumber = 8, AllLaps = 9, Run = 10, XY = 11, XYTimeOfTheDay = 12,
        CrossLap = 13, CrossTime = 14, CrossTimeOfTheDay = 15, XMilliSecondFromFileBorn = 16,
        Lap = Laps, LAP = Laps, TIME = Time, SortLaps = SortByLap, SESSION = SortByLap, Loop = SortByLap,
        SortLapsByRuns = SortByRun, SESSION_DIVIDE = SortByRun, LoopLap = SortByRun,
        SortByLap = 3,
        SortByRun = 4
    }

    public enum GraphSymbolType
    {
        None = 0,
        Circle = 1,
        Square = 2,
        Diamond = 3,
        Dot = 5, XCross = 6,
        Triangle = 4
    }

    public enum LanguageApp
    {
        fr = 0,
        English = en,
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
        ANALYSIS, Alarm, AlarmConfiguration, AlarmTool, Base, CustomAnalyse, Database, ExportLapGraph, FeatureLapFilter, Filters,
        InMapPlotEnabled, ManageDesigns, ManageMultiSessions, ModifyAppConfig, ModifyProjectConfig, Monitoring, MultiMonitor,
        NewAlarmAndGraph, NewSurveillance, Print, PrintView, ProjectBrowser, QuickMenu, ShowAlarmViewer, SomeOptionsEnabled,
        Surveillance, Tag, TagFilter, WriteProjectAccess,
        CanAccessFullLapSelection
    }

    public enum LapSelectionDisplayMode
    {
        None = 0,
        Session = 1,
        Channel = 2,
        Automatic = 4, Compass = 7, Zone = 8, OnlyOneAlarm = 17,
        Lap = Session, AllChannels = Session, AllSessions = Session,
        ChannelAlarm = Channel, ChannelMode = Channel, Datasources = Channel, LapValidation = Channel,
        AlarmMode = Alarm, Channels = Alarm, AlarmValidation = Alarm,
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
        LapUsedByUser = LapChanged, RunUsedByUser = RunChanged, SessionUsedByUser = SessionChanged, ProjectChanged = 6, ReDecodeFiles = 7,
        SessionChanged = 2
    }

    public enum RegressionType
    {
        None = 0,
        Linear = 1,
        LINEAR = Linear, POLYNOMIAL = Polynomial,
        Polynomial = 2
    }

    public enum TelemetryFileFormat
    {
        Atlas = 0,
        Motec = 1,
        PiToolbox = 2,
        [System.ComponentModel.Browsable(false)]
        SessionResume = 3,
        Csv = 5, Dmg = 6, Gps = 7, Icci = 8, WithDotFacilities = 9, Wollier = 10, SpaceCowboy = 11, MoTeC = Motec, SummarySession = SessionResume,
        Wintax = 4
    }
}
