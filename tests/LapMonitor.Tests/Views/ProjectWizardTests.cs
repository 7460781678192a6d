/*
 * Drives the new project wizard through its own controls. Each test fills the wizard's public
 * properties, presses Create by reflection, then checks the model's project, configuration and
 * session, or the wizard's error label. The two tests that create a project first show the main
 * form and install its presenter as the view factory's main presenter, then put null back and
 * close the main form at the end. Private controls such as btCreate and lblError are read by their
 * field names, so renaming them in the view breaks these tests.
 */
using System.Reflection;
using System.Windows.Forms;
using Atom.Mvp.Factory;
using DevExpress.XtraEditors;
using LapMonitor.Presenters;
using LapMonitor.StaticData;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The new project wizard (PresenterProjectWizard on ViewProjectWizard), opened by the main
  /// form's key.
  /// </summary>
  [Collection( "Model" )]
  public class ProjectWizardTests
  {
    /// <summary>
    /// Create makes the project from the lap report in a folder named after it and opens it, under
    /// the main window as the program has it.
    /// </summary>
    [Fact]
    public void WizardCreatesAndOpensAProjectFromALapReport()
    {
      var mdl = ViewHost.Model;
      string dir = ModelHost.NewDir();
      string report = Path.Combine( dir, "day1-report.csv" );
      // Three report entries; the later check for lap 3 and run 2 in the session depends on
      // exactly these.
      ModelHost.WriteReport( report, (1, 1, "", 10), (1, 2, "", 20), (2, 1, "", 30) );

      // The wizard resets the main window before it creates the project.
      var main = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      // The main presenter is set through reflection and cleared in finally, so the main form
      // closed at the end is not left as the factory's main presenter for later tests in the
      // shared collection.
      var mainPresenter = typeof( ViewFactoryWin ).GetProperty( "MainPresenter" );
      main.Show();
      mainPresenter.SetValue( ViewHost.ViewManager, main.Presenter );
      try
      {
        var view = (ViewProjectWizard)ViewHost.ViewManager.GetView( ViewEntryNames.ProjectWizard );
        view.ProjectFolderPath = dir;
        view.ProjectName = "Wizard";
        view.LapReportPath = report;
        view.TelemetryFileFormat = TelemetryFileFormat.Gps;

        // The asserts run straight after the click, so they expect the project to be created and
        // opened before it returns.
        Click( Field<SimpleButton>( view, "btCreate" ) );

        // An empty error label means no check refused the input.
        Assert.Equal( "", Field<LabelControl>( view, "lblError" ).Text );
        Assert.Equal( "Wizard", mdl.MngProject.GetValue().Name );
        Assert.StartsWith( Path.Combine( dir, "Wizard" ), mdl.SrvProjectData.ProjectFilePath.Replace( '\\', '/' ) );
        // The project file is named after the project, with the .01K extension, inside the folder
        // of that name, and becomes the first recent file.
        Assert.Equal( Path.Combine( dir, "Wizard", "Wizard.01K" ), mdl.SrvConfig.Config.RecentFileList[0] );
        Assert.True( mdl.SrvSession.ContainsLap( 3 ) && mdl.SrvSession.ContainsRun( 2 ) );
        // On success the wizard closes itself.
        Assert.False( ViewHost.ViewManager.Exist( ViewEntryNames.ProjectWizard ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.ProjectWizard );
        mainPresenter.SetValue( ViewHost.ViewManager, null );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// The wizard, shown by the main form (modal), resets the docked views from its dialog: the lap
    /// selection docked before goes, and opened after another project is opened it lists that
    /// project's laps.
    /// </summary>
    [Fact]
    public void LapSelectionListsTheLapsOfAProjectOpenedAfterTheWizard()
    {
      var mdl = ViewHost.Model;
      string first = ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20), (2, 1, "", 30) );
      mdl.SrvAlarm.SelectedAlarmId = Guid.Empty;
      string dir = ModelHost.NewDir();
      string report = Path.Combine( dir, "day2-report.csv" );
      ModelHost.WriteReport( report, (1, 1, "", 10), (1, 2, "", 20) );
      var main = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var mainPresenter = typeof( ViewFactoryWin ).GetProperty( "MainPresenter" );
      main.Show();
      mainPresenter.SetValue( ViewHost.ViewManager, main.Presenter );
      var presenter = (PresenterMainForm)main.Presenter;
      // The wizard is shown modally, so this test's thread is blocked until it closes; the timer's
      // ticks run inside that modal loop and press Create on the test's behalf.
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += ( sender, e ) =>
      {
        var wizard = Application.OpenForms.OfType<ViewProjectWizard>().FirstOrDefault( f => f.Visible );
        if( wizard != null )
        {
          // Stopping first keeps a later tick from pressing Create a second time.
          timer.Stop();
          wizard.ProjectFolderPath = dir;
          wizard.ProjectName = "Second";
          wizard.LapReportPath = report;
          wizard.TelemetryFileFormat = TelemetryFileFormat.Gps;
          Click( Field<SimpleButton>( wizard, "btCreate" ) );
        }
      };
      try
      {
        var before = ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        timer.Start();
        // Returns only once the wizard has closed, so the new project is already loaded here.
        presenter.OpenProjectWizard();
        Assert.Equal( "Second", mdl.MngProject.GetValue().Name );
        Assert.True( before.IsDisposed );

        // Reopens the first project, which has three laps, while the wizard's project has two.
        presenter.LoadProject( first, false );

        var view = ViewHost.Open<ViewLapSelection>( ViewEntryNames.LapSelection );
        // Three lap controls show the view reads the project opened last, not the wizard's two-lap
        // one.
        Assert.True( ViewHost.PumpUntil( () => ViewHost.FindAll( view, "LapItemControl" ).Count == 3 ) );
      }
      finally
      {
        timer.Dispose();
        ViewHost.Close( ViewEntryNames.LapSelection );
        mainPresenter.SetValue( ViewHost.ViewManager, null );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A blank project name is refused with its message, and no project folder is made.
    /// </summary>
    [Fact]
    public void WizardRefusesAnEmptyProjectName()
    {
      _ = ViewHost.Model;
      string dir = ModelHost.NewDir();
      var view = (ViewProjectWizard)ViewHost.ViewManager.GetView( ViewEntryNames.ProjectWizard );
      try
      {
        view.ProjectFolderPath = dir;
        // A name of spaces only counts as blank.
        view.ProjectName = "   ";

        Click( Field<SimpleButton>( view, "btCreate" ) );

        Assert.Equal( "Error : You have not specified the project name.", Field<LabelControl>( view, "lblError" ).Text );
        // The folder staying empty shows the refusal comes before anything is written.
        Assert.Empty( Directory.GetFileSystemEntries( dir ) );
        // After a refusal the wizard stays open for the user to correct the name.
        Assert.True( ViewHost.ViewManager.Exist( ViewEntryNames.ProjectWizard ) );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.ProjectWizard );
      }
    }

    /// <summary>
    /// Invokes the protected OnClick, which raises the button's Click handlers without a visible
    /// form or mouse input.
    /// </summary>
    private static void Click( Control button )
    {
      typeof( Control ).GetMethod( "OnClick", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( button, new object[] { EventArgs.Empty } );
    }

    /// <summary>
    /// Reads a private instance field by name; an unknown name makes GetField return null and this
    /// call throw.
    /// </summary>
    private static T Field<T>( object view, string name )
    {
      return (T)view.GetType().GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
    }
  }
}
