namespace Atom.Mvp.Form.Lib.ProxyForm
{
    /// <summary>
    /// The proxy dialog under the names the connection forms use for the stored setting
    /// (ProxySetting.ProxyString / ProxyEnable).
    /// </summary>
    public class Proxy : FormProxy
    {
        public string ProxyString
        {
            get => ProxyUrl;
            set => ProxyUrl = value;
        }

        public bool ProxyEnable
        {
            get => ProxyEnabled;
            set => ProxyEnabled = value;
        }
    }
}
