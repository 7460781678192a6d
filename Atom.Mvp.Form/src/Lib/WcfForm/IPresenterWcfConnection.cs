/*
 * Presenter requests raised by the connection view: connect with address, port, mode, credentials
 * and proxy, or forget a remembered server address or user.
 */
using Atom.Core.Proxy;
using Atom.Mvp.Lib.Message;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    public interface IPresenterWcfConnection : IPresenter
    {
        void ViewAskConnectWcf(string serverAddress, int serverPort, string connectionMode, string user,
            string password, bool isWindowsAuthentication, bool isLocalConnect, ProxySetting proxySetting);

        void ViewAskRemoveServerAddress(string serverAddress);

        void ViewAskRemoveUser(string userName);
    }
}
