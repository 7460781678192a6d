using System;
using System.Collections.Generic;
using System.IO;
using Atom.Core;
using Atom.Core.Data;
using Atom.Core.Proxy;
using Atom.Core.Security;
using Atom.Mvp.Lib.Message;
using Atom.Mvp.Lib.WcfView;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    /// <summary>
    /// Presenter of the connection dialog. T is the service that performs the connection, and the
    /// outcome comes back as a message.
    /// </summary>
    public class WcfConnectionPresenter<T> : Presenter<IViewWcfConnection>
        , IPresenterWcfConnection
        where T : IWcfService
    {
        private readonly T _service;

        /// <summary>
        /// Starts non-null, and InitSetting replaces a null read result with a new instance, so
        /// later code can use it without checks.
        /// </summary>
        private WcfConnectionConfig _connectionConfig = new WcfConnectionConfig();

        private string _filePath;

        private string _appName;

        /// <summary>
        /// An empty value makes WcfFolderPath fall back to the application's local settings folder.
        /// </summary>
        private string _wcfFolderPath = string.Empty;

        protected WcfConnectionPresenter(IViewWcfConnection view, T service)
            : base(view)
        {
            _service = service;
            // Runs inside the base constructor call chain, so _filePath is fixed from
            // WcfFolderPath here. A value given to WcfFolderPath afterwards does not move the
            // settings file.
            InitSetting();

            View.Shown += WcfConnectionView_Shown;
            //Subscribe message sent
            SubscribeMvpMsg(MessageCode.Msg_ConnectWcfReussite, MsgPriority.High);
            // Both connection results are subscribed at high priority, ahead of normal-priority
            // subscribers of the same messages.
            SubscribeMvpMsg(MessageCode.Msg_ConnectWcfErreur, MsgPriority.High);
        }

        public string AppName
        {
            get => _appName;

            protected set => _appName = value;
        }

        protected string WcfFolderPath
        {
            get
            {
                // Null or empty both use the default folder.
                if (string.IsNullOrEmpty(_wcfFolderPath))
                    return PathTools.GetApplicationLocalAppDataPath(ApplicationFolderDefinition.FolderSetting);
                return _wcfFolderPath;
            }
            set => _wcfFolderPath = value;
        }

        #region View event

        /// <summary>
        /// Every field is loaded in InitSetting, so there is nothing to reload here.
        /// </summary>
        public override void Refresh()
        {
        }

        #endregion View event

        #region MVP implementation

        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                // On success the remembered settings are saved before the view closes, because
                // ActionListConnectReussi reads the entered values from the view.
                if (message == MessageCode.Msg_ConnectWcfReussite)
                {
                    ActionListConnectReussi();
                    CloseView();
                }
                else if (message == MessageCode.Msg_ConnectWcfErreur)
                {
                    // args is expected to carry the error text. A null args throws here, and the
                    // catch below logs it.
                    View.SetConnectionStatus(false, args.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Message manager: " + ex.Message);
            }
        }

        #endregion MVP implementation

        #region Menu and toolstrip event

        public void ViewAskConnectWcf(string serverAddress, int port, string connectionMode, string user,
            string password, bool isWindowsAuthentication, bool isLocalConnect, ProxySetting proxySetting)
        {
            // The raw password goes no further than this line; only the output of
            // AtomSecurity.EncodeSha1 is given to the service.
            string passwordEncrypted = AtomSecurity.EncodeSha1(password);

            // Local mode is set before connecting so that ConnectToServer uses it. The result
            // arrives later as Msg_ConnectWcfReussite or Msg_ConnectWcfErreur.
            _service.ActiveLocalMode(isLocalConnect);
            _service.ConnectToServer(serverAddress, port, connectionMode, user, passwordEncrypted,
                isWindowsAuthentication, proxySetting);
        }

        public void ViewAskRemoveServerAddress(string serverAddress)
        {
            // Changes only the in-memory list. The file is rewritten only after the next
            // successful connection.
            if (_connectionConfig.ListServerAddress.Contains(serverAddress))
            {
                _connectionConfig.ListServerAddress.Remove(serverAddress);
            }
        }

        public void ViewAskRemoveUser(string userName)
        {
            if (_connectionConfig.ListUser.Contains(userName))
            {
                _connectionConfig.ListUser.Remove(userName);
            }
        }

        #endregion Menu and toolstrip event

        #region method Interne

        private void WcfConnectionView_Shown(object sender, EventArgs e)
        {
            if (_connectionConfig != null)
            {
                // When both a user and a server are remembered, only the password is left to type,
                // so focus goes there and the view is brought forward.
                if (!string.IsNullOrEmpty(_connectionConfig.LastUserName)
                    && !string.IsNullOrEmpty(_connectionConfig.LastServerAdress))
                {
                    View.SetFocusOnPassword();
                    View.ActivateView();
                }
            }
        }

        private void InitSetting()
        {
            // For example, a folder of C:\Data gives C:\Data\WcfConnectionConfig.xml.
            _filePath = Path.Combine(WcfFolderPath, nameof(WcfConnectionConfig) + ".xml");
            if (File.Exists(_filePath))
            {
                FileXml<WcfConnectionConfig> fileXml = new FileXml<WcfConnectionConfig>(false);
                fileXml.FilePath = _filePath;
                // A null result is replaced just below.
                _connectionConfig = fileXml.Read();
            }

            if (_connectionConfig == null)
                _connectionConfig = new WcfConnectionConfig();

            View.ServerAdressList = _connectionConfig.ListServerAddress;
            View.UserList = _connectionConfig.ListUser;
            View.ConnectionModeList = _service.GetBindingModes;

            View.UserName = _connectionConfig.LastUserName;
            View.ServerAdress = _connectionConfig.LastServerAdress;
            View.ServerPort = _connectionConfig.LastServerPort;
            View.ConnectionMode = _connectionConfig.LastBindingMode;

            View.WindowsUserName = Environment.UserDomainName + @"\" + Environment.UserName;
            View.IsWindowsAuthentication = _connectionConfig.UseWindowsAuthentication;

            View.SetFocusOnPassword();
        }

        private void ActionListConnectReussi()
        {
            string serverAdress = View.ServerAdress;
            string user = View.UserName;
            // Entries are added only if missing, so repeated connections to the same server or as
            // the same user never create duplicates.
            if (!_connectionConfig.ListServerAddress.Contains(serverAdress))
            {
                _connectionConfig.ListServerAddress.Add(serverAdress);
            }

            if (!_connectionConfig.ListUser.Contains(user))
            {
                _connectionConfig.ListUser.Add(user);
            }

            _connectionConfig.LastUserName = View.UserName;
            _connectionConfig.LastServerAdress = View.ServerAdress;
            _connectionConfig.LastServerPort = View.ServerPort;
            _connectionConfig.LastBindingMode = View.ConnectionMode;
            _connectionConfig.UseWindowsAuthentication = View.IsWindowsAuthentication;

            FileInfo fileInfo = new FileInfo(_filePath);

            // Creates the settings folder on the first save, when neither the file nor its folder
            // exists yet.
            if (!fileInfo.Exists && fileInfo.Directory != null && !fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }

            FileXml<WcfConnectionConfig> fileXml = new FileXml<WcfConnectionConfig>(false);
            fileXml.FilePath = _filePath;
            // Persists the lists and the last-used values so that InitSetting restores them next
            // time.
            fileXml.Write(_connectionConfig);
        }

        #endregion method Interne
    }
}
