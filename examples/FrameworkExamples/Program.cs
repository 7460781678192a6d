using System.Windows.Forms;

namespace LapMonitor.Examples
{
  /// <summary>
  /// Short examples of the framework parts that LapMonitor itself never opens. The first argument
  /// names the job:
  ///   server-connection  the server-connection dialog (Atom.Mvp.Form ServerConnectionForm)
  ///   wcf-connection     the WCF-connection dialog (Atom.Mvp.Form WcfForm)
  ///   property-grid      the property-grid list (Atom.Mvp.Form PropertyGridList)
  ///   wcf                a WcfServer and a WcfClient exchanging a message (Atom.Network, Atom.Mvp)
  ///   email              EmailHelper.SendMail to the local SMTP stand-in (stubs/SmtpSink)
  /// Options: --host=127.0.0.1 (the address the jobs use), --port=N, --dir=PATH (where files go),
  /// --hold=SECONDS (keeps a dialog open that long before it is filled in and confirmed).
  /// </summary>
  public static class Program
  {
    [STAThread]
    public static int Main(string[] args)
    {
      var options = ExampleOptions.Parse(args);
      try
      {
        switch (options.Verb)
        {
          case "server-connection":
            return ConnectionDialogExamples.RunServerConnection(options, Console.Out).Ok ? 0 : 1;
          case "wcf-connection":
            return ConnectionDialogExamples.RunWcfConnection(options, Console.Out).Ok ? 0 : 1;
          case "property-grid":
            return PropertyGridListExample.Run(options, Console.Out) ? 0 : 1;
          case "wcf":
            return WcfExample.Run(options, Console.Out) ? 0 : 1;
          case "email":
            return EmailExample.Run(options, Console.Out) ? 0 : 1;
          default:
            Console.WriteLine("usage: FrameworkExamples.exe server-connection|wcf-connection|property-grid|wcf|email [--host=127.0.0.1] [--port=N] [--dir=PATH] [--hold=SECONDS]");
            return 2;
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine("Failed: " + ex);
        return 1;
      }
    }
  }

  /// <summary>
  /// Settings of an example run. Every network job points at Host, 127.0.0.1 unless told.
  /// </summary>
  public sealed class ExampleOptions
  {
    public string Verb { get; set; } = string.Empty;
    public string Host { get; set; } = "127.0.0.1";
    public int Port { get; set; }
    public string Dir { get; set; } = Path.Combine(Path.GetTempPath(), "LapMonitor.Examples");
    public int HoldSeconds { get; set; }

    public static ExampleOptions Parse(string[] args)
    {
      var options = new ExampleOptions();
      foreach (string arg in args)
      {
        string value = arg.Contains("=") ? arg.Substring(arg.IndexOf('=') + 1) : string.Empty;
        if (arg.StartsWith("--host=")) options.Host = value;
        else if (arg.StartsWith("--port=")) options.Port = int.Parse(value);
        else if (arg.StartsWith("--dir=")) options.Dir = Path.GetFullPath(value);
        else if (arg.StartsWith("--hold=")) options.HoldSeconds = int.Parse(value);
        else if (!arg.StartsWith("--")) options.Verb = arg;
      }
      return options;
    }

    /// <summary>
    /// Lets the UI thread work for the given time (a dialog stays open and painted meanwhile).
    /// </summary>
    public static void Pump(TimeSpan time)
    {
      var end = DateTime.UtcNow + time;
      do
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      while (DateTime.UtcNow < end);
    }
  }
}
