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
  /// The import tags dialog (PresenterImportTags on ViewImportTags) over the open project.
  /// </summary>
  [Collection( "Model" )]
  public class ImportTagsTests
  {
    /// <summary>
    /// Importing the tags of another project through the dialog tags the open project's laps as
    /// they are tagged there; the dialog closes on success.
    /// </summary>
    [Fact]
    public void ImportTagsBringsTheOtherProjectsLapTags()
    {
      var mdl = ViewHost.Model;
      string source = ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      mdl.MngMainSession.SetLapTag( 2, "wet", true );
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      Assert.NotEqual( "wet", mdl.SrvSession.GetLapValue( 2 ).Tag );

      var view = (ViewImportTags)ViewHost.ViewManager.GetView( LabelView.ImportTags );
      try
      {
        view.ProjectPath = source;
        Click( Field<SimpleButton>( view, "btImport" ) );

        Assert.True( ViewHost.PumpUntil( () => mdl.SrvSession.GetLapValue( 2 ).Tag == "wet" ) );
        Assert.False( ViewHost.ViewManager.Exist( LabelView.ImportTags ) );
      }
      finally
      {
        ViewHost.Close( LabelView.ImportTags );
      }
    }

    /// <summary>
    /// The import's splash (shown without a parent, so on a thread of its own) closed right after it
    /// is shown, as after a small import, is gone while the import tags dialog is open as the
    /// factory opens it (modal). The close races the splash's thread, so it is asked at once or a
    /// millisecond later, a few times.
    /// </summary>
    [Fact]
    public void SplashClosedRightAfterItIsShownIsGone()
    {
      _ = ViewHost.Model;
      var gone = new List<bool>();
      System.Windows.Forms.Form splash = null;
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += ( sender, e ) =>
      {
        timer.Stop();
        try
        {
          ViewHost.Activate( (Control)ViewHost.ViewManager.GetView( LabelView.ImportTags ) );
          for( int i = 0; i < 6 && !gone.Contains( false ); i++ )
          {
            ViewHost.ViewManager.ShowSplash( "_M_SPLIMPORT" );
            splash = (System.Windows.Forms.Form)ViewHost.ViewManager.GetView( "_M_SPLIMPORT" );
            Thread.Sleep( i % 2 );
            ViewHost.ViewManager.CloseView( "_M_SPLIMPORT" );
            ViewHost.Pump( 300 );
            gone.Add( ViewHost.PumpUntil( () => !splash.Visible ) );
          }
        }
        finally
        {
          ViewHost.Activate( null );
          // A splash left open ends its loop, so that the dialog can close.
          if( splash?.Visible == true )
            splash.Invoke( new Action( () => splash.DialogResult = DialogResult.Cancel ) );
          ViewHost.ViewManager.CloseView( LabelView.ImportTags );
        }
      };
      timer.Start();
      ViewHost.ViewManager.ShowDialog( LabelView.ImportTags, null );
      timer.Dispose();
      Assert.Equal( new[] { true, true, true, true, true, true }, gone );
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
