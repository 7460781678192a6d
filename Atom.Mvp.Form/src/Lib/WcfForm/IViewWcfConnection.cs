/*
 * The presenter fills the write-only lists and Windows user name, reads and writes the typed
 * connection fields, and reports the connection status, password focus and offline-button
 * visibility back through the view.
 */
using System.Collections.Generic;
using Atom.Mvp.Lib.Message;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    public interface IViewWcfConnection : IView
    {
        List<string> ServerAdressList { set; }

        List<string> UserList { set; }

        IEnumerable<string> ConnectionModeList { set; }

        string ServerAdress { get; set; }

        int ServerPort { get; set; }

        string UserName { get; set; }

        string ConnectionMode { get; set; }

        bool IsWindowsAuthentication { get; set; }

        string WindowsUserName { set; }

        void SetConnectionStatus(bool status, string message);

        void SetFocusOnPassword();

        void ActivateView();

        void DisplayOfflineButton(bool value);
    }
}
