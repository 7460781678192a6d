using System;
using System.Collections.Generic;
using System.Linq;
using Atom.Core;

namespace LapMonitor.ObjectData
{
  /// <summary>
  /// Object containing the data of a turbo-charger test
  /// </summary>
  [Serializable()]
  public class ReportData : ICloneable
  {
    #region Private Fields

    private SerializableDictionary<int, ReportDataItem> _items;
    private SerializableDictionary<int, string> _rawItems; // Contains the raw data of each lap
    /// <summary>
    /// List of channel names
    /// </summary>
    private SerializableDictionary<string, int> _channelIndexs;
    /// <summary>
    /// List making the link betweenthe upper name of the channel (the key) and the original cased name defined in the loaded project
    /// </summary>
    private SerializableDictionary<string, string> _listUpperChannelName;
    /// <summary>
    /// Key is the guid of the alarm, value is the list of the lap numbers where the alarms is disabled
    /// </summary>
    private SerializableDictionary<Guid, List<int>> _alarmsDisabled; 

    #endregion
    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public ReportData()
    {
      _items = new SerializableDictionary<int, ReportDataItem>();
      _rawItems = new SerializableDictionary<int, string>();
      _channelIndexs = new SerializableDictionary<string, int>();
      _alarmsDisabled = new SerializableDictionary<Guid, List<int>>();
      _listUpperChannelName = new SerializableDictionary<string, string>();
    }

    #endregion
    #region Public Properties

    public SerializableDictionary<int, ReportDataItem> Items
    {
      get { return _items; }
      set { _items = value; }
    }

    public SerializableDictionary<int, string> RawItems // Contains the raw data of each lap
    {
      get { return _rawItems; }
      set { _rawItems = value; }
    }

    /// <summary>
    /// In order to transform a ReportDataItem into a ReportData the upper name of a channel is transformed into the original name retrieved from the list "ChannelIndexs"
    /// </summary>
    public SerializableDictionary<string, string> ListUpperChannelName
    {
      get
      {
        UpdateCrossList();
        return _listUpperChannelName;
      }
      set { _listUpperChannelName = value; }
    }

    public SerializableDictionary<string, int> ChannelIndexs
    {
      get { return _channelIndexs; }
      set { _channelIndexs = value; }
    }

    public SerializableDictionary<Guid, List<int>> AlarmsDisabled
    {
      get { return _alarmsDisabled; }
      set { _alarmsDisabled = value; }
    }

    #endregion

    /// <summary>
    /// Sort all the laps in order to write back the file in a consistent way
    /// </summary>
    public void SortLaps()
    {
      // Starts at int.MinValue so any lap key replaces it; with no laps the loop below never runs
      // and both dictionaries end up empty.
      int iMax = int.MinValue;
      SerializableDictionary<int, ReportDataItem> items;
      SerializableDictionary<int, string> rawItems;

      // Find the last lap
      foreach (int lap in Items.Keys)
      {
        if (lap > iMax)
          iMax = lap;
      }

      items = new SerializableDictionary<int, ReportDataItem>();
      rawItems = new SerializableDictionary<int, string>();

      // Find the items corresponding to each lap and add them 
      for (int iCount = 0; iCount <= iMax; iCount++)
      {
        if (_items.ContainsKey(iCount))
          items.Add(iCount, _items[iCount]);
        
        if (_rawItems.ContainsKey(iCount))
          rawItems.Add(iCount, _rawItems[iCount]);
      }
      _items = items;
      _rawItems = rawItems;
    }

    public bool ContainsLap(int lapNumber)
    {
      return Items.ContainsKey(lapNumber);
    }

    public bool ContainsRun(int runNumber)
    {
      foreach (KeyValuePair<int, ReportDataItem> entry in Items)
      {
        if (entry.Value.AbsoluteRun == runNumber)
        {
          return true;
        }
      }
      return false;
    }

