namespace Atom.Core
{
  /// <summary>
  /// Lap report texts: the default channel names looked for in a lap report
  /// (lap number, run number, comment, lap time) and the lap message names.
  /// </summary>
  public static class LMsg
  {
    #region default channel names

    public const string LAP_LabinNumberLap = "LabinNumberLap";
    public const string LAP_LabaxNumberLap = "LabaxNumberLap";
    public const string LAP_LabaxAbsNumberLap = "LabaxAbsNumberLap";
    public const string LAP_LabinNumberRun = "LabinNumberRun";
    public const string LAP_LabaxNumberRun = "LabaxNumberRun";
    public const string LAP_LabaxCircuitRunLap = "LabaxCircuitRunLap";
    public const string LAP_LabaxNumberLapInRunLap = "LabaxNumberLapInRunLap";
    public const string LAP_LabinText = "LabinText";
    public const string LAP_LabaxCommentaireLap = "LabaxCommentaireLap";
    public const string LAP_LabaxComment = "LabaxComment";
    public const string LAP_LabaxTimeLap = "LabaxTimeLap";
    public const string LAP_LabinTime2 = "LabinTime2";

    #endregion

    #region messages

    /// <summary>
    /// Sent when an alarm test result gets worse.
    /// </summary>
    public const string LAP_AlarmTestFail = nameof(LAP_AlarmTestFail);

    #endregion
  }
}
