using Atom.Mvp;
using Atom.Mvp.Lib.WcfView;
using Atom.Network;
using Atom.Network.Wcf;
using Castle.MicroKernel.Registration;
using ProtoBuf;
using ProtoBuf.Meta;

namespace LapMonitor.Examples
{
  /// <summary>
  /// A WcfServer (Atom.Network) hosted on net.tcp at the example's address, and a WcfClient
  /// connected to it through WcfServiceBase.ConnectToServer (Atom.Mvp), exchanging one message.
  /// The server task is an MvpWcfClientRequestTask and the client's result task an
  /// MvpWcfServerResultTask (Atom.Mvp), both over the example's model.
  /// Mono's WCF cannot run this binding (README, "WCF under Mono"): there the example prints why.
  /// </summary>
  public static class WcfExample
  {
    public static bool Run(ExampleOptions options, TextWriter output)
    {
      var kernel = MvpKernel.GetInstance().Kernel;
      if (!kernel.HasComponent(typeof(ExampleModel)))
      {
        kernel.Register(Component.For<ExampleModel>());
      }
      LapMessage.RegisterContract();
      int port = options.Port != 0 ? options.Port : FreePort(options.Host);
      var listener = new ConnectionListener();
      var host = new WcfServiceBaseHost();
      try
      {
        host.HostTcpService<IObjWcfServer, LapServer>((ushort)port, options.Host, 1024 * 1024);
        host.OpenHost();
        output.WriteLine("WcfServer listening on net.tcp://" + options.Host + ":" + port);

        var client = new LapClient();
        client.ClientCredentials = new ClientCredentials { TypeClient = "Example", VersionClient = "1" };
        var service = new WcfServiceBase<ExampleModel>(client);
        service.ConnectToServer(options.Host, port, "Binary", "engineer", "secret", false, null);
        output.WriteLine("ConnectToServer answered " + listener.Message + (listener.Args != null ? ": " + listener.Args : string.Empty));
        if (!client.IsConnected)
        {
          output.WriteLine("FAILED: the client is not connected");
          return false;
        }

        var sent = client.SendToServerSynchrone(new LapMessage { Text = "lap 12 done" }, 0);
        string reply = sent.IsSent ? ((LapMessage)sent.Result).Reply : null;
        output.WriteLine("Sent \"lap 12 done\", server replied \"" + reply + "\"");
        service.DisconnectToServer();
        return reply == "LAP 12 DONE";
      }
      catch (Exception ex)
      {
        output.WriteLine("FAILED: " + ex.GetType().Name + ": " + ex.Message);
        return false;
      }
      finally
      {
        listener.Stop();
        try { host.CloseHost(); } catch (Exception) { }
      }
    }

    private static int FreePort(string host)
    {
      var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Parse(host), 0);
      probe.Start();
      int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      return port;
    }

    /// <summary>Receives the messages WcfServiceBase.ConnectToServer sends.</summary>
    private sealed class ConnectionListener : Service<ExampleModel>
    {
      public ConnectionListener()
      {
        SubscribeMvpMsg("CONNECT");
        SubscribeMvpMsg("CONNECT_FAILLED");
      }

      public string Message { get; private set; }
      public object Args { get; private set; }

      public void Stop() => UnsubscribeForAllMvpMsg();

      public override void OnMvpMsgreceived(string message, object args)
      {
        Message = message;
        Args = args;
      }
    }
  }

  /// <summary>Request Text, answered with Reply (Text in upper case) to the sending client.</summary>
  [ProtoContract]
  public class LapMessage : IWcfMessage
  {
    private static bool registered;

    [ProtoMember(1)] public Guid MsgId { get; set; } = Guid.NewGuid();
    [ProtoMember(2)] public ClientCredentials Client { get; set; }
    [ProtoMember(3)] public string Server { get; set; }
    [ProtoMember(4)] public string Text { get; set; }
    [ProtoMember(5)] public string Reply { get; set; }
    [ProtoMember(6)] public bool IsDelayedTask { get; set; }
    [ProtoMember(7)] public int DelayedTaskPriority { get; set; }

    public bool IsStreamingMessage => false;
    public int StreamingPacketSize => 0;
    public int StreamingSizeTrigger => 0;
    public PropagationType Propagation => PropagationType.OnlyMe;
    public int AutorizationLevel => 0;
    public bool IsLogged => false;
    public bool HasResult => Reply != null;
    public int CacheLifeTime => 0;
    public bool IsCached => false;
    public string CacheKey => null;
    public string CacheArgKey => null;
    public bool IsResultSettedFromCache => false;
    public TimeSpan CacheAssessTime => TimeSpan.Zero;

    /// <summary>protobuf-net sends messages typed as IWcfMessage: this message is its sub-type.</summary>
    public static void RegisterContract()
    {
      lock (typeof(LapMessage))
      {
        if (!registered)
        {
          RuntimeTypeModel.Default.Add(typeof(IWcfMessage), false).AddSubType(101, typeof(LapMessage));
          registered = true;
        }
      }
    }

    public bool IsSameArgument(IWcfMessage msg) => msg is LapMessage other && other.Text == Text;
    public void ResetResult() => Reply = null;
    public void ResetArgs() { }
    public void SetObjResultFromCache(object objResult, TimeSpan cacheAccessTime) => Reply = (string)objResult;
    public object GetObjResult() => Reply;
    public void CreateCacheKey() { }
    public override string ToString() => Text;
  }

  public class LapServer : WcfServer<IObjWcfClient>
  {
    protected override IWcfClientRequestTask CreateTask(IWcfMessage msg) => new LapTask((LapMessage)msg);
  }

  /// <summary>The server's work on a request, with the example's model at hand.</summary>
  public class LapTask : MvpWcfClientRequestTask<ExampleModel, LapMessage>
  {
    public LapTask(LapMessage msg) : base(msg) { }

    protected override void ExecuteTask() => Msg.Reply = Msg.Text.ToUpperInvariant();
  }

  public class LapClient : WcfClient<IObjWcfServer>
  {
    public LapClient() : base(60 * 1000, new List<Type> { typeof(LapMessage) }) { }

    protected override IWcfServerResultTask CreateTask(IWcfMessage msg) => new LapReplyTask((LapMessage)msg);
  }

  public class LapReplyTask : MvpWcfServerResultTask<ExampleModel, LapMessage>
  {
    public LapReplyTask(LapMessage msg) : base(msg) { }

    public override void ExecuteTask() => Mdl.Logger.Info("Reply: " + Msg.Reply);
  }
}
