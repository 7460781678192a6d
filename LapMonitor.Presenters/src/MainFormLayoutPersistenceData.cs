using System;
using Atom.Core.Persistence;
using Atom.Mvp.Presenters;
using LapMonitor.StaticData;
using LapMonitor.ObjectData.Helpers;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// This class represents the main form layout data within the presentation package.
    /// </summary>
    [Serializable]
    public class MainFormLayoutPersistenceData : AtomPersistenceData
    {
        #region Private Fields
        private LapSelectionDisplayMode _lapSelectionMode = LapSelectionDisplayMode.Lap;
        private Guid _selectedAlarmID = Guid.Empty;
        #endregion
        #region Public Properties

        // The currently selected mode of the alarm lap/distance dislay
        public LapSelectionDisplayMode LapSelectionMode
        {
            // accessors
            get { return _lapSelectionMode; }
            set { _lapSelectionMode = value; }
        }

        // the id of the main window alarm selected
        public Guid SelectedAlarmID
        {
            // accessors
            get { return _selectedAlarmID; }
            set { _selectedAlarmID = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clone the layout data.
        /// This method clones the layout data so that it can be replaced in the persistence repository
        /// </summary>
        /// <returns>Cloned layout data</returns>
        public override object Clone()
        {
            // Builds a separate instance so that replacing the stored layout leaves this one
            // unchanged. Both fields are value types, so the copy shares nothing with the source.
            return new MainFormLayoutPersistenceData
            {
                _lapSelectionMode = this._lapSelectionMode,
                _selectedAlarmID = new Guid(this._selectedAlarmID.ToByteArray()),
            };
        }
        #endregion
    }
}
