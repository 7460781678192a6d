using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The channels tree (PresenterAlarm on ViewAlarm) over the open project's alarms.
  /// </summary>
  [Collection( "Model" )]
  public class AlarmTreeTests
  {
    /// <summary>
    /// Through the tree's menu and its editor: a group and an alarm are created, the alarm is
    /// renamed, dragged into the group, then deleted; the project's alarms follow each step and
    /// the tree shows them.
    /// </summary>
    [Fact]
    public void AlarmIsCreatedRenamedMovedAndDeleted()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      var view = ViewHost.Open<ViewAlarm>( ViewEntryNames.Alarm );
      try
      {
        TreeList tree = ViewHost.Find<TreeList>( view );
        Assert.Empty( mdl.SrvAlarm.AlarmsTree.Items );

        // A group, then an alarm, both at the top (nothing focused).
        tree.FocusedNode = null;
        ClickItem( view, "BtnAddGroup" );
        Alarm group = Assert.Single( mdl.SrvAlarm.AlarmsTree.Items );
        Assert.True( group.IsGroup );
        tree.FocusedNode = null;
        ClickItem( view, "BtnAddAlarm" );
        Assert.Equal( 2, mdl.SrvAlarm.AlarmsTree.Items.Count );
        Alarm alarm = mdl.SrvAlarm.AlarmsTree.Items.Single( a => !a.IsGroup );
        Assert.True( ViewHost.PumpUntil( () => Node( tree, alarm.Id ) != null && Node( tree, group.Id ) != null ), "the tree shows the new group and alarm" );

        // Rename: the menu opens the editor on the focused node, the user types the name.
        Focus( tree, alarm.Id );
        ClickItem( view, "btnRename" );
        TreeNode edited = Shown( tree, alarm.Id );
        typeof( TreeView ).GetMethod( "OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic )
          .Invoke( tree, new object[] { new NodeLabelEditEventArgs( edited, "Brake temperature" ) } );
        Assert.Equal( "Brake temperature", mdl.SrvAlarm.GetAlarm( alarm.Id ).Name );
        // The tree's row reads its name from its record, as a bound TreeList does.
        Assert.True( ViewHost.PumpUntil( () => ( tree.GetDataRecordByNode( Node( tree, alarm.Id ) ) as IViews.AlarmNode )?.Name == "Brake temperature" ), "the tree shows the new name" );

        // Move: the selected alarm is dropped on the group.
        Focus( tree, alarm.Id );
        System.Drawing.Rectangle target = Shown( tree, group.Id ).Bounds;
        var drop = tree.PointToScreen( new System.Drawing.Point( target.Left + 2, target.Top + target.Height / 2 ) );
        typeof( Control ).GetMethod( "OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic )
          .Invoke( tree, new object[] { new DragEventArgs( new DataObject( Node( tree, alarm.Id ) ), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move ) } );
        Assert.Equal( group.Id, mdl.MngAlarms.GetParent( alarm.Id ).Id );
        Assert.Single( mdl.SrvAlarm.AlarmsTree.Items );
        Assert.True( ViewHost.PumpUntil( () => Node( tree, alarm.Id )?.ParentNode == Node( tree, group.Id ) ), "the tree shows the alarm in the group" );

        // Delete the selected alarm.
        Focus( tree, alarm.Id );
        ClickItem( view, "BtnDelete" );
        Assert.Null( mdl.SrvAlarm.GetAlarm( alarm.Id ) );
        Assert.Empty( mdl.SrvAlarm.GetAlarm( group.Id ).Items );
        Assert.True( ViewHost.PumpUntil( () => Node( tree, alarm.Id ) == null && Node( tree, group.Id ) != null ), "the tree no longer shows the alarm" );

        // The alarms file holds the group and no alarm.
        string written = ModelHost.WaitFor( () => File.ReadAllText( mdl.MngAlarms.FilePath ), t => !t.Contains( alarm.Id.ToString() ) );
        Assert.Contains( group.Id.ToString(), written );
        Assert.DoesNotContain( alarm.Id.ToString(), written );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.Alarm );
      }
    }

    private static TreeListNode Node( TreeList tree, Guid id )
    {
      return tree.FindNodeByFieldValue( "Id", id );
    }

    /// <summary>
    /// The tree's shown node of the alarm.
    /// </summary>
    private static TreeNode Shown( TreeList tree, Guid id )
    {
      TreeListNode node = Node( tree, id );
      return node == null ? null : All( ( (TreeView)tree ).Nodes ).FirstOrDefault( n => n.Tag == node );
    }

    private static IEnumerable<TreeNode> All( TreeNodeCollection nodes )
    {
      foreach( TreeNode node in nodes )
      {
        yield return node;
        foreach( TreeNode child in All( node.Nodes ) )
          yield return child;
      }
    }

    private static void Focus( TreeList tree, Guid id )
    {
      tree.FocusedNode = Node( tree, id );
      ViewHost.Pump( 50 );
    }

    /// <summary>
    /// Opens the tree's context menu as a right click does (it enables the menu's items for the
    /// selection), then clicks the item.
    /// </summary>
    private static void ClickItem( ViewAlarm view, string field )
    {
      view.GetType().GetMethod( "SetPopupMenu", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( view, null );
      var item = (BarItem)view.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
      Assert.True( item.Enabled, field + " is enabled" );
      var link = item.Links[0];
      var strip = (ToolStripItem)link.GetType().GetProperty( "ToolStripItem", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( link );
      strip.PerformClick();
      ViewHost.Pump( 100 );
    }
  }
}
