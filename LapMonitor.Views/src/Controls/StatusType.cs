namespace LapMonitor.Views.Controls
{
    // Ne pas changer les chiffres (Pilote child pour status 2).
    public enum StatusType
    {
        /// <summary>
        /// Numeric values must stay fixed because other code depends on them, as the original note
        /// says.
        /// </summary>
        Unknown = 0,
        Ok = 1,
        Warning = 2,
        Alert = 3
    }
}
