namespace LapMonitor.ObjectData;

    /// <summary>
    /// Permet de récupérer certain paramètres de configuration
    /// </summary>
    public class LapMonitorConfigChangedArgs 
    {
        /// <summary>
        /// Only tells whether the web API setting changed. The value cannot change after
        /// construction.
        /// </summary>
        private bool _webApiHasChanged;

        public LapMonitorConfigChangedArgs(bool webApiHasChanged)
        {
            _webApiHasChanged = webApiHasChanged;
        }

        public bool WebApiHasChanged
        {
            get { return _webApiHasChanged; }
        }
    }
