using System.Windows.Forms;
using System.Xml.Serialization;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The lap selection screen (PresenterLapSelection on ViewLapSelection) over the open project's
  /// session.
  /// </summary>
  [Collection( "Model" )]
  public class LapSelectionTests
  {
    /// <summary>
    /// The screen shows a tile per lap of the session; clicking a lap's tile sets the lap unused,
    /// and the session written to its file holds the lap unused.
    /// </summary>
    [Fact]
    public void LapClickedUnusedIsWrittenToTheSession()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20), (2, 1, "", 30) );
      mdl.SrvAlarm.SelectedAlarmId = Guid.Empty;
      var view = ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
      try
      {
        List<Control> tiles = null;
        Assert.True( ViewHost.PumpUntil( () => ( tiles = ViewHost.FindAll( view, "LapItemControl" ) ).Count == 3 ), "lap tiles: " + tiles?.Count );
        Control lap2 = tiles.Single( t => (int)t.GetType().GetProperty( "LapNumber" ).GetValue( t ) == 2 );
        Assert.True( (bool)lap2.GetType().GetProperty( "Pushed" ).GetValue( lap2 ) );

        ViewHost.Click( lap2 );

        Assert.False( mdl.SrvSession.GetLapValue( 2 ).IsUsed );
        Assert.True( mdl.SrvSession.GetLapValue( 1 ).IsUsed );
        string file = mdl.MngMainSession.FilePath;
        SessionData written = ModelHost.WaitFor( () => Read( file ), s => s != null && !s.ChannelsData.Items[2].IsUsed );
        Assert.False( written.ChannelsData.Items[2].IsUsed );
        Assert.True( written.ChannelsData.Items[1].IsUsed && written.ChannelsData.Items[3].IsUsed );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.LapSelection );
      }
    }

    private static SessionData Read( string file )
    {
      try
      {
        using( var stream = File.OpenRead( file ) )
          return (SessionData)new XmlSerializer( typeof( SessionData ) ).Deserialize( stream );
      }
      catch( Exception ex ) when( ex is IOException || ex is InvalidOperationException )
      {
        return null;
      }
    }
  }
}