    public bool ContainsChannel(string channelName)
    {
      // Handle the case of the channel names
      string channelName2 = channelName;
      // The exact name is tried first; the upper-case map is only a fallback, so "speed" finds
      // "Speed" through its upper-case key "SPEED".
      if (_channelIndexs.ContainsKey(channelName2))
      {
        return true;
      }
      string channelName3 = channelName.ToUpperInvariant();
      // Reading ListUpperChannelName rebuilds missing upper-case entries first, so channels added
      // straight to ChannelIndexs are still found.
      if (ListUpperChannelName.ContainsKey(channelName3))
      {
        channelName2 = ListUpperChannelName[channelName3];
      }
      return _channelIndexs.ContainsKey(channelName2);
    }

    public int GetChannelIndex(string channelName)
    {
      // Handle the case of the channel names
      string channelName2 = channelName;
      if (_channelIndexs.ContainsKey(channelName2))
      {
        return _channelIndexs[channelName2];
      }
      string channelName3 = channelName.ToUpperInvariant();
      if (ListUpperChannelName.ContainsKey(channelName3))
      {
        channelName2 = ListUpperChannelName[channelName3];
      }
      if (_channelIndexs.ContainsKey(channelName2))
      {
        return _channelIndexs[channelName2];
      }
      else
        return -1;
    }

    public void AddChannel(string channelName)
    {
      string channelName2 = channelName.ToUpperInvariant();
      // A name that differs only in case from an existing channel is ignored, so "Speed" and
      // "SPEED" can never both exist.
      if (!ListUpperChannelName.ContainsKey(channelName2))
      {
        ListUpperChannelName.Add(channelName2, channelName);
        // The new channel takes the next index, matching the slot appended to every lap below, so
        // Values and ValuesUsed stay aligned with ChannelIndexs.
        _channelIndexs.Add(channelName, _channelIndexs.Count);
        foreach (KeyValuePair<int, ReportDataItem> entry in Items)
        {
          // NaN marks the value as not yet measured; the slot is still shown.
          entry.Value.Values.Add(double.NaN);
          entry.Value.ValuesUsed.Add(true);
        }
      }
    }

    public void RemoveChannel(string channelName)
    {
      // Case handling
      string channelName2 = channelName.ToUpperInvariant();
      if (ListUpperChannelName.ContainsKey(channelName2))
      {
        _listUpperChannelName.Remove(channelName2);
      }

      int index = -1;
      // Removal matches the exact name only; the upper-case entry above goes regardless of casing.
      if (ChannelIndexs.ContainsKey(channelName))
      {
        index = ChannelIndexs[channelName];
        ChannelIndexs.Remove(channelName);

        // Decrease the channel index for each value that had a channel index greater than the removed channel.
        var valuesToReplace = new List<KeyValuePair<string, int>>();
        foreach (KeyValuePair<string, int> entry in ChannelIndexs)
        {
          // Removing index 2 from {A:0, B:1, C:2, D:3} turns D into 2, keeping the indexes
          // contiguous; changes are collected first because a dictionary cannot change while it is
          // enumerated.
          if (entry.Value >= index)
            valuesToReplace.Add(new KeyValuePair<string, int>(entry.Key, entry.Value - 1));
        }
        foreach (KeyValuePair<string, int> valueToReplace in valuesToReplace)
        {
          ChannelIndexs.Remove(valueToReplace.Key);
          ChannelIndexs.Add(valueToReplace.Key, valueToReplace.Value);
        }
      }

      if (index != -1)
      {
        // remove the channel values for each lap
        foreach (KeyValuePair<int, ReportDataItem> entry in Items)
        {
          // Removing the same position in each lap keeps every list aligned with the renumbered
          // channel indexes.
          entry.Value.Values.RemoveAt(index);
          entry.Value.ValuesUsed.RemoveAt(index);
        }
      }
    }

    public List<double> GetLapValues(int lapNumber)
    {
      return _items[lapNumber].Values;
    }

    public List<bool> GetlapValuesUsed(int lapNumber)
    {
      return _items[lapNumber].ValuesUsed;
    }

