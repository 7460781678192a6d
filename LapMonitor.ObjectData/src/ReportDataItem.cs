/*
 * Holds the data of one lap. It keeps a list of numbers indexed by channel with a parallel list of
 * display flags, plus lap and run numbers, a time, a comment and tags. ReportData adds and removes
 * entries in both lists together, so equal lengths are expected. XmlTime carries the time through
 * XML as text because Time is excluded from serialization. ValuesToCsv turns the values into one
 * semicolon-separated row, putting the time and the comment in place of their columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Atom.Core;
using Atom.Core.Attributes;

namespace LapMonitor.ObjectData
{
  /// <summary>
  /// Object containing the data for one lap of a turbo-charger test
  /// </summary>
  [Serializable()]
  public class ReportDataItem : ICloneable
  {
    #region Private Fields

    /// <summary>
    /// Readonly, so the list objects are never replaced and callers change them in place through
    /// Values and ValuesUsed.
    /// </summary>
    private readonly List<double> _values; // NaN marks an invalid value
    private readonly List<bool> _valuesUsed; // false hides the value
    private string _comment = string.Empty;
    private bool _isUsed = true;
    private SerializableDictionary<string, string> _tagsByChannel;
    private int _absoluteLap;
    private int _run;
    private int _lapInRun;
    private TimeSpan _time;
    private string _tag = string.Empty;
    #endregion 

    #region Constructors

    public ReportDataItem()
    {
      _values = new List<double>();
      _valuesUsed = new List<bool>();
      _tagsByChannel = new SerializableDictionary<string, string>();
    }

    #endregion
    #region Public Properties

    public int AbsoluteLap
    {
      get { return _absoluteLap; }
      set { _absoluteLap = value; }
    }

    /// <summary>
    /// Lap and LapNumber both read the absolute lap; there is no separate field behind them.
    /// </summary>
    public int Lap => _absoluteLap;

    /// <summary>
    /// The absolute lap, under the name PresenterMainForm reads.
    /// </summary>
    public int LapNumber => _absoluteLap;

    public int AbsoluteRun
    {
      get { return _run; }
      set { _run = value; }
    }

    public int LapInRun
    {
      get { return _lapInRun; }
      set { _lapInRun = value; }
    }

    public string Comment
    {
      get { return _comment; }
      set { _comment = value; }
    }

    [XmlIgnore()]
    public TimeSpan Time
    {
      get { return _time; }
      set { _time = value; }
    }

    [XmlElement("Time")]
    [ValidValue("00:03:30.6000000")]
    public string XmlTime
    {
      // TimeSpan.ToString uses the constant format, so 3:30.6 becomes "00:03:30.6000000". Parse
      // reads that format back, and it throws on null or malformed text.
      get { return _time.ToString(); }
      set { _time = TimeSpan.Parse(value); }
    }

    public List<double> Values
    {
      // There is no setter, so the XML serializer fills the existing list instead of assigning a
      // new one.
      get { return _values; }
    }

    public List<bool> ValuesUsed
    {
      get { return _valuesUsed; }
    }

    public bool IsUsed
    {
      get { return _isUsed; }
      set { _isUsed = value; }
    }

    /// <summary>
    /// user friendly string to identify the measure point in the results list on analysis UI
    /// </summary>
    public string Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public SerializableDictionary<string, string> TagsByChannel
    {
      get { return _tagsByChannel; }
      set { _tagsByChannel = value; }
    }

    #endregion

    public object Clone()
    {
      ReportDataItem reportDataItem = new ReportDataItem();
      reportDataItem._absoluteLap = _absoluteLap;
      reportDataItem._comment = _comment;
      reportDataItem._isUsed = _isUsed;
      reportDataItem._lapInRun = _lapInRun;
      reportDataItem._run = _run;
      reportDataItem._time = _time;
      // Doubles and bools are value types, so the copied lists are independent of this item's
      // lists.
      reportDataItem._values.AddRange(_values);
      reportDataItem._valuesUsed.AddRange(_valuesUsed);
      foreach (KeyValuePair<string, string> entry in _tagsByChannel)
      {
        reportDataItem._tagsByChannel.Add(entry.Key, entry.Value);
      }
      reportDataItem._tag = _tag;
      return reportDataItem;
    }

    public string ValuesToCsv(int indexChannelTime, int indexChannelComment)
    {
      StringBuilder sb = new StringBuilder();

      // The loop runs over _values.Count, so ValuesUsed has no effect here: hidden values are
      // still written. Every cell, the last one included, ends with ';'.
      for (int iCount = 0; iCount < _values.Count; iCount++)
      {
        // The time and comment columns replace the numeric value at their index; pass -1 to skip
        // either. With 3:30.6 the time cell is "03:30.6", and with 1:05:04.3 it is "65:04.3".
        if (iCount == indexChannelTime)
        {
          sb.Append(((int)Time.TotalMinutes).ToString("00", System.Globalization.CultureInfo.InvariantCulture)).Append(Time.ToString(@"\:ss\.f", System.Globalization.CultureInfo.InvariantCulture)).Append(';');
        }
        else if (iCount == indexChannelComment)
        {
          string comment = Comment ?? string.Empty;
          // A comment that contains a separator, quote or line break is wrapped in quotes with its
          // inner quotes doubled, so a"b;c is written as "a""b;c".
          if (comment.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0)
          {
            comment = "\"" + comment.Replace("\"", "\"\"") + "\"";
          }
          sb.Append(comment).Append(';');
        }
        else
        {
          // The invariant culture keeps '.' as the decimal mark, and an invalid NaN value is
          // written as the text NaN.
          sb.Append(_values[iCount].ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(';');
        }
      }

      return sb.ToString();
    }
  }
}
