/*
 * Sends one mail with EmailHelper.SendMail to a local SMTP listener, then waits for the listener's
 * MailReceived event, which carries the path of the file it wrote, and prints that file; success
 * needs a null result from SendMail and the event within ten seconds.
 */
using Atom.Network.Email;
using SmtpSink;

namespace LapMonitor.Examples
{
  /// <summary>
  /// EmailHelper.SendMail through the local SMTP stand-in (stubs/SmtpSink), which writes the mail
  /// it receives to a file. The SMTP host is the example's address setting (127.0.0.1).
  /// </summary>
  public static class EmailExample
  {
    public static bool Run(ExampleOptions options, TextWriter output)
    {
      string mailFolder = Path.Combine(options.Dir, "mail");
      using var sink = new SmtpSinkServer(options.Port, mailFolder);
      string received = null;
      // Set after received is stored, so the path is readable once Wait returns.
      using var done = new ManualResetEventSlim();
      sink.MailReceived += path => { received = path; done.Set(); };

      EmailHelper.SmtpHost = options.Host;
      // The port the listener reports, not options.Port.
      EmailHelper.SmtpPort = sink.Port;
      EmailHelper.EnableSsl = false;
      output.WriteLine("SMTP stand-in listening on " + options.Host + ":" + sink.Port);

      string error = EmailHelper.SendMail(
        "lapmonitor@example.org",
        new List<string> { "engineer@example.org" },
        new List<string> { "team@example.org" },
        new List<string>(),
        "Lap 12: alarm",
        "Channel RPM went out of range on lap 12.");
      // SendMail reports failure by returning a message; null means sent.
      if (error != null)
      {
        output.WriteLine("FAILED: SendMail returned: " + error);
        return false;
      }
      if (!done.Wait(TimeSpan.FromSeconds(10)))
      {
        output.WriteLine("FAILED: the listener received no mail");
        return false;
      }
      output.WriteLine("SendMail returned null (sent). The listener wrote " + received + ":");
      output.WriteLine(File.ReadAllText(received));
      return true;
    }
  }
}
