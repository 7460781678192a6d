using System.Reflection;
using DevExpress.XtraEditors;
using LapMonitor.Presenters;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The licence screen (PresenterLicense on ViewLicense), opened by the main form's key.
  /// </summary>
  [Collection( "Model" )]
  public class LicenseTests
  {
    /// <summary>
    /// The licence stand-in grants nothing: the screen shows no licence, no trial and no
    /// permission.
    /// </summary>
    [Fact]
    public void LicenceScreenShowsNoLicence()
    {
      _ = ViewHost.Model;
      var view = (ViewLicense)ViewHost.ViewManager.GetView( ViewEntryNames.License );
      try
      {
        Assert.Equal( "No licence", Field<LabelControl>( view, "lblLicenseLevelValue" ).Text );
        Assert.Equal( "None", Field<LabelControl>( view, "lblTrialValue" ).Text );
        var permissions = Field<ListBoxControl>( view, "lbPermissions" );
        Assert.Equal( new object[] { "No permission granted" }, permissions.Items.Cast<object>().ToArray() );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.License );
      }
    }

    private static T Field<T>( object view, string name )
    {
      return (T)view.GetType().GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
    }
  }
}
