using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The import project dialog (PresenterImportProject on ViewImportProject), opened by the main
  /// form's key over the open project.
  /// </summary>
  [Collection( "Model" )]
  public class ImportProjectTests
  {
    /// <summary>
    /// Importing the alarms of another project through the dialog brings them into the open one.
    /// </summary>
    [Fact]
    public void ImportProjectBringsTheOtherProjectsAlarms()
    {
      var mdl = ViewHost.Model;
      string source = ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      Alarm alarm = mdl.MngAlarms.AddAlarm( mdl.MngAlarms.AlarmsTree.Id, true );
      alarm.Name = "Alarm of the other project";
      mdl.SrvAlarm.SetAlarmValue( alarm, true );
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      Assert.DoesNotContain( mdl.MngAlarms.AlarmsTree.Items, x => x.Name == "Alarm of the other project" );

      var view = (ViewImportProject)ViewHost.ViewManager.GetView( ViewEntryNames.ImportProject );
      try
      {
        Field<TextEdit>( view, "txtProjectPath" ).Text = source;
        Assert.True( view.ImportChannels );
        Click( Field<SimpleButton>( view, "btImport" ) );

        Assert.True( ViewHost.PumpUntil( () => mdl.MngAlarms.AlarmsTree.Items.Any( x => x.Name == "Alarm of the other project" ) ) );
        // The import reloads the report last, in the background.
        ViewHost.Pump( 500 );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.ImportProject );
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
