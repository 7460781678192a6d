using System.Reflection;
using DevExpress.XtraEditors;
using LapMonitor.Presenters;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The About box (PresenterAbout of the framework on ViewAbout), opened by the main form's key.
  /// </summary>
  [Collection( "Model" )]
  public class AboutTests
  {
    /// <summary>
    /// The box names the program and shows the figures of the running process.
    /// </summary>
    [Fact]
    public void AboutShowsTheProgramAndItsProcess()
    {
      _ = ViewHost.Model;
      var view = (ViewAbout)ViewHost.ViewManager.GetView( ViewEntryNames.About );
      try
      {
        Assert.Equal( "LapMonitor", Field<LabelControl>( view, "lblAppName" ).Text );
        Assert.EndsWith( " Mo", view.ProcessMemory );
        Assert.True( int.Parse( view.ProcessHandles ) >= 0 );
      }
      finally
      {
        ViewHost.Close( ViewEntryNames.About );
      }
    }

    private static T Field<T>( object view, string name )
    {
      return (T)view.GetType().GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( view );
    }
  }
}
