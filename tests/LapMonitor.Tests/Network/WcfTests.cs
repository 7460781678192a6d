using System.Net;
using System.Net.Sockets;
using Atom.Network;
using Atom.Network.Communication.Wcf;
using Atom.Network.Wcf;
using ProtoBuf;
using ProtoBuf.Meta;
using Xunit;

namespace LapMonitor.Tests.Network
{
  /// <summary>
  /// The WCF job of Atom.Network: a WcfServer hosted on net.tcp and a WcfClient connecting to it,
  /// then exchanging a message both ways (synchronous reply, and asynchronous reply through the
  /// duplex callback).
  /// </summary>
  public class WcfTests
  {
    /// <summary>
    /// Mono's WCF cannot run the net.tcp binding of Atom.Network: its NetTcpBinding has no
    /// ReliableSession (null), and it ignores ProtoEndpointBehavior, so IWcfMessage does not
    /// serialize. The test runs on .NET Framework only.
    /// </summary>
    public sealed class NotOnMonoFactAttribute : FactAttribute
    {
      public NotOnMonoFactAttribute()
      {
        if( Type.GetType( "Mono.Runtime" ) != null )
          Skip = "Mono's WCF cannot run the net.tcp binding (see README)";
      }
    }

    [NotOnMonoFact]
    public void ClientAndServerExchangeMessagesOverNetTcp()
    {
      EchoMessage.RegisterContract();
      int port = FreeTcpPort();
      var host = new WcfServiceBaseHost();
      host.HostTcpService<IObjWcfServer, EchoServer>( (ushort)port, "127.0.0.1", 1024 * 1024 );
      host.OpenHost();
      var client = new EchoClient();
      try
      {
        client.ClientCredentials = new ClientCredentials { TypeClient = "Test", UserLogin = "user", UserPassword = "pwd", VersionClient = "1" };
        client.ServerHost = "127.0.0.1";
        client.ServerPort = port;
        client.BindingMode = WcfBindingMode.Binary;
        client.Connect();
        Assert.True( client.IsConnected );

        // Synchronous: the reply comes back as the result of the call.
        var sent = client.SendToServerSynchrone( new EchoMessage { Text = "lap 12" }, 0 );
        Assert.True( sent.IsSent );
        Assert.Equal( "LAP 12", ( (EchoMessage)sent.Result ).Reply );

        // Asynchronous: the server answers through the client's callback channel.
        var done = new ManualResetEventSlim();
        string asyncReply = null;
        client.MessageDone += ( s, e ) => { asyncReply = ( (EchoMessage)e.Msg ).Reply; done.Set(); };
        Assert.True( client.SendToServer( new EchoMessage { Text = "run 3" }, 0 ).IsSent );
        Assert.True( done.Wait( TimeSpan.FromSeconds( 20 ) ) );
        Assert.Equal( "RUN 3", asyncReply );

        client.Disconnect();
        Assert.False( client.IsConnected );
      }
      finally
      {
        host.CloseHost();
      }
    }

    private static int FreeTcpPort()
    {
      var listener = new TcpListener( IPAddress.Loopback, 0 );
      listener.Start();
      int port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
      listener.Stop();
      return port;
    }

    /// <summary>
    /// Request Text, answered with Reply (Text in upper case) to the sending client only.
    /// </summary>
    [ProtoContract]
    public class EchoMessage : IWcfMessage
    {
      private static readonly object RegisterLock = new object();
      private static bool registered;

      [ProtoMember( 1 )] public Guid MsgId { get; set; } = Guid.NewGuid();
      [ProtoMember( 2 )] public ClientCredentials Client { get; set; }
      [ProtoMember( 3 )] public string Server { get; set; }
      [ProtoMember( 4 )] public string Text { get; set; }
      [ProtoMember( 5 )] public string Reply { get; set; }
      [ProtoMember( 6 )] public bool IsDelayedTask { get; set; }
      [ProtoMember( 7 )] public int DelayedTaskPriority { get; set; }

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

      /// <summary>
      /// protobuf-net sends messages typed as IWcfMessage: the interface is declared with this
      /// message as its sub-type.
      /// </summary>
      public static void RegisterContract()
      {
        lock( RegisterLock )
        {
          if( !registered )
          {
            RuntimeTypeModel.Default.Add( typeof( IWcfMessage ), false ).AddSubType( 100, typeof( EchoMessage ) );
            registered = true;
          }
        }
      }

      public bool IsSameArgument( IWcfMessage msg ) => msg is EchoMessage other && other.Text == Text;
      public void ResetResult() => Reply = null;
      public void ResetArgs() { }
      public void SetObjResultFromCache( object objResult, TimeSpan cacheAccessTime ) => Reply = (string)objResult;
      public object GetObjResult() => Reply;
      public void CreateCacheKey() { }
      public override string ToString() => Text;
    }

    public class EchoServer : WcfServer<IObjWcfClient>
    {
      protected override IWcfClientRequestTask CreateTask( IWcfMessage msg ) => new EchoTask( (EchoMessage)msg );
    }

    public class EchoTask : WcfClientRequestTask<EchoMessage>
    {
      public EchoTask( EchoMessage msg ) : base( msg ) { }
      protected override void ExecuteTask() => Msg.Reply = Msg.Text.ToUpperInvariant();
      public override void LogMessage( WcfClientInfo clientInfo ) { }
      public override void LogInfo( string txt ) { }
      protected override void FinalizeTask() { }
      protected override void BeforeExecuteTask() { }
    }

    public class EchoClient : WcfClient<IObjWcfServer>
    {
      public EchoClient() : base( 60 * 1000, new List<Type> { typeof( EchoMessage ) } ) { }

      protected override IWcfServerResultTask CreateTask( IWcfMessage msg ) => new ReplyTask( (EchoMessage)msg );
    }

    public class ReplyTask : WcfServerResultTask<EchoMessage>
    {
      public ReplyTask( EchoMessage msg ) : base( msg ) { }
      public override void ExecuteTask() { }
      public override void FinalizeTask() { }
    }
  }
}
