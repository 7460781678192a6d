using System.Reflection;
using LapMonitor.ModelMetier;
using LapMonitor.ObjectData;
using Xunit;

namespace LapMonitor.Tests.ModelMetier
{
  /// <summary>
  /// The model's jobs through AppModel, as the program joins it (see ModelHost). The model is one
  /// per process, so these tests run one after the other.
  /// </summary>
  [Collection( "Model" )]
  public class ModelTests
  {
    private static readonly (int, int, string, double)[] ThreeLaps = { (1, 1, "Out Lap", 101.5), (1, 2, "", 120), (2, 1, "Run", 99) };

    private static AppModel Mdl => ModelHost.Model;

    /// <summary>
    /// A project created over a lap report, then opened again from its file, holds the report:
    /// laps, runs, channel values, lap markers and tags.
    /// </summary>
    [Fact]
    public void CreatedProjectOpensWithItsReport()
    {
      string projectFile = ModelHost.CreateProject( out _, ThreeLaps );
      Mdl.SrvProjectData.OpenProject( projectFile, false );

      Assert.Equal( "P", Mdl.MngProject.GetValue().Name );
      var session = Mdl.SrvSession;
      Assert.True( session.ContainsLap( 3 ) && session.ContainsRun( 2 ) && !session.ContainsRun( 3 ) );
      Assert.Equal( new Dictionary<int, double> { [1] = 101.5, [2] = 120, [3] = 99 }, session.GetDataFiltered( "Speed", false ) );
      Assert.Equal( "Out Lap", session.GetLapValue( 1 ).Comment );
      Mdl.MngMainSession.SetLapTag( 2, "wet", true );
      Assert.Contains( new KeyValuePair<int, string>( 2, "wet" ), Mdl.MngMainSession.GetAllTags( new[] { "Speed" } ) );
    }

    /// <summary>
    /// Reloading the report after laps were written to it adds them to the session.
    /// </summary>
    [Fact]
    public void ReportReloadsAfterItGrows()
    {
      ModelHost.CreateProject( out string report, ThreeLaps );
      ModelHost.WriteReport( report, ThreeLaps.Concat( new[] { (2, 2, "", 130.0) } ).ToArray() );

      Assert.True( Mdl.SrvSession.LoadReport( true ) );
      Assert.Equal( 130, Mdl.SrvSession.GetDataFiltered( "Speed", false )[4] );
    }

    /// <summary>
    /// Once a project has loaded, the alarm service runs its full pass over the alarms.
    /// </summary>
    [Fact]
    public void AlarmsAreComputedOnceTheProjectHasLoaded()
    {
      ModelHost.CreateProject( out _, ThreeLaps );
      Assert.True( ModelHost.WaitFor( () => Mdl.SrvAlarm.IsAlarmComputedOnce, computed => computed ) );
    }

    /// <summary>
    /// A lap and a run marked unused drop out of the filtered channel values.
    /// </summary>
    [Fact]
    public void UnusedLapAndRunLeaveTheFilteredValues()
    {
      ModelHost.CreateProject( out _, (1, 1, "", 1), (1, 2, "", 2), (2, 1, "", 3), (3, 1, "", 4) );
      Mdl.SrvSession.SetLapUsed( 1, false, true );
      Mdl.SrvSession.SetRunUsed( 2, false, true );

      Assert.Equal( new[] { 2, 4 }, Mdl.SrvSession.GetDataFiltered( "Speed", false ).Keys.OrderBy( x => x ) );
    }

    /// <summary>
    /// The main session exports to CSV: the channel names, their units, then one line per lap. A
    /// lap comment holding the separator is quoted, so its line keeps the columns; a lap of over an
    /// hour keeps its hour, counted in its minutes.
    /// </summary>
    [Fact]
    public void SessionExportsToCsv()
    {
      ModelHost.CreateProject( out string report, (1, 1, "\"wet; slicks\"", 101.5), (1, 2, "", 120), (2, 1, "Run", 99) );
      string csv = Path.Combine( Path.GetDirectoryName( report ), "export.csv" );

      Assert.True( Mdl.SrvExportCsv.ExportData( csv ).IsSuccess );
      // The file is written on a thread of its own.
      string[] lines = ModelHost.WaitFor( () => File.Exists( csv ) ? File.ReadAllLines( csv ) : null, x => x?.Length == 5 );
      Assert.Contains( "Speed", lines[0] );
      Assert.Equal( 5, lines.Length );
      Assert.Contains( "120", lines[3] );
      // The lap, run and lap-in-run columns hold the report's numbers.
      Assert.StartsWith( "3;2;1;", lines[4] );
      Assert.Contains( ";\"wet; slicks\";101.5;", lines[2] );

      string dir = ModelHost.NewDir();
      File.WriteAllText( Path.Combine( dir, "report.csv" ), "Lap;Run;LapInRun;LapTime;Comment;Speed\n1;1;1;1:05:04.300;;100\n" );
      Mdl.SrvProjectData.CreateProject( dir, "P", Path.Combine( dir, "report.csv" ), null, LapMonitor.StaticData.TelemetryFileFormat.Gps );
      csv = Path.Combine( dir, "export.csv" );
      Assert.True( Mdl.SrvExportCsv.ExportData( csv ).IsSuccess );
      lines = ModelHost.WaitFor( () => File.Exists( csv ) ? File.ReadAllLines( csv ) : null, x => x?.Length == 3 );
      Assert.StartsWith( "1;1;1;65:04.3;", lines[2] );
    }

