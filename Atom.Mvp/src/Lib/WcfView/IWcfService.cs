using Atom.Core.Proxy;

namespace Atom.Mvp.Lib.WcfView
{
    /// <summary>
    /// WCF service.
    /// </summary>
    public interface IWcfService : IService
    {
        /// <summary>
        /// Value indicates the current mode.
        /// </summary>
        bool IsLocalMode
        {
            // True after ActiveLocalMode(true); connection settings are then left as the client
            // already has them.
            get;
        }

        /// <summary>
        /// Values for connection mode.
        /// </summary>
        string[] GetBindingModes
        {
            // Names the modes the view may pass as connectionMode to ConnectToServer.
            get;
        }

        /// <summary>
        /// Connect to the wcf server.
        /// </summary>
        /// <param name="serverAddress">Host.</param>
        /// <param name="serverPort">Port.</param>
        /// <param name="connectionMode">Mode</param>
        /// <param name="user">User id.</param>
        /// <param name="password">User password.</param>
        /// <param name="proxySetting">Proxy settings.</param>
        void ConnectToServer(string serverAddress, int serverPort, string connectionMode, string user, string password, bool isWindowsAuthentication, ProxySetting proxySetting);

        /// <summary>
        /// Disconnect to the wcf server.
        /// </summary>
        void DisconnectToServer();

        /// <summary>
        /// Active local mode
        /// </summary>
        void ActiveLocalMode(bool value);
    }
}
