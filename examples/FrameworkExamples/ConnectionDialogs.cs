using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.Proxy;
using Atom.Mvp;
using Atom.Mvp.Form.Lib.ServerConnectionForm;
using Atom.Mvp.Form.Lib.WcfForm;
using Atom.Mvp.Lib.ServerConnectionView;
using Atom.Mvp.Lib.WcfView;

namespace LapMonitor.Examples
{
  /// <summary>
  /// The two connection dialogs of Atom.Mvp.Form, each opened by a minimal subclass of its
  /// presenter. The example plays the user: it fills the dialog in and presses its connect button.
  /// The service answers "connected" when a TCP connection to the address and port succeeds (the
  /// example listens there itself); the presenter then saves the values (ServerConnection.xml, or
  /// the WCF "Settings" file) and closes the dialog. A second opening reads them back.
  /// </summary>
  public static class ConnectionDialogExamples
  {
    /// <summary>Manufacturer and application folders of the settings files (PathTools).</summary>
    public const string Manufacturer = "LapMonitor";
    public const string ExampleAppName = "FrameworkExamples";

    public static DialogExampleResult RunServerConnection(ExampleOptions options, TextWriter output, string appName = ExampleAppName)
    {
      PathTools.SetAppManufacturer(Manufacturer);
      PathTools.SetAppName(appName);
      using var server = new LoopbackListener(options.Host, options.Port);
      var service = new ExampleConnectionService();

      // First opening: the values are typed in and OK pressed.
      var view = new ViewServerConnection();
      var presenter = new ExampleServerConnectionPresenter(view, service);
      var result = new DialogExampleResult { ConfigPath = presenter.ConfigPath };
      output.WriteLine("Server-connection dialog, settings file " + result.ConfigPath);
      RunDialog(view, options.HoldSeconds, () =>
      {
        view.ServerAdress = options.Host;
        view.ServerPort = server.Port;
        view.ConnectionMode = "Binary";
        view.IsWindowsAuthentication = false;
        Find<Control>(view, "editionUser").Text = "engineer";
        Find<Control>(view, "editionPassword").Text = "secret";
        output.WriteLine("Typed: " + options.Host + ":" + server.Port + ", user engineer; OK pressed");
        Find<Button>(view, "buttonOK").PerformClick();
      });
      result.Status = Find<Control>(view, "memoEditMessage").Text;
      view.Dispose();

      // Second opening: the presenter reads the file back into the dialog.
      var view2 = new ViewServerConnection();
      var presenter2 = new ExampleServerConnectionPresenter(view2, service);
      result.ServerAddress = view2.ServerAdress;
      result.ServerPort = view2.ServerPort;
      result.UserName = view2.UserName;
      result.Saved = File.Exists(result.ConfigPath);
      result.FileText = result.Saved ? File.ReadAllText(result.ConfigPath) : string.Empty;
      presenter2.Dispose();
      view2.Dispose();
      return Report(result, options.Host, server.Port, output);
    }

    public static DialogExampleResult RunWcfConnection(ExampleOptions options, TextWriter output, string appName = ExampleAppName)
    {
      PathTools.SetAppManufacturer(Manufacturer);
      PathTools.SetAppName(appName);
      using var server = new LoopbackListener(options.Host, options.Port);
      var service = new ExampleConnectionService();

      var view = new ViewWcfConnection();
      var presenter = new ExampleWcfConnectionPresenter(view, service);
      var result = new DialogExampleResult { ConfigPath = presenter.ConfigPath };
      output.WriteLine("WCF-connection dialog, settings file " + result.ConfigPath);
      RunDialog(view, options.HoldSeconds, () =>
      {
        view.ServerAdress = options.Host;
        view.ServerPort = server.Port;
        view.ConnectionMode = "Binary";
        view.IsWindowsAuthentication = false;
        Find<Control>(view, "comboBoxEdit_UserName").Text = "engineer";
        Find<Control>(view, "textEditPassword").Text = "secret";
        output.WriteLine("Typed: " + options.Host + ":" + server.Port + ", user engineer; Connect pressed");
        Find<Button>(view, "simpleButtonConnect").PerformClick();
      });
      result.Status = Find<Control>(view, "memoEditMessage").Text;
      view.Dispose();

      var view2 = new ViewWcfConnection();
      var presenter2 = new ExampleWcfConnectionPresenter(view2, service);
      result.ServerAddress = view2.ServerAdress;
      result.ServerPort = view2.ServerPort;
      result.UserName = view2.UserName;
      result.Saved = File.Exists(result.ConfigPath);
      result.FileText = result.Saved ? File.ReadAllText(result.ConfigPath) : string.Empty;
      presenter2.Dispose();
      view2.Dispose();
      return Report(result, options.Host, server.Port, output);
    }