    // Lists the inconsistencies in the report data
    public List<string> CheckConsitensy()
    {
      List<string> alerts = new List<string>();
      int nbChannel = ChannelIndexs.Count;

      foreach (var item in Items)
      {
        ReportDataItem itemReport = item.Value;
        // Lists over one and a half times the channel count are cut back to the channel count
        // before checking; e.g. 10 channels and 16 flags leave 10, but 14 flags are left and
        // reported.
        if (itemReport.ValuesUsed.Count > nbChannel * 1.5f)
        {
          // Probably a memory leak
          itemReport.ValuesUsed.RemoveRange(nbChannel, itemReport.ValuesUsed.Count - nbChannel);
        }
        if (itemReport.ValuesUsed.Count != nbChannel)
        {
          alerts.Add("lap " + item.Key.ToString() + ": ValuesUsed.Count (" + itemReport.ValuesUsed.Count.ToString() + ") != ChannelIndexs.Count (" + nbChannel.ToString() + ")");
        }
        if (itemReport.Values.Count != nbChannel)
        {
          alerts.Add("lap " + item.Key.ToString() + ": Values.Count (" + itemReport.Values.Count.ToString() + ") != ChannelIndexs.Count (" + nbChannel.ToString() + ")");
        }
      }

      // Check if AlarmsDisabled are all in the lap list
      foreach (var item in AlarmsDisabled)
      {
        foreach (int lapNumber in item.Value)
        {
          // Each disabled-alarm lap must exist in Items.
          if (!Items.ContainsKey(lapNumber))
          {
            alerts.Add("Le tour " + lapNumber.ToString() + "n'existe pas dans Items pour AlarmsDisabled " + item.Key.ToString());
          }
        }
      }

      // Check if ListUpperChannelName are consistent with ChannelIndexs
      foreach (var item in ListUpperChannelName)
      {
        if (!ChannelIndexs.ContainsKey(item.Value))
        {
          alerts.Add("Le nom " + item.Value + " de ListUpperChannelName n'existe pas dans ChannelIndexs");
        }
      }
      // The upper-case map must have exactly one entry per channel.
      if (ListUpperChannelName.Count != nbChannel)
      {
        alerts.Add("ListUpperChannelName.Count (" + ListUpperChannelName.Count.ToString() + ") != ChannelIndexs.Count (" + nbChannel.ToString() + ")");
      }

      return alerts;
    }

    public object Clone()
    {
      ReportData reportData = new ReportData();
      // Laps are cloned one by one, so value lists are never shared with the copy.
      foreach (KeyValuePair<int, ReportDataItem> entry in _items)
      {
        // Clone each value
        reportData._items.Add(entry.Key, (ReportDataItem)entry.Value.Clone());
      }
      foreach (KeyValuePair<int, string> entry in _rawItems)
      {
        reportData._rawItems.Add(entry.Key, entry.Value);
      }
      foreach (KeyValuePair<string, int> entry in _channelIndexs)
      {
        reportData._channelIndexs.Add(entry.Key, entry.Value);
      }
      // Handle the case of the channel names
      foreach (KeyValuePair<string, string> entry in _listUpperChannelName)
      {
        reportData._listUpperChannelName.Add(entry.Key, entry.Value);
      }
      foreach (KeyValuePair<Guid, List<int>> entry in _alarmsDisabled)
      {
        // A new list per alarm, so disabling laps on the copy leaves the original's alarms
        // untouched.
        List<int> lapNumbers = new List<int>();
        lapNumbers.AddRange(entry.Value);
        reportData._alarmsDisabled.Add(entry.Key, lapNumbers);
      }
      return reportData;
    }

    private void UpdateCrossList()
    {
      // Add entries to the cross list if the number of entries is not consistent between the two list
      if (_listUpperChannelName.Count != _channelIndexs.Count)
      {
        foreach (string channel in _channelIndexs.Keys)
        {
          string key = channel.ToUpperInvariant();
          if (!_listUpperChannelName.ContainsKey(key))
          {
            _listUpperChannelName.Add(key, channel);
          }
        }
      }
    }
  }
}
