/*
 * Presenter contract of the server connection view, through which the view passes a connect
 * request and removals from its remembered server and user lists.
 */
#region using directives

using Atom.Core.Proxy;

#endregion

namespace Atom.Mvp.Lib.ServerConnectionView
{
    /// <summary>
    /// Presenter of the server connection view.
    /// </summary>
    public interface IPresenterServerConnection : IPresenter
    {
        /// <summary>
        /// Receives everything the view collected, including the plain password and the proxy
        /// setting.
        /// </summary>
        void ViewAskConnectServer(string serverAddress, int port, string connectionMode, string user, string password, bool isWindowsAuthentication, bool isLocalConnect, ProxySetting proxySetting);

        void ViewAskRemoveServerAddress(string serverAddress);

        void ViewAskRemoveUser(string userName);
    }
}
