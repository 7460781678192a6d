using System.Reflection;
using System.Windows.Forms;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Controls.MultiLayout;
using DevExpress.XtraTreeList;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using ZedGraph;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// A graph (PresenterGraph on ViewGraph) drawing the channels of the loaded session.
  /// </summary>
  [Collection( "Model" )]
  public class GraphTests
  {
    /// <summary>
    /// The session's channels are put in the channels tree (its "add all channels" menu), the
    /// Speed channel is dragged from the tree onto a new graph, and the graph draws a curve whose
    /// points are the session's Speed values by lap.
    /// </summary>
    [Fact]
    public void GraphDrawsTheChannelOfTheLoadedSession()
    {
      try
      {
        var (mdl, _, graph) = OpenGraphOfSpeed();
        var want = mdl.SrvSession.GetDataFiltered( "Speed", false ).OrderBy( p => p.Key ).Select( p => ((double)p.Key, p.Value) ).ToList();
        Assert.Equal( new[] { (1.0, 101.5), (2.0, 120.0), (3.0, 99.0) }, want );
        bool drawn = ViewHost.PumpUntil( () => graph.ZedGraph.GraphPane.CurveList.Any( c => Drawn( c ).SequenceEqual( want ) ) );
        Assert.True( drawn, "curves: " + string.Join( " | ", graph.ZedGraph.GraphPane.CurveList.Select( c => c.Label.Text + ": " + string.Join( ",", Drawn( c ) ) ) ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// With the graph of Speed open, the user clicks lap 2's tile in the lap selection, setting
    /// the lap unused: the graph paints its curve again without lap 2.
    /// </summary>
    [Fact]
    public void GraphOpenFollowsALapSetUnused()
    {
      try
      {
        var (_, _, graph) = OpenGraphOfSpeed();
        var all = new[] { (1.0, 101.5), (2.0, 120.0), (3.0, 99.0) };
        List<List<(double, double)>> painted = null;
        graph.Paint += ( s, e ) => painted = graph.GraphPane.CurveList.Where( c => c.IsVisible ).Select( Drawn ).ToList();
        Assert.True( ViewHost.PumpUntil( () => painted != null && painted.Any( c => c.SequenceEqual( all ) ) ), "painted: " + Show( painted ) );

        // Display > Lap selection docks the screen on top, beside the graph.
        var laps = ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        ViewHost.ViewManager.DockViewAtPosition( ViewEntryNames.LapSelection, string.Empty, Atom.Mvp.ViewDockState.Top );
        List<Control> tiles = null;
        Assert.True( ViewHost.PumpUntil( () => ( tiles = ViewHost.FindAll( laps, "LapItemControl" ) ).Count == 3 ), "lap tiles: " + tiles?.Count );
        ViewHost.Click( tiles.Single( t => (int)t.GetType().GetProperty( "LapNumber" ).GetValue( t ) == 2 ) );

        // Lap 2 leaves the curve of the used laps.
        var used = new[] { (1.0, 101.5), (3.0, 99.0) };
        Assert.True( ViewHost.PumpUntil( () => painted.Any( c => c.SequenceEqual( used ) ) && !painted.Any( c => c.SequenceEqual( all ) ) ), "painted: " + Show( painted ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// With the graph of Speed open, a lap written to the watched report is read by the model,
    /// and the graph draws it once the alarms are computed, with no click.
    /// </summary>
    [Fact]
    public void GraphOpenDrawsALapReadLater()
    {
      try
      {
        var (mdl, _, graph) = OpenGraphOfSpeed();
        Assert.True( ViewHost.PumpUntil( () => graph.ZedGraph.GraphPane.CurveList.Any( c => c.Points.Count == 3 ) ), "the Speed curve is drawn" );

        ModelHost.WriteReport( mdl.MngMainSession.WatchingReportFilePath, (1, 1, "", 101.5), (1, 2, "", 120), (2, 1, "", 99), (2, 2, "", 130) );
        var want = new[] { (1.0, 101.5), (2.0, 120.0), (3.0, 99.0), (4.0, 130.0) };
        bool drawn = ViewHost.PumpUntil( () => graph.ZedGraph.GraphPane.CurveList.Any( c => Drawn( c ).SequenceEqual( want ) ) );
        Assert.True( drawn, "laps read: " + mdl.SrvSession.GetDataFiltered( "Speed", false ).Count + ", curves: " + string.Join( " | ", graph.ZedGraph.GraphPane.CurveList.Select( c => string.Join( ",", Drawn( c ) ) ) ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// Two graphs side by side in one pane: the first tab is clicked, then a middle click closes
    /// the second tab and one more the first. Both go with no error in the message loop, and the
    /// main window goes on: a new graph opens in it.
    /// </summary>
    [Fact]
    public void ClosingTheLastGraphTabLeavesTheWindowUsable()
    {
      var errors = new List<Exception>();
      System.Threading.ThreadExceptionEventHandler caught = ( s, e ) => errors.Add( e.Exception );
      Application.ThreadException += caught;
      try
      {
        var (_, first, _) = OpenGraphOfSpeed();
        ViewHost.ViewManager.ShowNewDockContent( ViewEntryNames.AlarmGraphItem );
        ViewHost.Pump( 200 );
        var tab1 = (ViewGraph)first.ViewInterface;
        var tab2 = ViewHost.ViewManager.GetAllPresenter().OfType<PresenterGraph>().Select( p => (ViewGraph)p.ViewInterface ).Single( g => g != tab1 );
        Assert.Same( tab1.DockHandler.Pane, tab2.DockHandler.Pane );
        var window = ( (Control)( (Atom.Mvp.Factory.ViewFactoryWin)ViewHost.ViewManager ).DockPanel ).FindForm();
        ViewHost.Activate( window );
        // The user last picked a channel in the channels tree.
        ViewHost.Find<TreeList>( (ViewAlarm)ViewHost.ViewManager.GetView( ViewEntryNames.Alarm ) ).Select();
        ViewHost.Pump( 100 );

        var strip = tab1.DockHandler.Pane.Controls.OfType<DockPaneStripBase>().Single();
        LapMonitor.Tests.Form.DockThemeTests.MouseOnTab( strip, "OnMouseDown", MouseButtons.Left, tab1 );
        ViewHost.Pump( 100 );
        LapMonitor.Tests.Form.DockThemeTests.MouseOnTab( strip, "OnMouseUp", MouseButtons.Middle, tab2 );
        ViewHost.Pump( 100 );
        Assert.True( tab2.IsDisposed );
        LapMonitor.Tests.Form.DockThemeTests.MouseOnTab( strip, "OnMouseUp", MouseButtons.Middle, tab1 );
        ViewHost.Pump( 100 );
        Assert.True( tab1.IsDisposed );
        Assert.Empty( errors );

        ViewHost.ViewManager.ShowNewDockContent( ViewEntryNames.AlarmGraphItem );
        Assert.True( ViewHost.PumpUntil( () => ViewHost.ViewManager.GetAllPresenter().OfType<PresenterGraph>().Any( p => ( (ViewGraph)p.ViewInterface ).Visible ) ) );
        Assert.Empty( errors );
      }
      finally
      {
        Application.ThreadException -= caught;
        ViewHost.Activate( null );
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// With the Speed alarm selected and the lap selection in channel mode (its datasource
    /// button), the graph keeps the alarm and its legend offers the channel's "laps in window"
    /// command, which asks the user through the graph's presenter.
    /// </summary>
    [Fact]
    public void LapsInWindowCommandReachesThePresenterInChannelMode()
    {
      try
      {
        var (mdl, presenter, graph) = OpenGraphOfSpeed();
        Alarm speed = mdl.SrvAlarm.AlarmsTree.Items.Single( a => a.ChannelName == "Speed" );
        Assert.True( ViewHost.PumpUntil( () => graph.ZedGraph.GraphPane.CurveList.Any( c => c.Points.Count == 3 ) ), "the Speed curve is drawn" );
        // The user selects the Speed alarm the graph shows (a click in the tree or the legend).
        mdl.SrvAlarm.SelectedAlarmId = Guid.Empty;
        mdl.SrvAlarm.SelectedAlarmId = speed.Id;
        mdl.SrvAlarm.LapSelectionMode = LapMonitor.StaticData.LapSelectionDisplayMode.Datasources;

        var legend = BehindCheck.Field<Control>( presenter.ViewInterface, "legendControl" );
        var lapsInWindow = BehindCheck.Field<Control>( legend, "btSetLapNotUsedInWindow" );
        Assert.True( ViewHost.PumpUntil( () => lapsInWindow.Enabled ), "the laps-in-window button is enabled" );
        Assert.Contains( graph.ZedGraph.GraphPane.CurveList, c => c.Points.Count == 3 );
        ModelHost.MessageBoxCaptions.Clear();
        BehindCheck.Click( lapsInWindow );
        Assert.True( ViewHost.PumpUntil( () => ModelHost.MessageBoxCaptions.Contains( "Channel use for laps" ) ), "asked: " + string.Join( ", ", ModelHost.MessageBoxCaptions ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// Lap tags are drawn on a graph only with the Tag licence, which is never granted here: the
    /// graph's redraw leaves them out. The drawing behind the check (the session's tags of the
    /// graph's channels handed to the view) puts each tag at its lap.
    /// </summary>
    [Fact]
    public void LapTagsAreDrawnFromBehindTheLicenceCheck()
    {
      try
      {
        var (mdl, presenter, graph) = OpenGraphOfSpeed();
        var view = (ViewGraph)presenter.ViewInterface;
        Assert.True( ViewHost.PumpUntil( () => graph.ZedGraph.GraphPane.CurveList.Any( c => c.Points.Count == 3 ) ), "the Speed curve is drawn" );
        mdl.MngMainSession.SetLapTag( 2, "wet", true );

        presenter.Refresh();
        ViewHost.Pump( 200 );
        Assert.DoesNotContain( graph.ZedGraph.GraphPane.GraphObjList.OfType<TextObj>(), t => t.Text == "wet" );

        // What PresenterGraph.DrawLapTags does after its licence check: on an axis that is
        // neither time nor XY, the tags of the graph's channels go to the view with no x mapping.
        Assert.DoesNotContain( view.AxisType, new[] { LapMonitor.StaticData.AxisType.Time, LapMonitor.StaticData.AxisType.XY } );
        var tags = mdl.MngMainSession.GetAllTags( new List<string> { "Speed" } );
        view.DrawLapTags( tags, null );
        ViewHost.Pump( 100 );

        TextObj wet = Assert.Single( graph.ZedGraph.GraphPane.GraphObjList.OfType<TextObj>(), t => t.Text == "wet" );
        Assert.Equal( 2, wet.Location.X );
        Assert.Contains( graph.ZedGraph.GraphPane.GraphObjList.OfType<TextObj>(), t => t.Text == "2" && t.Location.X == 2 );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    /// <summary>
    /// The graph of Speed kept in a layout (the layout bar's add) is brought back with its curve
    /// when the layouts are loaded, as the main window loads them when it opens.
    /// </summary>
    [Fact]
    public void GraphBroughtBackByALayoutDrawsItsCurve()
    {
      _ = ViewHost.Model;
      var layouts = ViewHost.ViewManager.LayoutManager;
      try
      {
        ViewHost.ViewManager.GetView( ViewRegistrations.Main );
        OpenGraphOfSpeed();
        LayoutBarTests.Add( (AtomMultiLayout)( (Atom.Mvp.Factory.ViewFactoryWin)ViewHost.ViewManager ).DockPanel );

        layouts.LoadAllLayout( true );
        var presenter = ViewHost.ViewManager.GetAllPresenter().OfType<PresenterGraph>().Single();
        var graph = ViewHost.Find<AtomZedGraph>( (ViewGraph)presenter.ViewInterface );
        Assert.True( ViewHost.PumpUntil( () => graph.GraphPane.CurveList.Any( c => c.Points.Count == 3 ) ), "the Speed curve is drawn" );
      }
      finally
      {
        layouts.UnloadCurrentLayout();
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// File > Open of a project whose layout holds the graph of Speed, from another project: the
    /// splash is shown while the layout docks its views, by the interface thread (under Mono a
    /// splash loop on a thread of its own takes the display event that the graph's paint waits
    /// for, and the open hangs), then the project is open with its curve drawn and the splash gone.
    /// </summary>
    [Fact]
    public void OpeningAProjectWhoseLayoutHoldsAGraphDrawsItBehindTheSplash()
    {
      var mdl = ViewHost.Model;
      var layouts = ViewHost.ViewManager.LayoutManager;
      var main = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var bar = (AtomMultiLayout)( (Atom.Mvp.Factory.ViewFactoryWin)ViewHost.ViewManager ).DockPanel;
      var splashShown = new List<bool>();
      EventHandler<DockContentEventArgs> docked = ( s, e ) =>
      {
        var splash = Application.OpenForms.OfType<ViewSplashScreen>().FirstOrDefault();
        splashShown.Add( splash != null && splash.Visible && !splash.InvokeRequired );
        // A splash on a thread of its own is closed before the graph paints, so the test fails
        // rather than hangs.
        if( splash != null && splash.InvokeRequired )
          ViewHost.ViewManager.CloseView( ViewEntryNames.Progress );
      };
      try
      {
        OpenGraphOfSpeed();
        LayoutBarTests.Add( bar );
        string first = mdl.SrvProjectData.ProjectFilePath;
        ModelHost.CreateProject( out _, (1, 1, "", 50) );
        ViewHost.Pump( 200 );

        bar.TabLayout.ContentAdded += docked;
        ( (PresenterMainForm)main.Presenter ).LoadProject( first, false );
        bar.TabLayout.ContentAdded -= docked;

        Assert.NotEmpty( splashShown );
        Assert.All( splashShown, Assert.True );
        var graph = ViewHost.Find<AtomZedGraph>( (ViewGraph)ViewHost.ViewManager.GetAllPresenter().OfType<PresenterGraph>().Single().ViewInterface );
        Assert.True( ViewHost.PumpUntil( () => graph.GraphPane.CurveList.Any( c => c.Points.Count == 3 ) ), "the Speed curve is drawn" );
        Assert.False( ViewHost.ViewManager.Exist( ViewEntryNames.Progress ) );
        Assert.DoesNotContain( Application.OpenForms.OfType<ViewSplashScreen>(), f => f.Visible );
      }
      finally
      {
        bar.TabLayout.ContentAdded -= docked;
        layouts.UnloadCurrentLayout();
        ViewHost.Close( ViewEntryNames.AlarmGraphItem );
        ViewHost.Close( ViewEntryNames.Alarm );
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A project over three laps, its channels added to the channels tree, a new graph, and the
    /// Speed channel dragged from the tree onto the graph.
    /// </summary>
    private static (LapMonitor.ModelMetier.AppModel, PresenterGraph, AtomZedGraph) OpenGraphOfSpeed()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 101.5), (1, 2, "", 120), (2, 1, "", 99) );

      var alarms = ViewHost.Open<ViewAlarm>( ViewEntryNames.Alarm );
      // Display > Channels docks the screen on the right, beside the graph.
      ViewHost.ViewManager.DockViewAtPosition( ViewEntryNames.Alarm, string.Empty, Atom.Mvp.ViewDockState.Right );
      TreeList tree = ViewHost.Find<TreeList>( alarms );
      tree.FocusedNode = null;
      ClickItem( alarms, "btnAddAllChannels" );
      Alarm speed = mdl.SrvAlarm.AlarmsTree.Items.Single( a => a.ChannelName == "Speed" );
      Assert.True( ViewHost.PumpUntil( () => tree.FindNodeByFieldValue( "Id", speed.Id ) != null ), "the tree shows the Speed channel" );

      ViewHost.ViewManager.ShowNewDockContent( ViewEntryNames.AlarmGraphItem );
      var presenter = ViewHost.ViewManager.GetAllPresenter().OfType<PresenterGraph>().Single();
      ViewHost.Pump( 200 );
      var graph = ViewHost.Find<AtomZedGraph>( (ViewGraph)presenter.ViewInterface );

      // The user drags the selected channel from the tree onto the graph.
      var node = tree.FindNodeByFieldValue( "Id", speed.Id );
      tree.FocusedNode = node;
      typeof( Control ).GetMethod( "OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic )
        .Invoke( graph, new object[] { new DragEventArgs( new DataObject( node ), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy ) } );
      return (mdl, presenter, graph);
    }

    private static List<(double, double)> Drawn( CurveItem c )
    {
      return Enumerable.Range( 0, c.Points.Count ).Select( i => (c.Points[i].X, c.Points[i].Y) ).OrderBy( p => p.Item1 ).ToList();
    }

    private static string Show( List<List<(double, double)>> curves )
    {
      return curves == null ? "nothing" : string.Join( " | ", curves.Select( c => string.Join( ",", c ) ) );
    }

    private static void ClickItem( ViewAlarm view, string field )
    {
      view.GetType().GetMethod( "SetPopupMenu", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( view, null );
      var item = (DevExpress.XtraBars.BarItem)view.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
      var link = item.Links[0];
      ( (ToolStripItem)link.GetType().GetProperty( "ToolStripItem", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( link ) ).PerformClick();
      ViewHost.Pump( 100 );
    }
  }
}
