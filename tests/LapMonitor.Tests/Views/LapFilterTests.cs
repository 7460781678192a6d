using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The automatic lap filters (PresenterLapFilter on ViewLapFilter), opened by the main form's
  /// key. The screen is licence-gated and the licence stand-in grants nothing, so it is tried from
  /// behind the check.
  /// </summary>
  [Collection( "Model" )]
  public class LapFilterTests
  {
    /// <summary>
    /// Without the Filters permission the screen does not open: its presenter refuses with the
    /// licence error and no screen is kept under the key.
    /// </summary>
    [Fact]
    public void LapFiltersAreRefusedWithoutLicence()
    {
      _ = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );

      var error = Assert.ThrowsAny<Exception>( () => ViewHost.ViewManager.GetView( ViewEntryNames.LapFilter ) );

      var messages = new List<string>();
      for( var e = error; e != null; e = e.InnerException )
        messages.Add( e.Message );
      Assert.Contains( messages, m => m.Contains( "_E_NOLICENSE" ) );
      Assert.False( ViewHost.ViewManager.Exist( ViewEntryNames.LapFilter ) );
    }
  }
}
