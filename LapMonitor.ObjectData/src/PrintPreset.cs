/*
 * Holds the print settings for one analysis preset and a named collection of such presets. A
 * preset stores a graph list plus flags and optional horizontal-scale bounds for numeric and
 * time-of-day axes, orientation and axis type. PrintPresets.Clone clones each preset through
 * PrintPreset.Clone, so the copied collection shares no preset objects with the source.
 * PrintPreset.Clone calls the graph list's own Clone, then copies every other field, then may
 * overwrite the axis type.
 */
using System;
using System.Collections.Generic;
using LapMonitor.StaticData;
using System.Windows.Forms;
using Atom.Core;

namespace LapMonitor.ObjectData
{
  /* Preset analysis*/
  [Serializable()]
  public class PrintPreset : ICloneable
  {
    #region Private Fields

    private GraphList _graphList;
    private bool _showTags;
    private bool _showRuns;
    private bool _enableGlobalHScale;
    /// <summary>
    /// Nullable, so a bound can also be absent; the min/max pair here serves the numeric axis,
    /// while the Time pair below serves the time-of-day axis.
    /// </summary>
    private double? _globalHScaleMin;
    private double? _globalHScaleMax;
    /// <summary>
    /// When true, Clone sets the copy's axis type to time of day, whatever _axisType holds.
    /// </summary>
    private bool _isTimeOfTheDayAxis;
    private double? _globalHScaleTimeMin;
    private double? _globalHScaleTimeMax;
    private bool _landscape;
    private bool _enableAxesRounding;
    private AxisType _axisType;

    #endregion

    public PrintPreset()
    {
      // A new preset always starts with an empty graph list; the GraphList setter can still
      // replace it with null.
      _graphList = new GraphList();
    }

    #region Public Propeties

    public GraphList GraphList
    {
      get { return _graphList; }
      set { _graphList = value; }
    }

    public bool ShowTags
    {
      get { return _showTags; }
      set { _showTags = value; }
    }

    public bool ShowRuns
    {
      get { return _showRuns; }
      set { _showRuns = value; }
    }

    public bool EnableGlobalHScale
    {
      get
      {
        return _enableGlobalHScale;
      }
      set
      {
        _enableGlobalHScale = value;
      }
    }

    public double? GlobalHScaleMin
    {
      get { return _globalHScaleMin; }
      set { _globalHScaleMin = value; }
    }

    public double? GlobalHScaleMax
    {
      get { return _globalHScaleMax; }
      set { _globalHScaleMax = value; }
    }

    public bool IsTimeOfTheDayAxis
    {
      get { return _isTimeOfTheDayAxis; }
      set { _isTimeOfTheDayAxis = value; }
    }

    public double? GlobalHScaleTimeMin
    {
      get { return _globalHScaleTimeMin; }
      set { _globalHScaleTimeMin = value; }
    }

    public double? GlobalHScaleTimeMax
    {
      get { return _globalHScaleTimeMax; }
      set { _globalHScaleTimeMax = value; }
    }

    public bool Landscape
    {
      get { return _landscape; }
      set
      {
        _landscape = value;
      }
    }

    public bool EnableAxesRounding
    {
      get { return _enableAxesRounding; }
      set { _enableAxesRounding = value; }
    }

    public AxisType AxisType
    {
      get { return _axisType; }
      set { _axisType = value; }
    }

    #endregion
    #region Clone
    public object Clone()
    {
      PrintPreset printPreset = new PrintPreset();
      // GraphList must not be null when cloning, because its Clone is called directly and a null
      // list throws here.
      printPreset._graphList = (GraphList)_graphList.Clone();
      printPreset._showTags = _showTags;
      printPreset._showRuns = _showRuns;
      printPreset._enableGlobalHScale = _enableGlobalHScale;
      printPreset._globalHScaleMin = _globalHScaleMin;
      printPreset._globalHScaleMax = _globalHScaleMax;
      printPreset._isTimeOfTheDayAxis = _isTimeOfTheDayAxis;
      printPreset._globalHScaleTimeMin = _globalHScaleTimeMin;
      printPreset._globalHScaleTimeMax = _globalHScaleTimeMax;
      printPreset._landscape = _landscape;
      printPreset._enableAxesRounding = _enableAxesRounding;
      printPreset._axisType = _axisType;
      // A time of the day axis forces the matching axis type
      if (printPreset._isTimeOfTheDayAxis)
      {
        // The clone can therefore differ from its source when the source's flag is set but its
        // AxisType was never updated to match.
        printPreset._axisType = AxisType.TimeOfTheDay;
      }
      return printPreset;
    }

    #endregion
  }

  /* Preset analyse */
  [Serializable()]
  public class PrintPresets : ICloneable
  {
    #region Private Fields

    private SerializableDictionary<string, PrintPreset> _presets;

    #endregion

    public PrintPresets()
    {
      _presets = new SerializableDictionary<string, PrintPreset>();
    }

    #region Public Propeties

    public SerializableDictionary<string, PrintPreset> Presets
    {
      get { return _presets; }
      set { _presets = value; }
    }

    #endregion
    #region Clone
    public object Clone()
    {
      // The keys are strings, so copying them by reference is enough; each preset value is cloned,
      // and a null preset in the source would throw.
      PrintPresets printPresets = new PrintPresets();
      foreach (KeyValuePair<string, PrintPreset> entry in _presets)
      {
        string key = entry.Key;
        PrintPreset printPreset =(PrintPreset)entry.Value.Clone();
        printPresets._presets.Add(key, printPreset);
      }
      return printPresets;
    }

    #endregion
  }
}
