using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Atom.Mvp.Form.Lib.PropertiesForm;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The options (PresenterOptions on the framework's ViewProperties) over the application's
  /// configuration.
  /// </summary>
  [Collection( "Model" )]
  public class OptionsTests
  {
    /// <summary>
    /// A value changed in the options' grid and saved with Ok is the configuration's, is written
    /// to the configuration file, and reaches the main form.
    /// </summary>
    [Fact]
    public void OptionsSaveAChangedValue()
    {
      var mdl = ViewHost.Model;
      bool shown = mdl.SrvConfig.Config.ShowTags;
      var main = (LapMonitor.Views.ViewMainForm)ViewHost.ViewManager.GetView( LapMonitor.ViewRegistrations.Main );
      var showTags = (DevExpress.XtraBars.BarCheckItem)typeof( LapMonitor.Views.ViewMainForm ).GetField( "menuShowTags", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( main );
      main.Show();
      ViewHost.Pump( 200 );
      Assert.Equal( shown, showTags.Checked );
      var view = (ViewProperties)ViewHost.ViewManager.GetView( ViewEntryNames.Options );
      try
      {
        // The grid edits this object.
        var edited = Assert.IsType<AppConfig>( Assert.Single( view.PropertiesValues ).Value );
        edited.ShowTags = !shown;
        Assert.Equal( shown, mdl.SrvConfig.Config.ShowTags );

        var ok = (Button)typeof( ViewProperties ).GetField( "buttonOk", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
        typeof( Control ).GetMethod( "OnClick", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( ok, new object[] { EventArgs.Empty } );

        Assert.Equal( !shown, mdl.SrvConfig.Config.ShowTags );
        string file = mdl.MngConfig.FilePath;
        AppConfig written = ModelHost.WaitFor( () => Read( file ), c => c != null && c.ShowTags == !shown );
        if( written == null ) throw new Exception( "config: " + new FileInfo( file ).Length + " bytes; " + mdl.MngConfig.LastFailureReason );
        Assert.Equal( !shown, written.ShowTags );
        Assert.Equal( !shown, showTags.Checked );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.Options );
        ViewHost.Close( LapMonitor.ViewRegistrations.Main );
      }
    }

    /// <summary>
    /// A properties view holding several objects shows or hides the categories on each of its tabs.
    /// </summary>
    [Fact]
    public void CategoryDisplayChangesOnEveryTab()
    {
      using( var view = new ViewProperties() )
      {
        view.PropertiesValues["A"] = new AppConfig();
        view.PropertiesValues["B"] = new AppConfig();
        view.UpdateView();
        view.EnableCategory( false );
        foreach( var name in new[] { "A", "B" } )
          Assert.False( view.GetPropertyGridByTabName( name ).OptionsView.ShowRootCategories, name );
      }
    }

    private static AppConfig Read( string file )
    {
      try
      {
        // Shared for writing, so the reading never stops the model's writer.
        using( var stream = new FileStream( file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete ) )
          return (AppConfig)new XmlSerializer( typeof( AppConfig ) ).Deserialize( stream );
      }
      catch( Exception ex ) when( ex is IOException || ex is InvalidOperationException )
      {
        return null;
      }
    }
  }
}
