using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace LapMonitor.StaticData
{
    /// <summary>
    /// Defines the <see cref="HmrFileEditor"/>
    /// </summary>
    public class HmrFileEditor : FileNameEditor
    {
        /// <summary>
        /// The InitializeDialog
        /// </summary>
        /// <param name="openFileDialog">The openFileDialog<see cref="System.Windows.Forms.OpenFileDialog"/></param>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            // Off, so the picker also accepts a name that doesn't exist yet, letting the grid
            // point at a project file still to be created.
            openFileDialog.CheckFileExists = false;
            // Pairs are "label|pattern"; the project (.01K) entry comes first, so it is the default filter.
            openFileDialog.Filter          = "LapMonitor files (*.01K)|*.01K|All files (*.*)|*.*";
        }
    }
}
