using Atom.Mvp;
using Atom.Mvp.Factory;
using DevExpress.XtraEditors;
using LapMonitor.IViews;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The reports screen (PresenterPrintPreview on ViewPrintPreview, File > Reports).
  /// </summary>
  [Collection( "Model" )]
  public class PrintPreviewTests
  {
    /// <summary>
    /// The screen opens only with the print-view licence, which is never granted: its key gives
    /// no screen. Behind the check, a preset is saved under the typed name, chosen, renamed and
    /// deleted through the screen's buttons; the project's print presets follow each step and the
    /// screen lists them.
    /// </summary>
    [Fact]
    public void PresetIsSavedRenamedAndDeleted()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );

      // The licence check is in force.
      Assert.ThrowsAny<Exception>( () => MvpKernel.GetInstance().Kernel.Resolve<IPresenter>( ViewEntryNames.Print ) );

      // Behind it: the presenter on the view the kernel gives, then the constructor's own code.
      var view = (ViewPrintPreview)MvpKernel.GetInstance().Kernel.Resolve<IViewPrintPreview>();
      var presenter = BehindCheck.Create<PresenterPrintPreview>( view );
      try
      {
        BehindCheck.Listen( presenter, view, "ReportPreviewAsked", "MakeReportPreview" );
        BehindCheck.Listen( presenter, view, "ReportPresetOperationAsked", "PerformReportPresetOperation" );
        presenter.Refresh();
        presenter.ShowDockContent( ( (ViewFactoryWin)ViewHost.ViewManager ).DockPanel );
        ViewHost.Pump( 200 );

        var presetBox = BehindCheck.Field<ComboBoxEdit>( view, "cbPreset" );
        var landscape = BehindCheck.Field<CheckEdit>( view, "chkLandscape" );
        Func<IEnumerable<string>> named = () => ModelHost.Resolve<IServices.IServiceProject>().MngPrintPresets.GetValue().Presets.Keys.Where( k => !string.IsNullOrEmpty( k ) ).ToList();
        Func<IEnumerable<string>> listed = () => presetBox.Properties.Items.Cast<string>().ToList();
        Assert.Empty( named() );

        // Save: the screen's options under the typed name.
        landscape.Checked = true;
        presetBox.Text = "Race";
        BehindCheck.Click( BehindCheck.Field<SimpleButton>( view, "btSave" ) );
        Assert.Equal( new[] { "Race" }, named() );
        Assert.True( ModelHost.Resolve<IServices.IServiceProject>().MngPrintPresets.GetValue().Presets["Race"].Landscape );
        Assert.Equal( new[] { "Race" }, listed() );

        // Rename: the preset chosen in the list takes the typed name.
        presetBox.SelectedIndex = 0;
        presetBox.Text = "Qualifying";
        BehindCheck.Click( BehindCheck.Field<SimpleButton>( view, "btRename" ) );
        Assert.Equal( new[] { "Qualifying" }, named() );
        Assert.True( ModelHost.Resolve<IServices.IServiceProject>().MngPrintPresets.GetValue().Presets["Qualifying"].Landscape );
        Assert.Equal( new[] { "Qualifying" }, listed() );

        // Delete.
        presetBox.Text = "Qualifying";
        BehindCheck.Click( BehindCheck.Field<SimpleButton>( view, "btDelete" ) );
        Assert.Empty( named() );
        Assert.Empty( listed() );
      }
      finally
      {
        presenter.CloseView();
        ViewHost.Pump( 100 );
      }
    }
  }
}
