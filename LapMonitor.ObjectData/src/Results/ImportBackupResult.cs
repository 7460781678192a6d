namespace LapMonitor.ObjectData.Results
{
    /// <summary>
    /// Represents a result of an import backup operation.
    /// </summary>
    public sealed class ImportBackupResult
    {
        /// <param name="layoutFolderPath">A layout file folder's path.</param>
        /// <param name="alarmPath">An alarm preset file's path.</param>
        /// <param name="printPresetPath">A print preset file's path.</param>
        /// <param name="filterPath">A filter file's path.</param>
        public ImportBackupResult(string layoutFolderPath, string alarmPath, string printPresetPath, string filterPath)
        {
            // Values are set only here; the setters are private, so a result stays fixed after
            // construction.
            LayoutFolderPath = layoutFolderPath;
            AlarmPath = alarmPath;
            PrintPresetPath = printPresetPath;
            FilterPath = filterPath;
        }

        /// <summary>
        /// Gets a layout file folder's path.
        /// </summary>
        public string LayoutFolderPath { get; private set; }

        /// <summary>
        /// Gets an alarm preset file's path.
        /// </summary>
        public string AlarmPath { get; private set; }

        /// <summary>
        /// Gets a print preset file's path.
        /// </summary>
        public string PrintPresetPath { get; private set; }

        /// <summary>
        /// Gets a filter file's path.
        /// </summary>
        public string FilterPath { get; private set; }
    }
}
