namespace LapMonitor.Presenters
{
    using Atom.Mvp.Form.Lib.PropertiesForm;

    using LapMonitor.IServices;
    using LapMonitor.ObjectData;

    /// <summary>
    /// Application options (AppConfig) in the properties window. The grid edits a copy of the
    /// configuration; Save hands the copy to the config service, which stores it and sends its
    /// change flags, then MSG_CONFIG_CHANGED tells whether the web API settings changed. Cancel
    /// drops the copy.
    /// </summary>
    public class PresenterOptions : PresenterProperties
    {
        #region Fields

        private readonly IServiceConfig serviceConfig;

        private readonly AppConfig config;

        #endregion

        #region Constructors and Destructors

        public PresenterOptions(IViewProperties view, IServiceConfig serviceConfig) : base(view)
        {
            this.serviceConfig = serviceConfig;

            this.View.EnableCustomPropertySortBasedOnPropertyOrderAttribut(true);

            // Clone starts with no change flags, so the flags at save are the user's edits.
            this.config = (AppConfig)this.serviceConfig.Config.Clone();

            this.View.PropertiesValues.Add("Options", this.config);
            this.View.UpdateView();
            this.View.Caption = "Options";
        }

        #endregion

        #region Public Methods and Operators

        public override void ViewCancel()
        {
        }

        /// <summary>
        /// The web API settings are compared with the stored ones before the copy replaces them.
        /// </summary>
        public override bool ViewSaveProperties()
        {
            var old = this.serviceConfig.Config;
            bool webApiHasChanged = old.WebApiEnabled != this.config.WebApiEnabled
                || old.WebApiHostAddress != this.config.WebApiHostAddress
                || old.WebApiHostPort != this.config.WebApiHostPort;

            this.serviceConfig.Config = this.config;

            this.SendMvpMsg(Msg.MSG_CONFIG_CHANGED, new LapMonitorConfigChangedArgs(webApiHasChanged));

            return true;
        }

        #endregion
    }
}