    /// <summary>
    /// An alarm dragged into a group (SrvAlarm.MoveAlarm, as the alarm tree moves it): the group it
    /// moved into is recomputed and announced.
    /// </summary>
    [Fact]
    public void AlarmMovedIntoAGroupRecomputesThatGroup()
    {
      ModelHost.CreateProject( out _, ThreeLaps );
      Guid root = Mdl.MngAlarms.AlarmsTree.Id;
      // Ten items, so that a group of one is recomputed alone rather than by a full pass.
      for( int i = 0; i < 8; i++ )
        Mdl.MngAlarms.AddAlarm( root, true );
      Alarm group = Mdl.MngAlarms.AddGroup( root, true );
      Alarm alarm = Mdl.MngAlarms.AddAlarm( root, true );
      // The full pass the additions scheduled has stored the empty group's result.
      Assert.NotNull( ModelHost.WaitFor( () => Mdl.MngResult.GetResultAlarm( group.Id ), result => result != null ) );
      var computed = new Recorder( LabelMvpMsg.AlarmsComputed );
      try
      {
        Mdl.SrvAlarm.MoveAlarm( alarm.Id, group.Id, true );
        Assert.Equal( group.Id, Mdl.MngAlarms.GetParent( alarm.Id ).Id );
        Assert.True( ModelHost.WaitFor( () => computed.Received( group.Id ), received => received ) );
      }
      finally
      {
        computed.Stop();
      }
    }

    /// <summary>
    /// The popup list reads the alarms' stored results: an alert computed on a lap lists that lap.
    /// </summary>
    [Fact]
    public void AlarmPopupListReadsTheStoredAlert()
    {
      ModelHost.CreateProject( out _, ThreeLaps );
      Alarm alarm = Views.TestAlarms.Add( Mdl, "Speed alert", 110 );
      alarm.RangeAlertPopupEnabled = true;
      Mdl.SrvAlarm.SetAlarmValue( alarm, true );
      Assert.Equal( ResultStatus.Alert, Views.TestAlarms.Compute( Mdl, Mdl.SrvAlarm.GetAlarm( alarm.Id ) ).Status );

      var laps = Mdl.MngMainSession.GetValue().ChannelsData.Items.Values.ToList();
      AlarmPopupData popup = Assert.Single( Mdl.SrvAlarm.GetAlarmPopupByStatus( laps, ResultStatus.Alert ) );
      Assert.Equal( alarm.Id, popup.Alarm.Id );
      Assert.Equal( new[] { 2 }, popup.LapsError );
    }

    /// <summary>
    /// Importing another project brings its alarms, its lap filters and its lap tags into the open
    /// project.
    /// </summary>
    [Fact]
    public void ProjectImportBringsAlarmsFiltersAndTags()
    {
      string source = ModelHost.CreateProject( out _, ThreeLaps );
      Alarm alarm = Mdl.MngAlarms.AddAlarm( Mdl.MngAlarms.AlarmsTree.Id, true );
      alarm.Name = "Imported alarm";
      Mdl.SrvAlarm.SetAlarmValue( alarm, true );
      var filters = Mdl.MngLapFilters.GetValue();
      filters.Filters["Speed"] = new LapFilterItem { ChannelName = "Speed", ExcludeValue = true, MinValue = 100, Maxvalue = 125 };
      Mdl.MngLapFilters.SetValue( filters, true );
      Mdl.MngMainSession.SetLapTag( 3, "wet", true );

      ModelHost.CreateProject( out _, ThreeLaps );
      var result = ModelHost.Resolve<IServices.IServiceImport>().ImportProjectData( source, true, true, true );

      Assert.True( result.IsSuccess, result.ErrorMsg );
      Assert.Contains( Mdl.MngAlarms.AlarmsTree.Items, x => x.Name == "Imported alarm" );
      Assert.Equal( 125, Mdl.MngLapFilters.GetValue().Filters["Speed"].Maxvalue );
      Assert.Equal( "wet", Mdl.SrvSession.GetLapValue( 3 ).Tag );
    }

