// Stand-in for a mail server: a host program absent here. EmailHelper (Atom.Network) sends its
// mail over SMTP; this small listener on 127.0.0.1 answers the plain SMTP dialogue (no TLS, no
// login), takes each message and writes it, as received, to a file in its mail folder. It relays
// nothing. Used by the EmailHelper example and its test.
//   SmtpSink.exe [port] [mail folder]     (port 2525 and ./mail when not given)

using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SmtpSink
{
  /// <summary>
  /// Listens on 127.0.0.1 and writes every mail it receives to "mail-N.eml" in MailFolder.
  /// </summary>
  public sealed class SmtpSinkServer : IDisposable
  {
    private readonly TcpListener _listener;
    private int _count;

    public SmtpSinkServer(int port, string mailFolder)
    {
      MailFolder = mailFolder;
      Directory.CreateDirectory(mailFolder);
      _listener = new TcpListener(IPAddress.Loopback, port);
      _listener.Start();
      Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
      new Thread(AcceptLoop) { IsBackground = true, Name = "SmtpSink" }.Start();
    }

    /// <summary>Port listened on (the one given, or the one the system chose for 0).</summary>
    public int Port { get; }

    public string MailFolder { get; }

    /// <summary>Raised with the file path once a mail is written.</summary>
    public event Action<string> MailReceived;

    public void Dispose() => _listener.Stop();

    private void AcceptLoop()
    {
      while (true)
      {
        TcpClient client;
        try { client = _listener.AcceptTcpClient(); }
        catch (SocketException) { return; }
        catch (ObjectDisposedException) { return; }
        new Thread(() => Serve(client)) { IsBackground = true }.Start();
      }
    }

    private void Serve(TcpClient client)
    {
      using (client)
      using (var stream = client.GetStream())
      using (var reader = new StreamReader(stream, Encoding.ASCII))
      using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
      {
        writer.WriteLine("220 localhost SmtpSink ready");
        var envelope = new StringBuilder();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
          switch (verb)
          {
            case "EHLO":
            case "HELO":
              writer.WriteLine("250 localhost");
              break;
            case "MAIL":
            case "RCPT":
              envelope.AppendLine("X-Sink-" + line);
              writer.WriteLine("250 OK");
              break;
            case "DATA":
              writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
              var data = new StringBuilder(envelope.ToString());
              while ((line = reader.ReadLine()) != null && line != ".")
              {
                // Dot-stuffing: a leading ".." stands for ".".
                data.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
              }
              string path = Path.Combine(MailFolder, "mail-" + Interlocked.Increment(ref _count) + ".eml");
              File.WriteAllText(path, data.ToString());
              envelope.Clear();
              writer.WriteLine("250 OK queued");
              MailReceived?.Invoke(path);
              break;
            case "QUIT":
              writer.WriteLine("221 Bye");
              return;
            default:
              // RSET, NOOP and anything else: accepted, nothing kept.
              envelope.Clear();
              writer.WriteLine("250 OK");
              break;
          }
        }
      }
    }

    public static int Main(string[] args)
    {
      int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
      string folder = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "mail");
      using (var sink = new SmtpSinkServer(port, folder))
      {
        sink.MailReceived += path => Console.WriteLine("Mail written to " + path);
        Console.WriteLine("SmtpSink listening on 127.0.0.1:" + sink.Port + ", mail to " + folder + " (Enter stops)");
        Console.ReadLine();
      }
      return 0;
    }
  }
}
