/*
 * Describes one report row as a data contract: lap, run and lap-in-run numbers, a comment, a time,
 * per-channel values with a separate list of usage flags, a whole-row usage flag, a tag and
 * per-channel tags. The three lists start empty, and nothing here keeps Values and ValuesUsed the
 * same length.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LapMonitor.WebApi.Model
{
    [DataContract]
    public class ReportDataItem
    {
      
  
        private List<double> _values;
        private List<bool> _valuesUsed;

        private int _absoluteLap;
        private int _run;
        private int _lapInRun;
 
        private string _comment = string.Empty;
        private double _time;
        /// <summary>
        /// A new row counts as used until IsUsed is set to false.
        /// </summary>
        private bool _isUsed = true;
        private string _tag = string.Empty;
        private List<ChannelTag> _tagsByChannel;

        public ReportDataItem()
        {
            _values = new List<double>();
            _valuesUsed = new List<bool>();
            _tagsByChannel = new List<ChannelTag>();
        }
        [DataMember(Order = 1)]
        public int AbsoluteLap { get => _absoluteLap; set => _absoluteLap = value; }
        /// <summary>
        /// The serialized name is AbsoluteRun, although the backing field is _run.
        /// </summary>
        [DataMember(Order = 2)]
        public int AbsoluteRun { get => _run; set => _run = value; }
        [DataMember(Order = 3)]
        public int LapInRun { get => _lapInRun; set => _lapInRun = value; }
        [DataMember(Order = 4)]
        public string Comment { get => _comment; set => _comment = value; }
        [DataMember(Order = 5)]
        public double Time { get => _time; set => _time = value; }
        [DataMember(Order = 6)]
        public List<double> Values { get => _values; set => _values = value; }
        [DataMember(Order = 7)]
        public List<bool> ValuesUsed { get => _valuesUsed; set => _valuesUsed = value; }
        [DataMember(Order = 8)]
        public bool IsUsed { get => _isUsed; set => _isUsed = value; }
        [DataMember(Order = 9)]
        public string Tag { get => _tag; set => _tag = value; }
        [DataMember(Order = 10)]
        public List<ChannelTag> TagsByChannel { get => _tagsByChannel; set => _tagsByChannel = value; }
    }
}
