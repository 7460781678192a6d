using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraVerticalGrid;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The channel properties panel (PresenterAlarmProperties on ViewAlarmProperties).
  /// </summary>
  [Collection( "Model" )]
  public class AlarmPropertiesTests
  {
    /// <summary>
    /// The panel shows the alarm selected in the model; a value edited in the grid is saved: the
    /// project's alarm file keeps it.
    /// </summary>
    [Fact]
    public void EditedPropertyIsKeptByTheModel()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      Alarm alarm = TestAlarms.Add( mdl, "Speed", 100 );

      var view = ViewHost.Open<ViewAlarmProperties>( ViewEntryNames.AlarmProperties );
      try
      {
        var grid = ViewHost.Find<PropertyGridControl>( view );
        mdl.SrvAlarm.SelectedAlarmId = alarm.Id;
        Assert.True( ViewHost.PumpUntil( () => ( grid.SelectedObject as Alarm )?.Id == alarm.Id ), "the panel shows the selected alarm" );
        Assert.True( grid.Enabled );

        // The user types a new alert maximum.
        PropertyDescriptor alertMax = TypeDescriptor.GetProperties( grid.SelectedObject )["RangeAlertMax"];
        alertMax.SetValue( grid.SelectedObject, 42.5 );
        typeof( PropertyGrid ).GetMethod( "OnPropertyValueChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
          .Invoke( grid, new object[] { new PropertyValueChangedEventArgs( new Item( alertMax, grid.SelectedObject ), 100.0 ) } );

        Assert.Equal( 42.5, mdl.SrvAlarm.GetAlarm( alarm.Id ).RangeAlertMax );
        string file = mdl.MngAlarms.FilePath;
        Assert.True( ModelHost.WaitFor( () => File.ReadAllText( file ), t => t.Contains( "42.5" ) ).Contains( "42.5" ), "the alarm file keeps the new value" );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.AlarmProperties );
      }
    }

    /// <summary>
    /// The zone name's drop-down, closed without a pick, keeps the alarm's zone.
    /// </summary>
    [Fact]
    public void ZoneDropDownClosedWithoutAPickKeepsTheZone()
    {
      var editor = (UITypeEditor)TypeDescriptor.GetProperties( typeof( Alarm ) )["ZoneName"].GetEditor( typeof( UITypeEditor ) );
      Assert.Equal( "Z1", editor.EditValue( null, new ClosedDropDown(), "Z1" ) );
    }

    /// <summary>
    /// The grid's drop-down service, where the user closes the drop-down at once.
    /// </summary>
    private sealed class ClosedDropDown : IServiceProvider, IWindowsFormsEditorService
    {
      public object GetService( Type serviceType ) => this;
      public void CloseDropDown() { }
      public void DropDownControl( Control control ) { }
      public DialogResult ShowDialog( System.Windows.Forms.Form dialog ) => DialogResult.Cancel;
    }

    /// <summary>
    /// The grid's row of the edited property.
    /// </summary>
    private sealed class Item : GridItem
    {
      private readonly PropertyDescriptor descriptor;
      private readonly object owner;

      public Item( PropertyDescriptor descriptor, object owner )
      {
        this.descriptor = descriptor;
        this.owner = owner;
      }

      public override GridItemCollection GridItems => null;
      public override GridItemType GridItemType => GridItemType.Property;
      public override string Label => descriptor.DisplayName;
      public override GridItem Parent => null;
      public override PropertyDescriptor PropertyDescriptor => descriptor;
      public override object Value => descriptor.GetValue( owner );
      public override bool Select() => true;
    }
  }
}