    /// <summary>
    /// Range, moving mean and linear regression results of an alarm on the session's values. The
    /// alarm computation is licence-gated, so the computations behind the check are called.
    /// </summary>
    [Fact]
    public void AlarmComputesRangeMovingMeanAndRegression()
    {
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 11), (1, 3, "", 12), (1, 4, "", 30), (1, 5, "", 14), (1, 6, "", 15) );
      Alarm alarm = Mdl.MngAlarms.AddAlarm( Mdl.MngAlarms.AlarmsTree.Id, true );
      alarm.ChannelName = "Speed";
      alarm.RangeAlarmEnabled = true;
      alarm.RangeWarningMin = 0; alarm.RangeWarningMax = 13; alarm.RangeWarningNbLap = 1;
      alarm.RangeAlertMin = 0; alarm.RangeAlertMax = 20; alarm.RangeAlertNbLap = 1;
      alarm.MovingMeanEnabled = true;
      alarm.MovingMeanSizeMean = 3; alarm.MovingMeanDeltaMin = 5; alarm.MovingMeanDeltaMax = 5;
      alarm.MovingMeanWarningNbLap = 1; alarm.MovingMeanAlertNbLap = 1;
      alarm.LinearRegressionEnabled = true;
      alarm.LinearRegressionCalculNbLap = 6; alarm.LinearRegressionNbLapMiniForCalculate = 2;
      alarm.LinearRegressionRangeWarning = 1000; alarm.LinearRegressionRangeAlert = 2000;
      Mdl.SrvAlarm.SetAlarmValue( alarm, true );

      var values = Mdl.SrvSession.GetDataFiltered( "Speed", alarm.IntegrateValue );
      var result = new AlarmResult();
      foreach( string calculation in new[] { "CalculateRangeAlarm", "CalculateMovingMeanAlarm", "CalculateLinearRegressionAlarm" } )
      {
        var arguments = new object[] { Mdl.SrvAlarm.GetAlarm( alarm.Id ), values, result };
        Mdl.SrvAlarm.GetType().GetMethod( calculation, BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( Mdl.SrvAlarm, arguments );
        result = (AlarmResult)arguments[2];
      }

      Assert.Equal( new[] { 4 }, result.AlarmResultRange.PointsAlert.Keys );
      Assert.Equal( new[] { 5, 6 }, result.AlarmResultRange.PointsWarning.Keys.OrderBy( x => x ) );
      Assert.Equal( new[] { 4 }, result.AlarmResultMovingMean.PointsAlert.Keys );
      // Least squares over laps 1 to 6: slope 26 / 17.5.
      Assert.Equal( 26 / 17.5, result.AlarmResultLinearRegression.A, 3 );
      Assert.False( result.AlarmResultLinearRegression.IsWarningAlarmRaised );
    }

    /// <summary>
    /// A report file that is gone loads nothing and leaves the session as it was.
    /// </summary>
    [Fact]
    public void MissingReportFileLoadsNothing()
    {
      ModelHost.CreateProject( out string report, ThreeLaps );
      File.Delete( report );

      Assert.True( Mdl.SrvSession.LoadReport( true ) );
      Assert.Equal( 3, Mdl.SrvSession.GetDataFiltered( "Speed", false ).Count );
    }

    /// <summary>
    /// A report without the lap column is not read into the session: a message box tells the
    /// user which channels are missing.
    /// </summary>
    [Fact]
    public void ReportWithoutLapColumnIsNotRead()
    {
      ModelHost.CreateProject( out string report, ThreeLaps );
      Mdl.SrvSession.StopReportWatcher();
      File.WriteAllText( report, "Run;LapInRun;LapTime;Comment;Speed\n1;1;00:01:30.000;;50\n1;2;00:01:31.000;;51\n" );

      lock( ModelHost.MessageBoxCaptions )
        ModelHost.MessageBoxCaptions.Clear();

      Assert.True( Mdl.SrvSession.LoadReport( true ) );
      Assert.Contains( "Not found channel", ModelHost.MessageBoxCaptions );
      Assert.DoesNotContain( 50.0, Mdl.SrvSession.GetDataFiltered( "Speed", false ).Values );
    }

    /// <summary>
    /// Records the arguments of one message of the model's bus.
    /// </summary>
    private sealed class Recorder : Atom.Mvp.Service<AppModel>
    {
      private readonly List<object> received = new List<object>();

      public Recorder( string message )
      {
        SubscribeMvpMsg( message, Atom.Mvp.MsgPriority.Normal );
      }

      public bool Received( object args )
      {
        lock( received )
          return received.Contains( args );
      }

      public void Stop() => UnsubscribeForAllMvpMsg();

      public override void OnMvpMsgreceived( string message, object args )
      {
        lock( received )
          received.Add( args );
      }
    }
  }
}
