using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using LapMonitor.ObjectData;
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
    private const string Key = LabelView.RecoverFile;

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

    /// <summary>
    /// A project whose main session and its backup are damaged: the open shows the dialog, and
    /// recovering to an empty session opens the project.
    /// </summary>
    [Fact]
    public void RecoverOpensTheProject()
    {
      var mdl = ViewHost.Model;
      string projectFile = ModelHost.CreateProject( out _, (1, 1, "", 10) );
      string session = Path.Combine( Path.GetDirectoryName( projectFile ), "MainSession.xml" );
      File.WriteAllText( session, "broken" );
      File.WriteAllText( session + ".backup.lm2p", "broken" );
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      var end = DateTime.UtcNow.AddSeconds( 10 );
      timer.Tick += ( sender, e ) =>
      {
        var dialog = Application.OpenForms.OfType<ViewRecoverFile>().FirstOrDefault( f => f.Visible );
        if( dialog != null )
        {
          timer.Stop();
          var grid = Field<DataGridView>( dialog, "dataGrid" );
          grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0];
          Click( Field<SimpleButton>( dialog, "btRecover" ) );
        }
        else if( DateTime.UtcNow > end )
        {
          timer.Stop();
        }
      };
      try
      {
        timer.Start();
        mdl.SrvProjectData.OpenProject( projectFile, false );
        Assert.False( timer.Enabled, "no recover dialog" );
        Assert.Equal( projectFile, mdl.SrvProjectData.ProjectFilePath );
        Assert.True( File.Exists( session + ".old-lm2p.1" ) );
      }
      finally
      {
        timer.Dispose();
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
