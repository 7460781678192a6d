#region using directives

using Atom.Core.Proxy;

#endregion

namespace Atom.Mvp.Lib.ServerConnectionView
{
    /// <summary>
    /// Service that connects the application to its server. It answers with the ViewMsg messages.
    /// </summary>
    public interface IServerConnectionService : IService
    {
        /// <summary>
        /// Names of the connection modes ConnectToServer accepts.
        /// </summary>
        string[] GetBindingModes { get; }

        void ConnectToServer(string serverAddress, int serverPort, string connectionMode, string user, string password, bool isWindowsAuthentication, ProxySetting proxySetting);

        void ActiveLocalMode(bool value);
    }
}
