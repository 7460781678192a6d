/*
 * Integration tests for the web API. A class fixture writes project, session and alarm files with
 * the program's own managers, opens the model from them and starts the server on a free loopback
 * port, and every test shares that one server and model. Tests read and change state both over
 * HTTP and directly through the model's managers, so any test that alters shared state restores it
 * in a finally block. One test instead launches the built program as a separate process and checks
 * its refusal path.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Atom.Mvp.WebApi;
using LapMonitor.ModelMetier;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.StaticData;
using Newtonsoft.Json;
using Xunit;

namespace LapMonitor.WebApi.Tests
{
  /// <summary>
  /// The web API as its start serves it: the model built and a project opened from files
  /// (WebApiStart.OpenModel), the server started on 127.0.0.1 by a plain WebApiHost, as AppModel
  /// starts it.
  /// </summary>
  public sealed class WebApiFixture : IDisposable
  {
    /// <summary>
    /// Owned by the fixture and stopped in Dispose after the client.
    /// </summary>
    private readonly WebApiHost host = new WebApiHost();

    public WebApiFixture()
    {
      Folder = Path.Combine( Path.GetTempPath(), "LapMonitor.WebApi.Tests." + Guid.NewGuid().ToString( "N" ) );
      Directory.CreateDirectory( Folder );
      Model = WebApiStart.OpenModel( WriteProject( Folder ), Path.Combine( Folder, "AppConfig.xml" ) );

      // Port 0 lets the operating system choose a free port; the listener is stopped right away so
      // the server can bind to that port.
      var listener = new TcpListener( IPAddress.Loopback, 0 );
      listener.Start();
      var port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
      listener.Stop();
      host.StartServer( "http://127.0.0.1:" + port, false, 1 );
      // The trailing slash makes relative paths such as "session" resolve under /lapmonitor/v1.0/,
      // while a path starting with "/" replaces the whole path.
      Client = new HttpClient { BaseAddress = new Uri( "http://127.0.0.1:" + port + "/lapmonitor/v1.0/" ) };
    }

    public string Folder { get; }

    public AppModel Model { get; }

    public HttpClient Client { get; }

    public void Dispose()
    {
      Client.Dispose();
      host.Stop();
      // Deleting the folder is best effort; an IOException, for example from a file still held
      // open, is ignored.
      try
      {
        Directory.Delete( Folder, true );
      }
      catch( IOException )
      {
      }
    }

    /// <summary>
    /// A project, its main session (channels Lap and Speed, laps 1 and 2) and its alarms, written
    /// by the program's own managers.
    /// </summary>
    public static string WriteProject( string folder )
    {
      // The project names its session and alarm files by relative names, and both are written into
      // the same folder.
      var projectFile = Path.Combine( folder, "Test.01K" );
      new ManagerProject { FilePath = projectFile }.SetValue(
        new LapMonitorProject
        {
          Name = "Test project", TelemetryFileFormat = TelemetryFileFormat.Gps, MainSessionFilePath = "Session.xml", AlarmFilePath = "Alarms.xml",
        }, true );

      var session = new SessionData
      {
        NameSession = "Test session", WatchingReportFilePath = Path.Combine( folder, "Report.csv" ),
        NameChannelAbsoluteLap = "Lap", NameChannelRun = "Run", NameChannelLapInRun = "LapInRun", NameChannelComment = "Comment", NameChannelTime = "Time",
      };
      // These indexes place each channel in an item's Values: Lap at 0 and Speed at 1.
      session.ChannelsData.ChannelIndexs.Add( "Lap", 0 );
      session.ChannelsData.ChannelIndexs.Add( "Speed", 1 );
      // Laps are added as 2, then 1, so the ascending order read back shows the API returns laps
      // by lap number. Lap 1 gets Values [1, 201] and a time of 91 s; lap 2 gets [2, 202] and 92
      // s.
      foreach( var lap in new[] { 2, 1 } )
      {
        var item = new ReportDataItem { AbsoluteLap = lap, Time = TimeSpan.FromSeconds( 90 + lap ) };
        item.Values.AddRange( new[] { lap, 200.0 + lap } );
        item.ValuesUsed.AddRange( new[] { true, true } );
        session.ChannelsData.Items.Add( lap, item );
      }
      new ManagerSession { FilePath = Path.Combine( folder, "Session.xml" ) }.SetValue( session, true );

      // A root group holding one alarm on channel Speed; the alarm tests refer to it by its
      // position in the tree.
      var root = new Alarm { Name = "All alarms", IsGroup = true };
      root.Items.Add( new Alarm { Name = "Speed high", ChannelName = "Speed" } );
      new ManagerAlarm { FilePath = Path.Combine( folder, "Alarms.xml" ) }.SetValue( root, true );
      return projectFile;
    }
  }

  public class WebApiTests : IClassFixture<WebApiFixture>
  {
    private readonly WebApiFixture fixture;

    public WebApiTests( WebApiFixture fixture )
    {
      this.fixture = fixture;
    }

    private HttpClient Client => fixture.Client;

    [Fact]
    public async Task ReadsTheOpenedProject()
    {
      // Responses are deserialized into the API's Model types, not into the program's own classes.
      var project = JsonConvert.DeserializeObject<Model.Project>( await GetOk( "project" ) );
      Assert.Equal( "Test project", project.Name );
      Assert.False( project.IsLocked );
      Assert.Equal( Model.TelemetryFileFormat.Gps, project.TelemetryFileFormat );

      var session = JsonConvert.DeserializeObject<Model.Session>( await GetOk( "session" ) );
      Assert.Equal( "Test session", session.NameSession );
      Assert.Equal( new[] { 1, 2 }, session.ChannelsData.Items.Select( x => x.AbsoluteLap ) );
      Assert.Equal( new[] { 201.0, 202.0 }, session.ChannelsData.Items.Select( x => x.Values[1] ) );
      // Items[1] is lap 2, whose 92 s time comes back as 92000, that is, in milliseconds.
      Assert.Equal( 92000, session.ChannelsData.Items[1].Time );

      var channels = JsonConvert.DeserializeObject<string[]>( await GetOk( "session/channels" ) );
      // Sorted because the test does not pin down the order in which the API lists channels.
      Assert.Equal( new[] { "Lap", "Speed" }, channels.OrderBy( x => x ) );

      var alarms = JsonConvert.DeserializeObject<Model.Alarm>( await GetOk( "alarms" ) );
      Assert.Equal( "All alarms", alarms.Name );
      var alarm = Assert.Single( alarms.Items );
      Assert.Equal( "Speed high", alarm.Name );
      Assert.Equal( "Speed", alarm.ChannelName );
    }

    [Fact]
    public async Task TagSetByPostIsReadBack()
    {
      // The tag goes to the lap in the Lap display mode, which needs a selected alarm.
      fixture.Model.SrvAlarm.SelectedAlarmId = fixture.Model.SrvAlarm.AlarmsTree.Items[0].Id;
      fixture.Model.SrvAlarm.LapSelectionMode = LapSelectionDisplayMode.Lap;
      // The tag is checked twice: through GET and in the model's session, where Items is keyed by
      // lap number, so Items[2] is lap 2.
      var response = await Client.PostAsync( "session/tag/wet/lap/2", null );
      Assert.Equal( HttpStatusCode.OK, response.StatusCode );
      Assert.Equal( "wet", JsonConvert.DeserializeObject<string>( await GetOk( "session/tag/2" ) ) );
      Assert.Equal( "wet", fixture.Model.MngMainSession.GetValue().ChannelsData.Items[2].Tag );
    }

    /// <summary>
    /// A group added at the top, one added inside it, and the first renamed: each stands where it
    /// was put, in GET alarms and in the alarms file, and the other alarms stay. A group is not
    /// updated as an alarm: PUT alarm naming it is refused and it stays a group.
    /// </summary>
    [Fact]
    public async Task GroupsAddedAndRenamedKeepTheOtherAlarms()
    {
      // A snapshot of the tree; the finally block writes it back with SetValue so that Alarms.xml
      // and later tests see the original alarms again.
      var before = fixture.Model.MngAlarms.GetValue();
      try
      {
        // Guid.Empty as the parent puts Engine at the top beside "Speed high"; Brakes then goes
        // inside Engine through its GroupId.
        var engine = JsonConvert.DeserializeObject<Model.Group>( await PostOk( "alarm/group/Engine/in/" + Guid.Empty ) );
        var brakes = JsonConvert.DeserializeObject<Model.Group>( await PostOk( "alarm/group/Brakes/in/" + engine.GroupId ) );
        var rename = await Client.PutAsync( "alarm/group/" + engine.GroupId + "/rename/Motor", null );
        Assert.Equal( HttpStatusCode.OK, rename.StatusCode );
        // An alarm body carrying the Brakes group's id; PUT alarm must answer 403 with "group" in
        // the message, and Brakes must still be listed among the groups.
        var asAlarm = new Model.Alarm { Id = brakes.GroupId, Name = "Brakes", ChannelName = "Speed", AlarmSets = new() };
        await AssertStatus( HttpStatusCode.Forbidden, "group", await Client.PutAsync( "alarm", new StringContent( JsonConvert.SerializeObject( asAlarm ), Encoding.UTF8, "application/json" ) ) );
        Assert.Contains( JsonConvert.DeserializeObject<Model.Group[]>( await GetOk( "alarm/groups" ) ), g => g.GroupId == brakes.GroupId );

        var alarms = JsonConvert.DeserializeObject<Model.Alarm>( await GetOk( "alarms" ) );
        Assert.Equal( "All alarms", alarms.Name );
        Assert.Equal( new[] { "Speed high", "Motor" }, alarms.Items.Select( x => x.Name ) );
        Assert.Equal( "Brakes", Assert.Single( alarms.Items[1].Items ).Name );
        // The file check sorts the four names, then confirms that Brakes is nested under the
        // element holding Motor.
        var names = System.Xml.Linq.XDocument.Load( Path.Combine( fixture.Folder, "Alarms.xml" ) ).Descendants( "Name" ).ToList();
        Assert.Equal( new[] { "All alarms", "Brakes", "Motor", "Speed high" }, names.Select( x => x.Value ).OrderBy( x => x ) );
        Assert.Contains( names.Single( x => x.Value == "Motor" ).Parent.Descendants( "Name" ), x => x.Value == "Brakes" );
      }
      finally
      {
        fixture.Model.MngAlarms.SetValue( before, true );
      }
    }

    [Fact]
    public async Task ErrorsAnswerWithTheirStatus()
    {
      // No main session: 404.
      var session = fixture.Model.MngMainSession.GetValue();
      // SetValueWithoutWrite swaps the value in memory only, so the session file on disk stays
      // untouched while the 404 is checked.
      fixture.Model.MngMainSession.SetValueWithoutWrite( null );
      try
      {
        await AssertStatus( HttpStatusCode.NotFound, "no current main session", await Client.GetAsync( "session" ) );
      }
      finally
      {
        fixture.Model.MngMainSession.SetValueWithoutWrite( session );
      }

      // Blank channel name in PUT session: 400.
      var body = JsonConvert.DeserializeObject<Model.Session>( await GetOk( "session" ) );
      // A whitespace-only channel name is refused with 400 naming the field, and the stored
      // session keeps "Lap".
      body.NameChannelAbsoluteLap = " ";
      var put = await Client.PutAsync( "session", new StringContent( JsonConvert.SerializeObject( body ), Encoding.UTF8, "application/json" ) );
      await AssertStatus( HttpStatusCode.BadRequest, "NameChannelAbsoluteLap", put );
      Assert.Equal( "Lap", fixture.Model.MngMainSession.GetValue().NameChannelAbsoluteLap );

      // Locked project: 403, and the tag is left as it was.
      var project = fixture.Model.MngProject.GetValue();
      // Cloned so the stored project is not changed; the locked copy is set in memory only and
      // swapped back in the finally block.
      var locked = (LapMonitorProject)project.Clone();
      locked.IsSessionDataLocked = true;
      fixture.Model.MngProject.SetValueWithoutWrite( locked );
      try
      {
        await AssertStatus( HttpStatusCode.Forbidden, "lock", await Client.PostAsync( "session/tag/dry/lap/1", null ) );
        Assert.True( JsonConvert.DeserializeObject<Model.Project>( await GetOk( "project" ) ).IsLocked );
      }
      finally
      {
        fixture.Model.MngProject.SetValueWithoutWrite( project );
      }
      // Checked after unlocking: the refused POST left lap 1's tag unchanged.
      Assert.NotEqual( "dry", fixture.Model.MngMainSession.GetValue().ChannelsData.Items[1].Tag );
    }

    /// <summary>
    /// The Swagger document: versioned routes (1.0 substituted) and the XML comments of the
    /// controllers.
    /// </summary>
    [Fact]
    public async Task SwaggerDocumentDescribesTheApi()
    {
      // The leading slash resolves from the server root, outside the versioned base path.
      var document = await GetOk( "/swagger/docs/1.0/swagger.json" );
      Assert.Contains( "\"swagger\": \"2.0\"", document );
      Assert.Contains( "/lapmonitor/v1.0/session/tag/{tag}/lap/{lapNumber}", document );
      Assert.Contains( "Project_GetCurrentProject", document );
      Assert.Contains( "Get current project", document );
    }

    /// <summary>
    /// The start itself, as the README runs it: AppModel.StartWebApiServer's licence check, which
    /// the licence stand-in never passes, decides, so it serves nothing and exits with 1.
    /// </summary>
    [Fact]
    public void TheStartRefusesWithoutTheLicence()
    {
      var folder = Path.Combine( fixture.Folder, "Start" );
      Directory.CreateDirectory( folder );
      // Runs the built assembly through the dotnet host with a freshly written project and a URL,
      // then checks its exit code and error text.
      var start = new System.Diagnostics.ProcessStartInfo( "dotnet" )
      {
        RedirectStandardError = true, RedirectStandardOutput = true,
      };
      start.ArgumentList.Add( Path.Combine( AppContext.BaseDirectory, "LapMonitor.WebApi.dll" ) );
      start.ArgumentList.Add( WebApiFixture.WriteProject( folder ) );
      start.ArgumentList.Add( "http://127.0.0.1:9" );
      using var process = System.Diagnostics.Process.Start( start );
      // Standard error is read asynchronously while standard output is drained, so neither pipe
      // can fill up and block the child process.
      var error = process.StandardError.ReadToEndAsync();
      process.StandardOutput.ReadToEnd();
      // Waits at most 120 seconds for the process to exit.
      Assert.True( process.WaitForExit( 120000 ) );
      Assert.Equal( 1, process.ExitCode );
      Assert.Contains( "licence does not allow the web API", error.Result );
    }

    /// <summary>
    /// Asserts a 200 response and puts the status and body in the failure message; returns the body
    /// text.
    /// </summary>
    private async Task<string> GetOk( string uri )
    {
      var response = await Client.GetAsync( uri );
      var text = await response.Content.ReadAsStringAsync();
      Assert.True( response.StatusCode == HttpStatusCode.OK, uri + ": " + (int)response.StatusCode + " " + text );
      return text;
    }

    private async Task<string> PostOk( string uri )
    {
      var response = await Client.PostAsync( uri, null );
      var text = await response.Content.ReadAsStringAsync();
      Assert.True( response.StatusCode == HttpStatusCode.OK, uri + ": " + (int)response.StatusCode + " " + text );
      return text;
    }

    /// <summary>
    /// Checks the status and that the body contains messagePart, ignoring case; the body goes into
    /// the failure message when the status differs.
    /// </summary>
    private static async Task AssertStatus( HttpStatusCode expected, string messagePart, HttpResponseMessage response )
    {
      var text = await response.Content.ReadAsStringAsync();
      Assert.True( response.StatusCode == expected, (int)response.StatusCode + " " + text );
      Assert.Contains( messagePart, text, StringComparison.OrdinalIgnoreCase );
    }
  }
}
