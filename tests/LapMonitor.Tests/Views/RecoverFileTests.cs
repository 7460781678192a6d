using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The recover dialog (PresenterRecoverFile on ViewRecoverFile) under the key and with the
  /// parameter ServiceProject's rebuild of the main session gives it: the session file and the
  /// callback.
  /// </summary>
  [Collection( "Model" )]
  public class RecoverFileTests
  {
    private const string Key = "ActionInProgress";

    /// <summary>
    /// The dialog lists the backup beside the session file and the empty project; recovering the
    /// backup puts it in the session file's place, keeps the old file aside and answers the
    /// callback.
    /// </summary>
    [Fact]
    public void RecoverPutsTheChosenBackupInPlace()
    {
      _ = ViewHost.Model;
      string dir = ModelHost.NewDir();
      string session = Path.Combine( dir, "Session.xml" );
      File.WriteAllText( session, "broken" );
      File.WriteAllText( session + ".backup.lm2p", "<saved/>" );
      (bool ok, string file)? answer = null;

      var view = (ViewRecoverFile)ViewHost.ViewManager.GetView( Key );
      try
      {
        // As the view factory shows it: the parameter, then Refresh.
        view.Presenter.Param = (session, new Action<bool, string>( ( ok, file ) => answer = (ok, file) ));
        view.Presenter.Refresh();

        var grid = Field<DataGridView>( view, "dataGrid" );
        Assert.Equal( 2, grid.Rows.Count );
        Assert.Equal( "Session.xml.backup.lm2p", grid.Rows[0].Cells[0].Value );
        Assert.Equal( "", grid.Rows[1].Cells[0].Value );

        Click( Field<SimpleButton>( view, "btRecover" ) );

        Assert.Equal( (true, "Session.xml.backup.lm2p"), answer );
        Assert.Equal( "<saved/>", File.ReadAllText( session ) );
        Assert.Equal( "broken", File.ReadAllText( session + ".old-lm2p.1" ) );
      }
      finally
      {
        ViewHost.Close( Key );
      }
    }

    private static void Click( Control button )
    {
      typeof( Control ).GetMethod( "OnClick", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( button, new object[] { EventArgs.Empty } );
    }

    private static T Field<T>( object view, string name )
    {
      return (T)view.GetType().GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
    }
  }
}
