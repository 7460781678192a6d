/*
 * Drives a server connection dialog. On construction it reads saved connection settings from an
 * XML file, fills the view with known servers, users and last-used values, and subscribes to the
 * view's Shown event and to success and failure messages. Connection requests from the view go to
 * the injected service with an encoded password. A success message copies the view's current
 * values into the settings, writes the file and closes the view. A failure message shows the error
 * text in the view.
 */
using System;
using System.IO;
using Atom.Core;
using Atom.Core.Data;
using Atom.Core.Proxy;
using Atom.Core.Security;
using Atom.Mvp.Lib.ServerConnectionView;

namespace Atom.Mvp.Form.Lib.ServerConnectionForm
{
  public class ServerConnectionPresenter<T> : Presenter<IViewServerConnection>, IPresenterServerConnection where T: IServerConnectionService
  {
    #region Attributes

    private readonly T _Service;
    private string _configPath;
    /// <summary>
    /// Starts as an empty config and is replaced by the file content when the file exists and reads
    /// to a non-null value.
    /// </summary>
    private ServerConnectionConfig _serverConnectionConfig = new ();
    private string _remoteFolderPath = string.Empty;
    #endregion

    #region Ctor

    /// <summary>
    /// Protected, so only a derived presenter can create it. The base constructor runs before the
    /// derived constructor's body, so a RemoteFolderPath set in a derived constructor comes too
    /// late for the initial load.
    /// </summary>
    protected ServerConnectionPresenter(IViewServerConnection view, T service)
      : base(view)
    {
      // Must be assigned before LoadConfigFile, which reads the service's binding modes.
      _Service = service;
      // Lis le fichier de configuration, FilePath
      LoadConfigFile();
      // S'abonne aux messages
      View.Shown += OnIViewServerConnectionShown;
      SubscribeMvpMsg(ViewMsg.ConnectionSuccessfull, MsgPriority.High);
      SubscribeMvpMsg(ViewMsg.ConnectionFail, MsgPriority.High);
    }

    #endregion

    #region Properties

    public string AppName { get; protected set; }

    protected string RemoteFolderPath
    {
      get
      {
          // Null or empty falls back to ServerConnection.xml in the application data folder; the
          // value is a full file path, not a folder.
          if ( string.IsNullOrEmpty(_remoteFolderPath) )
          {
              return PathTools.GetApplicationDataPath("ServerConnection.xml"); 
          }
          else
          {
              return _remoteFolderPath;
          }
      }
      set => _remoteFolderPath = value;
    }

    #endregion

    /// <inheritdoc />
    public override void Refresh()
    {
    }

    /// <inheritdoc />
    public override void OnMvpMsgreceived( string message, object args)
    {
      try
      {
        // Connexion réussi
        if (message == ViewMsg.ConnectionSuccessfull)
        {
          // Saving before closing keeps the view's values readable while they are copied into the
          // config.
          SaveConnectionInfo();
          CloseView();
        }

        // Connexion en echec
        else if (message == ViewMsg.ConnectionFail)
        {
          // A null args throws here and lands in the catch below, so the status is not updated.
          View.SetConnectionStatus(false, args.ToString());
        }
      }
      catch (Exception ex)
      {
        // Errors are logged as warnings and never rethrown, so a failed save leaves the view open.
        Logger.Warn("Impossible de traiter le message reçu : "+ex.Message);
      }
    }


    public void ViewAskConnectServer(string serverAddress, int port, string connectionMode, string user, string password, bool isWindowsAuthentication, bool isLocalConnect, ProxySetting proxySetting)
    {
      // Only the encoded password reaches the service, and the local mode flag is set before
      // connecting so it applies to this attempt.
      var passwordEncode = AtomSecurity.EncodeSha1(password);
      _Service.ActiveLocalMode(isLocalConnect);
      // Lancement de la connexion
      _Service.ConnectToServer(serverAddress, port, connectionMode, user, passwordEncode, isWindowsAuthentication, proxySetting);
    }

    public void ViewAskRemoveServerAddress(string serverAddress)
    {
      // Changes only the in-memory config; the file is rewritten only after the next successful
      // connection.
      if ( _serverConnectionConfig.ListServerAddress.Contains(serverAddress))
      {
        _serverConnectionConfig.ListServerAddress.Remove(serverAddress);
      }
    }

