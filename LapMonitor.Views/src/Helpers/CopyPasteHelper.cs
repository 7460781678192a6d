/*
 * Returns an empty persistence object for whichever form kind the clipboard holds, so callers know
 * what to paste: graph form data first, then surveillance form data, else null.
 */
using Atom.Core.Persistence;
using WeifenLuo.WinFormsUI.Docking;

namespace LapMonitor.Views.Helpers
{
    /// <summary>
    ///     Creates the correct <see cref="AtomPersistenceData" /> data objects
    /// </summary>
    public static class CopyPasteHelper
    {
        /// <returns>IPersistable implementation, or <c>null</c></returns>
        public static AtomPersistenceData GetPersistenceDataInClipboard()
        {
            // Checked first, so graph data wins if both kinds match.
            var gdata = new GraphFormPersistenceData();
            if (gdata.IsInClipboard())
                return gdata;
            var sdata = new SurveillanceFormPersistenceData();
            if (sdata.IsInClipboard())
                return sdata;
            // Neither kind is in the clipboard.
            return null;
        }
    }
}
