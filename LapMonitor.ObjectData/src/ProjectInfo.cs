using System.Drawing;

namespace LapMonitor.ObjectData
{
  /// <summary>
  /// This class contains data for a project that links multiple projects together
  /// </summary>
  public class ProjectInfo
  {
    /// <summary>
    /// Path to the project file
    /// </summary>
    public string ProjectPath { get; set; }

    /// <summary>
    /// Define if this project is the base project for the link project (only used for UI)
    /// </summary>
    public bool IsCurrent { get; set; }
    /// <summary>
    /// Define if this project is checked by the user for display (only used for UI)
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// Number of laps in this project
    /// </summary>
    public int LengthLaps { get; set; }
    /// <summary>
    /// Time duration for all the laps in this project
    /// </summary>
    public System.TimeSpan? LengthTime { get; set; }

    /// <summary>
    /// Index of the first lap
    /// </summary>
    public int FirstLapNumber { get; set; }
    /// <summary>
    /// Index of the last lap
    /// </summary>
    public int LastLapNumber { get; set; }

    /// <summary>
    /// Time of the day of the first lap
    /// </summary>
    public System.TimeSpan? FirstLapTime { get; set; }
    /// <summary>
    /// Time of the day of the last lap
    /// </summary>
    public System.TimeSpan? LastLapTime { get; set; }

    /// <summary>
    /// Base project is 0, secondary project are index starting with 1
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Offset in number of laps used to align this project with the base project
    /// </summary>
    public int OffsetLaps { get; set; }
    /// <summary>
    /// Offset in time of the day used to align this project with the base project
    /// </summary>
    public System.TimeSpan OffsetTime { get; set; }

    /// <summary>
    /// Define if this project should be displayed on the graph
    /// </summary>
    public bool IsShown { get; set; }

    /// <summary>
    /// Define if this project has an offset set by the user (if not, the offset will be set automatically)
    /// </summary>
    public bool IsOffsetDefinedByUser { get; set; }

    /// <summary>
    /// Color to use for this project on the graph
    /// </summary>
    public Color Color { get; set; }
  }
}
