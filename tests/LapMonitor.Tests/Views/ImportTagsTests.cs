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
    /// is shown, as after a small import, is gone. The close races the splash's thread, so it is
    /// asked at once or a millisecond later, a few times.
    /// </summary>
    [Fact]
    public void SplashClosedRightAfterItIsShownIsGone()
    {
      _ = ViewHost.Model;
      for( int i = 0; i < 6; i++ )
      {
        ViewHost.ViewManager.ShowSplash( "_M_SPLIMPORT" );
        var splash = (System.Windows.Forms.Form)ViewHost.ViewManager.GetView( "_M_SPLIMPORT" );
        Thread.Sleep( i % 2 );
        ViewHost.ViewManager.CloseView( "_M_SPLIMPORT" );
        ViewHost.Pump( 300 );
        Assert.True( ViewHost.PumpUntil( () => !splash.Visible ) );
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
