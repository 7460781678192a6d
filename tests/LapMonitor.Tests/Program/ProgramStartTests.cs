using System.IO;
using Atom.Mvp;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Tests.Views;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Program
{
  /// <summary>
  /// The program's start (Program.Main) up to the main window, with a project file as its
  /// argument: the container built by the application class, the splash, AppModel.Init through
  /// LapMonitorApp.InitModel, then the main presenter and view as AppWinBase.DisplayMainForm gets
  /// them, without running the message loop.
  /// </summary>
  [Collection( "Model" )]
  public class ProgramStartTests
  {
    [Fact]
    public void StartWithAProjectArgumentOpensItsLapsUnderTheMainWindow()
    {
      var mdl = ViewHost.Model;
      var app = ModelHost.App;
      // Two projects made from lap reports; the model holds the second, the argument names the first.
      string projectFile = ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20), (2, 1, "", 30) );
      ModelHost.CreateProject( out _, (1, 1, "", 10) );
      Assert.False( mdl.SrvSession.ContainsLap( 3 ) );

      MvpArgs.GetInstance().Args = new[] { projectFile };
      try
      {
        app.DisplaySplashScreen();
        Assert.True( app.ViewManager.Exist( LapMonitorApp.SplashScreen ) );
        app.InitModel();
        Assert.False( app.ViewManager.Exist( LapMonitorApp.SplashScreen ) );

        Assert.Equal( Path.GetFullPath( projectFile ), Path.GetFullPath( mdl.SrvProjectData.ProjectFilePath ) );
        Assert.True( mdl.SrvSession.ContainsLap( 3 ) && mdl.SrvSession.ContainsRun( 2 ) );

        // The main window under the framework's key is the one under "Main" (ViewPopupAlarm's).
        var form = (ViewMainForm)app.ViewManager.GetView( LapMonitorApp.MainRibbon );
        Assert.Same( form, app.ViewManager.GetView( ViewRegistrations.Main ) );
        Assert.IsType<PresenterMainForm>( form.Presenter );
        form.Show();
        ViewHost.Pump( 300 );
        Assert.Contains( "P", form.Text );
      }
      finally
      {
        MvpArgs.GetInstance().Args = null;
        ViewHost.Close( LapMonitorApp.MainRibbon );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A line the program logs before the log view first opens is listed in it (Display > Log):
    /// the start keeps the last lines.
    /// </summary>
    [Fact]
    public void LogViewListsALineLoggedBeforeItOpened()
    {
      _ = ViewHost.Model;
      string line = "Before" + Guid.NewGuid().ToString( "N" );
      NLog.LogManager.GetLogger( nameof( ProgramStartTests ) ).Info( line );
      try
      {
        var view = ViewHost.Open<Atom.Mvp.Form.Lib.NLog.ViewNLog>( ViewEntryNames.Log );
        var list = ViewHost.Find<System.Windows.Forms.ListBox>( view );
        Assert.True( ViewHost.PumpUntil( () => list.Items.Cast<object>().Any( item => list.GetItemText( item ).Contains( line ) ) ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.Log );
      }
    }
  }
}
