using System.Windows.Forms;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The channels summary (PresenterAlarmSummary on ViewAlarmSummary).
  /// </summary>
  [Collection( "Model" )]
  public class AlarmSummaryTests
  {
    /// <summary>
    /// The summary lists every alarm of the project, groups as folders: its name, channel,
    /// settings of the base alarm set. A click on the Name header sorts by name.
    /// </summary>
    [Fact]
    public void SummaryListsTheAlarmsWithTheirSettings()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      mdl.SrvAlarm.AddGroup( mdl.SrvAlarm.AlarmsTree.Id );
      Alarm group = mdl.SrvAlarm.AlarmsTree.Items.Single( a => a.IsGroup );
      mdl.SrvAlarm.RenameItem( group.Id, "Engine" );
      Alarm alert = TestAlarms.Add( mdl, "B speed alert", 15, group.Id );
      Alarm ok = TestAlarms.Add( mdl, "A speed ok", 100 );

      var view = ViewHost.Open<ViewAlarmSummary>( ViewEntryNames.AlarmSummary );
      try
      {
        DataGridView grid = view.Grid;
        string baseSet = mdl.SrvAlarm.GetAlarmSets()[0];
        string alertMax = PresenterAlarmSummary.GetSetColumnName( baseSet, "RangeAlertMax" );
        Func<IEnumerable<string>> rows = () => grid.Rows.Cast<DataGridViewRow>().Select( r =>
          string.Join( ";", r.Cells[(int)AlarmSummaryColumn.Folder].Value, r.Cells[(int)AlarmSummaryColumn.Name].Value, r.Cells[(int)AlarmSummaryColumn.ChannelName].Value,
                       r.Cells[alertMax].Value ) ).ToList();

        // Sorted by folder first: the root's alarm, then the group's.
        Assert.Equal( new[] { ";A speed ok;Speed;100", "Engine;B speed alert;Speed;15" }, rows() );
        Assert.Equal( (int)AlarmSummaryColumn.FirstSetColumn + (int)AlarmSummaryColumn.ColumnsCountPerAlarmSet, grid.Columns.Count );
        Assert.False( grid.Columns[(int)AlarmSummaryColumn.Guid].Visible );

        // Sort by name, descending after the first click's ascending.
        typeof( DataGridView ).GetMethod( "OnColumnHeaderMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
          .Invoke( grid, new object[] { new DataGridViewCellMouseEventArgs( (int)AlarmSummaryColumn.Name, -1, 1, 1, new MouseEventArgs( MouseButtons.Left, 1, 1, 1, 0 ) ) } );
        Assert.Equal( new[] { ";A speed ok;Speed;100", "Engine;B speed alert;Speed;15" }, rows() );
        typeof( DataGridView ).GetMethod( "OnColumnHeaderMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
          .Invoke( grid, new object[] { new DataGridViewCellMouseEventArgs( (int)AlarmSummaryColumn.Name, -1, 1, 1, new MouseEventArgs( MouseButtons.Left, 1, 1, 1, 0 ) ) } );
        Assert.Equal( new[] { "Engine;B speed alert;Speed;15", ";A speed ok;Speed;100" }, rows() );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmSummary );
      }
    }
  }
}
