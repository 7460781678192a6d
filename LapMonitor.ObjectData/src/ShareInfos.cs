/*
 * Serializable holder of one string, OpenedBy, hidden from property grids; Clone returns a new
 * instance carrying the same string.
 */
using System;
using System.ComponentModel;

namespace LapMonitor.ObjectData
{
    [Serializable]
    public class ShareInfos : ICloneable
    {
        private string _openedBy;

        [Browsable(false)]
        public string OpenedBy
        {
            get => _openedBy;
            set => _openedBy = value;
        }
        public object Clone()
        {
            return new ShareInfos
            {
                _openedBy = _openedBy
            };
        }
    }
}
