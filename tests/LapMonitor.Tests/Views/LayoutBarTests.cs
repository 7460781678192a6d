using System.Reflection;
using System.Windows.Forms;
using Atom.Mvp.Factory;
using Atom.Mvp.Form.Controls.MultiLayout;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The layout bar under the docked views (AtomMultiLayout), whose requests the program's layout
  /// manager (LayoutManagerWinForm) handles, over the Layout folder the main window gives it for
  /// the project.
  /// </summary>
  [Collection( "Model" )]
  public class LayoutBarTests
  {
    /// <summary>
    /// The bar's add button makes a layout of the views docked now and writes its file in the
    /// project's Layout folder; a second one added and changed, clicking the first one's tab
    /// brings its views back.
    /// </summary>
    [Fact]
    public void AddingALayoutWritesItsFileAndSelectingAnotherSwitchesTheViews()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      // The main window's presenter gives the layout manager the project's Layout folder.
      ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var bar = (AtomMultiLayout)( (ViewFactoryWin)ViewHost.ViewManager ).DockPanel;
      string folder = Path.Combine( mdl.SrvProjectData.ProjectPath, "Layout" );
      try
      {
        ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        Add( bar );
        string[] files = Directory.GetFiles( folder, "*.xml" );
        Assert.Single( files );
        Assert.Contains( "PersistString=\"" + ViewEntryNames.LapSelection + "\"", File.ReadAllText( files[0] ) );

        Add( bar );
        Assert.Equal( 2, Directory.GetFiles( folder, "*.xml" ).Length );
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Open<System.Windows.Forms.Form>( ViewEntryNames.Log );

        Press( Item( bar, "Layout" ) );
        Assert.True( ViewHost.PumpUntil( () => Docked( bar ).SequenceEqual( new[] { ViewEntryNames.LapSelection } ) ) );
      }
      finally
      {
        ViewHost.ViewManager.LayoutManager.UnloadCurrentLayout();
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Close( ViewEntryNames.Log );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// Unloading the layouts (another project opens) closes the views and the tabs without
    /// bringing up the warning that a view was lost.
    /// </summary>
    [Fact]
    public void UnloadingTheLayoutsLeavesTheWarningBehindTheDockPanel()
    {
      _ = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10) );
      ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var bar = (AtomMultiLayout)( (ViewFactoryWin)ViewHost.ViewManager ).DockPanel;
      var label = (Control)typeof( AtomMultiLayout ).GetField( "m_lblControlIsLostOrUnexpected", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( bar );
      try
      {
        ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        Add( bar );
        ViewHost.ViewManager.LayoutManager.UnloadCurrentLayout();
        Assert.True( label.Parent.Controls.GetChildIndex( label ) > label.Parent.Controls.GetChildIndex( bar.TabLayout ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// Hiding the only tab leaves the bar with no tab shown and the program running; the bar's menu
    /// lists the hidden tab, and its entry shows it again.
    /// </summary>
    [Fact]
    public void TheOnlyTabHiddenIsShownAgainFromTheMenu()
    {
      _ = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10) );
      ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var bar = (AtomMultiLayout)( (ViewFactoryWin)ViewHost.ViewManager ).DockPanel;
      try
      {
        ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        Add( bar );
        LayoutTab tab = BehindCheck.Field<Dictionary<Guid, LayoutTab>>( bar, "m_layouts" ).Values.Single();
        // The tab menu's hide entry, once its confirm box is answered.
        typeof( AtomMultiLayout ).GetMethod( "HideLayout", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( bar, new object[] { tab.LayoutId, false } );
        Assert.False( tab.IsVisible );

        var menu = BehindCheck.Field<PopupMenu>( bar, "m_popupMenu" );
        menu.ShowPopup( Control.MousePosition );
        var entry = menu.ItemLinks.Single( link => link.Caption == tab.DisplayName );
        Press( (ToolStripItem)typeof( BarItemLink ).GetProperty( "ToolStripItem", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( entry ) );
        Assert.True( tab.IsVisible );
      }
      finally
      {
        ViewHost.ViewManager.LayoutManager.UnloadCurrentLayout();
        ViewHost.Close( ViewEntryNames.LapSelection );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// The bar's add button: as a drop-down (the bar has layouts) it opens the menu whose entry adds
    /// a layout; as a plain button it adds one.
    /// </summary>
    internal static void Add( AtomMultiLayout bar )
    {
      ToolStripItem button = Item( bar, "Reset a layout" );
      Press( button );
      if( button is ToolStripDropDownButton )
      {
        var menu = (PopupMenu)typeof( AtomMultiLayout ).GetField( "m_popupMenu", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( bar );
        var entry = menu.ItemLinks.First( link => link.Caption == "Reset a layout" );
        Press( (ToolStripItem)typeof( BarItemLink ).GetProperty( "ToolStripItem", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( entry ) );
      }
    }

    /// <summary>
    /// The names of the views docked in the bar's dock panel.
    /// </summary>
    private static IEnumerable<string> Docked( AtomMultiLayout bar )
    {
      return bar.TabLayout.Contents.Select( content => ( (Atom.Mvp.IView)content ).ViewName );
    }

    /// <summary>
    /// The item of the bar's strip that shows the text, once it shows it (the docked views' own
    /// strips are in the bar too).
    /// </summary>
    private static ToolStripItem Item( AtomMultiLayout bar, string text )
    {
      var strips = ViewHost.FindAll( bar, nameof( CustomBarControl ) ).Cast<CustomBarControl>().ToList();
      ToolStripItem item = null;
      Assert.True( ViewHost.PumpUntil( () => ( item = strips.SelectMany( s => s.Items.Cast<ToolStripItem>() ).FirstOrDefault( i => i.Text == text ) ) != null ) );
      return item;
    }

    /// <summary>
    /// A drop-down button opens its menu as the mouse presses it; any other item (a button, a menu
    /// entry) is clicked.
    /// </summary>
    private static void Press( ToolStripItem item )
    {
      if( item is ToolStripDropDownButton dropDown )
        dropDown.ShowDropDown();
      else
        item.PerformClick();
      ViewHost.Pump( 200 );
    }
  }
}
