using System;

namespace LapMonitor.Views.Controls
{
    /// <summary>
    ///     Represents the items in <see cref="EnhancedLapTimesListView" />
    /// </summary>
    public class LapItem
    {
        #region Property Backers

        private int _lapNumber;
        /// <summary>
        /// Kept separately from LapNumber, which the collection treats as the unique key.
        /// </summary>
        private int _lapInRunNumber;
        /// <summary>
        /// Starts empty rather than null, though the setter still accepts null.
        /// </summary>
        private string _lapComment = string.Empty;
        /// <summary>
        /// Zero until a time is assigned, so an untimed lap reads as 0:00.
        /// </summary>
        private TimeSpan _lapTime = TimeSpan.Zero;
        /// <summary>
        /// New laps start pushed and enabled but not filtered, until the caller changes them.
        /// </summary>
        private bool _pushed = true;
        private bool _enabled = true;
        private bool _filtered;

        #endregion

        /// <summary>
        ///     Gets or sets the number of this lap
        /// </summary>
        public int LapNumber
        {
            get => _lapNumber;
            // Changing this after the item is in a LapItemCollection bypasses its duplicate check.
            set => _lapNumber = value;
        }

        /// <summary>
        ///     Gets or sets the number of this lap within its run
        /// </summary>
        public int LapInRunNumber
        {
            get => _lapInRunNumber;
            set => _lapInRunNumber = value;
        }

        /// <summary>
        ///     Gets or sets the lap's comment
        /// </summary>
        public string LapComment
        {
            get => _lapComment;
            set => _lapComment = value;
        }

        /// <summary>
        ///     Gets or sets the time for this lap
        /// </summary>
        public TimeSpan LapTime
        {
            get => _lapTime;
            set => _lapTime = value;
        }

        /// <summary>
        ///     Gets or sets the pushed state of the lap
        /// </summary>
        public bool Pushed
        {
            get => _pushed;
            set => _pushed = value;
        }

        /// <summary>
        ///     Gets or sets whether this lap is enabled for further operations (compare, should)
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        ///     Gets or sets whether the lap has been filtered out
        /// </summary>
        public bool Filtered
        {
            get => _filtered;
            set => _filtered = value;
        }
    }
}
