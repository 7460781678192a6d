/*
 * Pairs a list of report rows with a list of channel indexes as a data contract; the constructor
 * starts both lists empty, and the setters accept any list, including null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LapMonitor.WebApi.Model
{
   [DataContract]
   public class ReportData
    {

        private List<ReportDataItem> _items;
        private List<ChannelIndex> _channelIndexs;
        public ReportData()
        {
            _items = new List<ReportDataItem>();
            _channelIndexs = new List<ChannelIndex>();
        }

        [DataMember(Order = 1)]
        public List<ReportDataItem> Items { get => _items; set => _items = value; }
        [DataMember(Order = 2)]
        public List<ChannelIndex> ChannelIndexs { get => _channelIndexs; set => _channelIndexs = value; }
    }
}
