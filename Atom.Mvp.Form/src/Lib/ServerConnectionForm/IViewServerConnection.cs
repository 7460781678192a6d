namespace Atom.Mvp.Form.Lib.ServerConnectionForm
{
  using System.Collections.Generic;

  /// <summary>
  /// Connection view to server dialog
  /// </summary>
  public interface IViewServerConnection : IView, IDialogService
  {
    /// <summary>
    /// Sets Server adress list used in connection
    /// </summary>
    List<string> ServerAdressList { set; }

    /// <summary>
    /// Sets User list used in connection
    /// </summary>
    List<string> UserList { set; }

    /// <summary>
    /// Sets connection mode avalaible
    /// </summary>
    IEnumerable<string> ConnectionModeList { set; }

    /// <summary>
    /// Gets or sets server adress
    /// </summary>
    string ServerAdress { get; set; }

    /// <summary>
    /// Gets or sets server port
    /// </summary>
    int ServerPort { get; set; }

    /// <summary>
    /// Gets or sets User name
    /// </summary>
    string UserName { get; set; }

    /// <summary>
    /// Gets or sets connection mode
    /// </summary>
    string ConnectionMode { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is windows authentification
    /// </summary>
    bool IsWindowsAuthentication { get; set; }

    /// <summary>
    /// Sets windows authentification user name
    /// </summary>
    string WindowsUserName { set; }

    /// <summary>
    /// Sets connection status
    /// </summary>
    /// <param name="status">The connection status</param>
    /// <param name="message">The connection message</param>
    void SetConnectionStatus(bool status, string message);

    /// <summary>
    /// Sets the focus on the password
    /// </summary>
    void SetFocusOnPassword();

    /// <summary>
    /// Activate the server connection view
    /// </summary>
    void ActivateView();

    /// <summary>
    /// Displays the offlile server button
    /// </summary>
    /// <param name="value">value to be set, <c>true</c> if visible or <c>false</c> hide</param>
    void DisplayOfflineButton(bool value);
  }
}
