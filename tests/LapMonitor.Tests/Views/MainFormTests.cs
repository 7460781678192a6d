using System.Reflection;
using System.Windows.Forms;
using Atom.Mvp.Form.Lib.PropertiesForm;
using DevExpress.XtraBars;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The main form (PresenterMainForm on ViewMainForm) over an open project.
  /// </summary>
  [Collection( "Model" )]
  public class MainFormTests
  {
    /// <summary>
    /// A message queued as an open starts (the user's click on the close button or on another
    /// menu) is handled once the open is done, not while its progress splash is being shown.
    /// </summary>
    [Fact]
    public void AMessageQueuedAsAnOpenStartsIsHandledAfterTheOpen()
    {
      _ = ViewHost.Model;
      string first = ModelHost.CreateProject( out _, (1, 1, "", 10) );
      ModelHost.CreateProject( out _, (1, 1, "", 20) );
      var main = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      try
      {
        bool opening = true;
        var handledWhileOpening = new List<bool>();
        _ = main.Handle;
        main.BeginInvoke( new Action( () => handledWhileOpening.Add( opening ) ) );

        ( (PresenterMainForm)main.Presenter ).LoadProject( first, false );
        opening = false;

        Assert.True( ViewHost.PumpUntil( () => handledWhileOpening.Count > 0 ) );
        Assert.Equal( new[] { false }, handledWhileOpening );
      }
      finally
      {
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// File > Open of a file that is no project: after three reads the open asks Retry or Cancel;
    /// Retry reads again and asks again, Cancel ends the open, and no window of the open is left.
    /// </summary>
    [Fact]
    public void RetryAfterAFailedOpenAsksAgainAndCancelLeavesNoWindow()
    {
      _ = ViewHost.Model;
      string bad = Path.Combine( ModelHost.NewDir(), "Bad.01K" );
      File.WriteAllText( bad, "no project" );
      var view = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      // Each question is the active window, as a window manager makes it.
      var timer = new System.Windows.Forms.Timer { Interval = 20 };
      timer.Tick += ( sender, e ) => ViewHost.Activate( Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault( f => f.Visible && f.GetType().FullName.Contains( "MessageBox" ) ) );
      try
      {
        timer.Start();
        int asked = ModelHost.MessageBoxCaptions.Count;
        ModelHost.MessageBoxAnswers.Enqueue( DialogResult.Retry );

        view.Presenter.LoadProject( bad, false );
        ViewHost.Pump( 500 );

        Assert.Equal( 2, ModelHost.MessageBoxCaptions.Count - asked );
        Assert.DoesNotContain( Application.OpenForms.Cast<System.Windows.Forms.Form>(), f => f.Visible && ( f is ViewRecoverFile || f is ViewSplashScreen ) );
      }
      finally
      {
        timer.Dispose();
        ViewHost.Activate( null );
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// The Display menu's "Always show secondary sessions in legend" item runs its handler, which
    /// stores the legend setting of the menu in the configuration.
    /// </summary>
    [Fact]
    public void SecondarySessionsLegendItemStoresTheLegendSetting()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      var view = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      try
      {
        view.Show();
        ViewHost.Pump( 200 );
        bool shown = mdl.SrvConfig.Config.ShowGraphLegend;
        view.IsGraphLegendVisible = !shown;

        var item = (BarItem)typeof( ViewMainForm ).GetField( "menuAlwaysShowSecondarySessionsInLegend", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
        var link = item.Links[0];
        ( (ToolStripItem)link.GetType().GetProperty( "ToolStripItem", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( link ) ).PerformClick();

        Assert.Equal( !shown, mdl.SrvConfig.Config.ShowGraphLegend );
      }
      finally
      {
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A lap of the watched report whose time changed is a duplicate: the main form's status bar
    /// counts it.
    /// </summary>
    [Fact]
    public void DuplicateLapOfTheReportReachesTheStatusBar()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out string report, (1, 1, "", 10), (1, 2, "", 20) );
      var view = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      try
      {
        File.WriteAllText( report, File.ReadAllText( report ).Replace( "00:01:31.000", "00:01:45.000" ) );
        mdl.SrvSession.LoadReport( true );

        var duplicates = (BarItem)typeof( ViewMainForm ).GetField( "tslDuplicateLapCount", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
        Assert.True( ViewHost.PumpUntil( () => duplicates.Caption.StartsWith( "1 Duplicated" ) ), duplicates.Caption );
      }
      finally
      {
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A number typed in a Global horizontal scale box becomes the project's bound and the empty
    /// box leaves its bound unset; a text that is no number clears the bound.
    /// </summary>
    [Fact]
    public void GlobalScaleBoxTakesANumberAndClearsOnText()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10) );
      var view = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      try
      {
        view.Show();
        ViewHost.Pump( 200 );
        var min = (BarEditItem)typeof( ViewMainForm ).GetField( "barEditGlobalHScaleMin", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );

        min.EditValue = "3";
        Assert.Equal( 3, mdl.MngProject.GetValue().GlobalHScaleMin );
        Assert.Null( mdl.MngProject.GetValue().GlobalHScaleMax );

        min.EditValue = "abc";
        Assert.Null( mdl.MngProject.GetValue().GlobalHScaleMin );
      }
      finally
      {
        ViewHost.Close( ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// File > Properties (the main presenter's command) opens the project's properties on the
    /// properties window; a value changed there and saved with Ok reaches the project file.
    /// </summary>
    [Fact]
    public void ProjectPropertiesSaveAChangedValueToTheProjectFile()
    {
      _ = ViewHost.Model;
      string projectFile = ModelHost.CreateProject( out _, (1, 1, "", 10) );
      var view = (ViewMainForm)ViewHost.ViewManager.GetView( ViewRegistrations.Main );
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      var end = DateTime.UtcNow.AddSeconds( 10 );
      timer.Tick += ( sender, e ) =>
      {
        var dialog = Application.OpenForms.OfType<ViewProperties>().FirstOrDefault( f => f.Visible && f.PropertiesValues.ContainsKey( "Project" ) );
        if( dialog != null )
        {
          timer.Stop();
          ( (LapMonitorProject)dialog.PropertiesValues["Project"] ).AskUserToOpenAsReadOnly = true;
          BehindCheck.Click( (Control)typeof( ViewProperties ).GetField( "buttonOk", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( dialog ) );
        }
        else if( DateTime.UtcNow > end )
        {
          // No properties window came: the modal windows shown instead are closed, so the test fails.
          timer.Stop();
          foreach( var form in Application.OpenForms.Cast<System.Windows.Forms.Form>().Where( f => f.Modal ).ToList() )
            form.Close();
        }
      };
      try
      {
        timer.Start();
        view.Presenter.OpenProperties();
        Assert.Contains( "<AskUserToOpenAsReadOnly>true<", ModelHost.WaitFor( () => File.ReadAllText( projectFile ), text => text.Contains( "<AskUserToOpenAsReadOnly>true<" ) ) );
      }
      finally
      {
        timer.Dispose();
        ViewHost.Close( ViewRegistrations.Main );
      }
    }
  }
}