    public void ViewAskRemoveUser(string userName)
    {
      if (_serverConnectionConfig.ListUser.Contains(userName))
      {
        _serverConnectionConfig.ListUser.Remove(userName);
      }
    }

    #region Private methodes

    /// <summary>
    /// Lis le fichier de configuration
    /// </summary>
    private void LoadConfigFile()
    {
      // Resolved once here; SaveConnectionInfo later writes to this same path.
      _configPath = RemoteFolderPath;

      if ( File.Exists(_configPath) )
      {
        var file = new FileXml<ServerConnectionConfig>(false);
        file.FilePath = _configPath;
        _serverConnectionConfig = file.Read();
      }
      
      // Si le fichier n'est pas lu on créé l'objet pour l'utiliser
      if ( _serverConnectionConfig == null )
      {
        // Covers a Read that returns null, so the bindings below always have a config to read.
        _serverConnectionConfig = new();
      }

      // Lier les IHM au modèle
      View.ServerAdressList = _serverConnectionConfig.ListServerAddress;
      // The view receives the config's own list instances, the same lists that the remove and save
      // methods modify.
      View.UserList = _serverConnectionConfig.ListUser;
      View.ConnectionModeList = _Service.GetBindingModes;
      View.UserName = _serverConnectionConfig.LastUserName;
      View.ServerAdress = _serverConnectionConfig.LastServerAdress;
      View.ServerPort = _serverConnectionConfig.LastServerPort;
      View.ConnectionMode = _serverConnectionConfig.LastBindingMode;

      // Built as the current account's domain, a backslash, then its user name.
      View.WindowsUserName = Environment.UserDomainName + @"\" + Environment.UserName;
      View.IsWindowsAuthentication = _serverConnectionConfig.UseWindowsAuthentication;
      View.SetFocusOnPassword();
    }

    /// <summary>
    /// Sauvegarde les informations de connexion
    /// </summary>
    private void SaveConnectionInfo()
    {
      var serverAddress = View.ServerAdress;
      var userName = View.UserName;
      // The duplicate checks keep each address and each user name only once in the saved lists.
      if (!_serverConnectionConfig.ListServerAddress.Contains(serverAddress))
      {
        _serverConnectionConfig.ListServerAddress.Add(serverAddress);
      }
      if (!_serverConnectionConfig.ListUser.Contains(userName))
      {
        _serverConnectionConfig.ListUser.Add(userName);
      }
      // On sauvegarde les informations actuelles dans le model
      _serverConnectionConfig.LastUserName = View.UserName;
      _serverConnectionConfig.LastServerAdress = View.ServerAdress;
      _serverConnectionConfig.LastServerPort = View.ServerPort;
      _serverConnectionConfig.LastBindingMode = View.ConnectionMode;
      _serverConnectionConfig.UseWindowsAuthentication = View.IsWindowsAuthentication;

      // On sauvegarde le modèle dans le fichier de configuration
      FileInfo fi = new FileInfo(_configPath);

      if ( !fi.Exists )
      {
        // Creates the missing parent folder so the write below can create the file; the null check
        // skips this when the path has no parent directory.
        fi.Directory?.Create();
      }
      var file = new FileXml<ServerConnectionConfig>(false) { FilePath = _configPath };
      file.Write( _serverConnectionConfig);
    }

    /// <summary>
    /// A la première apparition de la vue, s'il existe des informations dans le modèle on affiche la vue à l'utilisateur.
    /// </summary>
    private void OnIViewServerConnectionShown(object sender, EventArgs e)
    {
      // S'il y a des valeurs dans le modèle
      if (_serverConnectionConfig != null
        && !string.IsNullOrEmpty(_serverConnectionConfig.LastUserName)
        && !string.IsNullOrEmpty(_serverConnectionConfig.LastServerAdress))
      {
        // Reached only when both a last user and a last server were saved; focus goes to the
        // password and the view is brought forward.
        View.SetFocusOnPassword();
        View.ActivateView();
      }
    }

    #endregion
  }
}
