using Atom.Network.Email;
using LapMonitor.Examples;
using SmtpSink;
using Xunit;

namespace LapMonitor.Tests.Examples
{
  /// <summary>
  /// The example jobs open forms and set process-wide settings (PathTools' application folder,
  /// EmailHelper's server, the MVP message bus): they run alone, not beside other tests that
  /// look at or close the open forms.
  /// </summary>
  [CollectionDefinition(Name, DisableParallelization = true)]
  public class ExamplesCollection
  {
    public const string Name = "Examples";
  }

  /// <summary>
  /// The framework jobs that LapMonitor itself never opens, run through their examples
  /// (examples/FrameworkExamples): the two connection dialogs, the property-grid list, and
  /// EmailHelper with the local SMTP stand-in. (The WCF client/server job is Network/WcfTests.)
  /// </summary>
  [Collection(ExamplesCollection.Name)]
  public class ExampleJobTests
  {
    /// <summary>
    /// The server-connection dialog, opened by a subclass of ServerConnectionPresenter: typed in,
    /// OK pressed, the connection to 127.0.0.1 made; the presenter writes ServerConnection.xml and
    /// a second dialog shows the saved values.
    /// </summary>
    [Fact]
    public void ServerConnectionDialogSavesAndReadsBackItsSettings()
    {
      string appName = "Tests-" + Guid.NewGuid().ToString("N");
      var result = ConnectionDialogExamples.RunServerConnection(new ExampleOptions(), TextWriter.Null, appName);
      try
      {
        Assert.True(result.Saved, result.Status);
        Assert.Equal("ServerConnection.xml", Path.GetFileName(result.ConfigPath));
        Assert.Contains("<LastServerAdress>127.0.0.1</LastServerAdress>", result.FileText);
        Assert.Contains("<LastServerPort>" + result.ServerPort + "</LastServerPort>", result.FileText);
        Assert.Contains("<LastBindingMode>Binary</LastBindingMode>", result.FileText);
        Assert.Equal("127.0.0.1", result.ServerAddress);
        Assert.Equal("engineer", result.UserName);
        Assert.True(result.Ok);
      }
      finally
      {
        DeleteAppFolders(appName);
      }
    }

    /// <summary>
    /// The WCF-connection dialog, opened by a subclass of WcfConnectionPresenter: the same job,
    /// its settings in the WCF "Settings" file (RemotingConnectionConfig).
    /// </summary>
    [Fact]
    public void WcfConnectionDialogSavesAndReadsBackItsSettings()
    {
      string appName = "Tests-" + Guid.NewGuid().ToString("N");
      var result = ConnectionDialogExamples.RunWcfConnection(new ExampleOptions(), TextWriter.Null, appName);
      try
      {
        Assert.True(result.Saved, result.Status);
        Assert.Contains("<RemotingConnectionConfig", result.FileText);
        Assert.Contains("<LastServerAdress>127.0.0.1</LastServerAdress>", result.FileText);
        Assert.Contains("<LastUserName>engineer</LastUserName>", result.FileText);
        Assert.Contains("<LastServerPort>" + result.ServerPort + "</LastServerPort>", result.FileText);
        Assert.Equal("127.0.0.1", result.ServerAddress);
        Assert.True(result.Ok);
      }
      finally
      {
        DeleteAppFolders(appName);
      }
    }

    /// <summary>
    /// The dialogs' folders (PathTools): the settings file's, and the local one the proxy settings
    /// are looked up in.
    /// </summary>
    private static void DeleteAppFolders(string appName)
    {
      foreach (var folder in new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.LocalApplicationData })
      {
        string path = Path.Combine(Environment.GetFolderPath(folder), ConnectionDialogExamples.Manufacturer, appName);
        if (Directory.Exists(path))
          Directory.Delete(path, true);
      }
    }

    /// <summary>
    /// The property-grid list: a tag added, edited and saved, duplicated, the copy deleted; the
    /// file holds the one edited tag.
    /// </summary>
    [Fact]
    public void PropertyGridListAddsDuplicatesDeletesAndSaves()
    {
      string dir = Path.Combine(Path.GetTempPath(), "LapMonitor.Tests", Guid.NewGuid().ToString("N"));
      var output = new StringWriter();
      try
      {
        bool ok = PropertyGridListExample.Run(new ExampleOptions { Dir = dir }, output);
        Assert.True(ok, output.ToString());
        Assert.Contains("Duplicated: Braking T1 [BrakePressure 0..120], Braking T1 (copy) [BrakePressure 0..120]", output.ToString());
        string xml = File.ReadAllText(Path.Combine(dir, "LapTags.xml"));
        Assert.Contains("<Name>Braking T1</Name>", xml);
        Assert.Contains("<Max>120</Max>", xml);
        Assert.DoesNotContain("(copy)", xml);
      }
      finally
      {
        if (Directory.Exists(dir))
          Directory.Delete(dir, true);
      }
    }

    /// <summary>
    /// EmailHelper.SendMail delivers a mail to the SMTP stand-in on 127.0.0.1, which writes it to
    /// a file: sender, recipients, subject and body as sent.
    /// </summary>
    [Fact]
    public void EmailHelperDeliversMailToTheLocalListener()
    {
      string dir = Path.Combine(Path.GetTempPath(), "LapMonitor.Tests", Guid.NewGuid().ToString("N"));
      try
      {
        using var sink = new SmtpSinkServer(0, dir);
        using var received = new ManualResetEventSlim();
        string path = null;
        sink.MailReceived += p => { path = p; received.Set(); };
        EmailHelper.SmtpHost = "127.0.0.1";
        EmailHelper.SmtpPort = sink.Port;
        EmailHelper.EnableSsl = false;

        string error = EmailHelper.SendMail("lapmonitor@example.org", new List<string> { "engineer@example.org" },
          new List<string> { "team@example.org" }, new List<string>(), "Lap 12: alarm", "RPM out of range on lap 12.");

        Assert.Null(error);
        Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
        string mail = File.ReadAllText(path);
        Assert.Contains("MAIL FROM:<lapmonitor@example.org>", mail);
        Assert.Contains("RCPT TO:<engineer@example.org>", mail);
        Assert.Contains("RCPT TO:<team@example.org>", mail);
        Assert.Contains("Subject: Lap 12: alarm", mail);
        Assert.Contains("RPM out of range on lap 12.", mail);
      }
      finally
      {
        if (Directory.Exists(dir))
          Directory.Delete(dir, true);
      }
    }
  }
}