    private static DialogExampleResult Report(DialogExampleResult result, string host, int port, TextWriter output)
    {
      result.Ok = result.Saved && result.ServerAddress == host && result.ServerPort == port && result.UserName == "engineer";
      output.WriteLine("Saved " + result.ConfigPath + ":");
      output.WriteLine(result.FileText);
      output.WriteLine("Read back by a second dialog: server " + result.ServerAddress + ":" + result.ServerPort + ", user " + result.UserName);
      output.WriteLine(result.Ok ? "OK: the values were saved and read back" : "FAILED: the values were not read back (status: " + result.Status + ")");
      return result;
    }

    /// <summary>
    /// Shows the dialog modally; once shown (and after hold seconds) the user's part runs. The
    /// presenter closes the dialog on success; a failed connection leaves it open, so it is closed
    /// after a while.
    /// </summary>
    private static void RunDialog(Form view, int holdSeconds, Action user)
    {
      var timeout = new System.Windows.Forms.Timer { Interval = (holdSeconds + 15) * 1000 };
      timeout.Tick += (s, e) => { timeout.Stop(); view.Close(); };
      view.Shown += (s, e) => view.BeginInvoke(new MethodInvoker(() =>
      {
        timeout.Start();
        ExampleOptions.Pump(TimeSpan.FromSeconds(holdSeconds));
        user();
      }));
      ((IView)view).Show(ViewMode.Modal);
      timeout.Stop();
      timeout.Dispose();
    }

    /// <summary>A private field of the view (a control of its designer part), as a user finds it on screen.</summary>
    private static T Find<T>(Form view, string field) where T : class
    {
      for (Type type = view.GetType(); type != null; type = type.BaseType)
      {
        FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (info != null)
        {
          return (T)info.GetValue(view);
        }
      }
      throw new MissingFieldException(view.GetType().Name, field);
    }

    /// <summary>A TCP listener on the example's address: the "server" the dialogs connect to.</summary>
    private sealed class LoopbackListener : IDisposable
    {
      private readonly TcpListener _listener;

      public LoopbackListener(string host, int port)
      {
        _listener = new TcpListener(IPAddress.Parse(host), port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
      }

      public int Port { get; }

      public void Dispose() => _listener.Stop();
    }
  }

  public sealed class DialogExampleResult
  {
    public bool Ok { get; set; }
    public bool Saved { get; set; }
    public string ConfigPath { get; set; }
    public string FileText { get; set; }
    public string Status { get; set; }
    public string ServerAddress { get; set; }
    public int ServerPort { get; set; }
    public string UserName { get; set; }
  }

  public sealed class ExampleModel : Model
  {
  }

  /// <summary>
  /// The connection service behind both dialogs: "connected" when a TCP connection to the address
  /// and port opens within two seconds, otherwise "failed" with the reason.
  /// </summary>
  public sealed class ExampleConnectionService : Service<ExampleModel>, IServerConnectionService, IWcfService
  {
    public string[] GetBindingModes => new[] { "Binary", "Https" };

    public bool IsLocalMode { get; private set; }

    public void ActiveLocalMode(bool value) => IsLocalMode = value;

    public void ConnectToServer(string serverAddress, int serverPort, string connectionMode, string user, string password, bool isWindowsAuthentication, ProxySetting proxySetting)
    {
      try
      {
        using var client = new TcpClient();
        if (!client.ConnectAsync(serverAddress, serverPort).Wait(2000))
        {
          throw new TimeoutException("no answer from " + serverAddress + ":" + serverPort);
        }
        SendMvpMsg(ViewMsg.ConnectionSuccessfull);
      }
      catch (Exception ex)
      {
        SendMvpMsg(ViewMsg.ConnectionFail, (ex.InnerException ?? ex).Message);
      }
    }

    public void DisconnectToServer()
    {
    }
  }

  public sealed class ExampleServerConnectionPresenter : ServerConnectionPresenter<ExampleConnectionService>
  {
    public ExampleServerConnectionPresenter(IViewServerConnection view, ExampleConnectionService service)
      : base(view, service)
    {
      AppName = "LapMonitor examples";
    }

    public string ConfigPath => RemoteFolderPath;
  }

  public sealed class ExampleWcfConnectionPresenter : WcfConnectionPresenter<ExampleConnectionService>
  {
    public ExampleWcfConnectionPresenter(IViewWcfConnection view, ExampleConnectionService service)
      : base(view, service)
    {
      AppName = "LapMonitor examples";
    }

    public string ConfigPath => Path.Combine(WcfFolderPath, nameof(WcfConnectionConfig) + ".xml");
  }
}
