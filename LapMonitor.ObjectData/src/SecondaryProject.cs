using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

namespace LapMonitor.ObjectData
{
  /// <summary>
  /// Object containing the settings for a project linked to the loaded project.
  /// </summary>
  public class SecondaryProject : ICloneable
  {
    #region Private fields
    private string _projectPath;
    private bool _isSelected;
    private int _offsetLaps;
    private TimeSpan _offsetTime;
    private bool _isShown;
    private bool _isOffsetDefinedByUser;
    private Color _color;
    #endregion 

    #region Public properties

    /// <summary>
    /// Path to the project file
    /// </summary>
    public string ProjectPath
    {
      get { return _projectPath; }
      set { _projectPath = value; }
    }

    /// <summary>
    /// Define if this project is checked for the display and the calculations (UI use only)
    /// </summary>
    public bool IsSelected
    {
      get { return _isSelected; }
      set { _isSelected = value; }
    }

    /// <summary>
    /// Offset in laps between this project and the base project
    /// Positive value means that we display the values from the secondary project,
    /// with a delay of <see cref="OffsetLaps"/> laps versus the measures from the main project
    /// </summary>
    public int OffsetLaps
    {
      get { return _offsetLaps; }
      set { _offsetLaps = value; }
    }

    /// <summary>
    /// Offset in time between this project and the base project
    /// Positive value means that we display the values from the secondary project,
    /// with a delay of <see cref="OffsetTime"/> versus the measures from the main project
    /// </summary>
    [XmlIgnore]
    public TimeSpan OffsetTime
    {
      get => _offsetTime;
      set => _offsetTime = value;
    }
    
    [System.ComponentModel.Browsable(false)]
    [XmlElement(ElementName = "OffsetTime", DataType = "duration")]
    public string OffsetTimeStr // just for serialization over xml
    {
      // Stored as an XML duration, e.g. 90 seconds becomes "PT1M30S"; an empty or missing value
      // reads back as zero.
      get => XmlConvert.ToString(_offsetTime);
      set => _offsetTime = string.IsNullOrEmpty(value) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(value);
    }

    /// <summary>
    /// Define if this project is displayed on the graph
    /// </summary>
    public bool IsShown
    {
      get { return _isShown; }
      set { _isShown = value; }
    }

    /// <summary>
    /// True if the user entered a manual offset for this project
    /// False if the offset is a calculated to match the base project
    /// </summary>
    public bool IsOffsetDefinedByUser
    {
      get { return _isOffsetDefinedByUser; }
      set { _isOffsetDefinedByUser = value; }
    }

    /// <summary>
    /// Color used to display the data from this project on the graph
    /// </summary>
    [XmlIgnore]
    public Color Color
    {
      get => _color;
      set => _color = value;
    }

    /// <summary>
    /// the ARGB value of the given color that will be serialized instead of the original <see cref="System.Drawing.Color"/>class 
    /// </summary>
    public int ColorArgb
    {
      // Empty color is written as 0 and read back as Empty, so an opaque color is never confused
      // with Empty, but a fully transparent black (ARGB 0) also comes back as Empty.
      get => _color == Color.Empty ? 0 : _color.ToArgb();
      set => _color = value == 0 ? Color.Empty : Color.FromArgb(value);
    }

    #endregion

    public object Clone()
    {
      // All fields are values or an immutable string, so a member-wise copy is a complete clone.
      return new SecondaryProject()
      {
        _projectPath = _projectPath,
        _isSelected = _isSelected,
        _offsetLaps = _offsetLaps,
        _offsetTime =_offsetTime,
        _isShown = _isShown,
        _isOffsetDefinedByUser = _isOffsetDefinedByUser,
        _color = _color
      };
    }
  }
}
