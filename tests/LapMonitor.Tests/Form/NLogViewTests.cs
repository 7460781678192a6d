using System.Diagnostics;
using System.Windows.Forms;
using Atom.Core.Listener;
using Atom.Mvp;
using Atom.Mvp.Form.Lib.NLog;
using Castle.Core;
using Castle.MicroKernel.Registration;
using Xunit;

namespace LapMonitor.Tests.Form
{
  public class NLogViewTests
  {
    /// <summary>
    /// The log view lists the lines the listening service queued before it opened, and the
    /// lines logged while it is open, through PresenterNLog as the program pairs them. The VS2015
    /// dark theme gives the log its dark background.
    /// </summary>
    [Fact]
    public void LogViewShowsQueuedAndLiveLines()
    {
      // Registered by AppWinBase.InitIocBase, in the container the program's application class
      // builds (once in the test run, through ModelHost).
      _ = LapMonitor.Tests.ModelMetier.ModelHost.Model;
      var kernel = MvpKernel.GetInstance().Kernel;
      var listener = (QueueTraceListener)kernel.Resolve<IServiceListening>();
      listener.Flush();
      string queued = "Queued" + Guid.NewGuid().ToString( "N" );
      string live = "Live" + Guid.NewGuid().ToString( "N" );
      listener.WriteLine( "2020-01-02 10:00:00;Info;" + queued );

      var view = new ViewNLog();
      var presenter = new PresenterNLog( view );
      try
      {
        view.Show( ViewMode.Dockable );
        listener.WriteLine( "2020-01-02 10:00:01;Error;" + live );
        ListBox list = FindListBox( view );
        var deadline = DateTime.UtcNow.AddSeconds( 10 );
        while( list.Items.Count < 2 && DateTime.UtcNow < deadline )
        {
          Application.DoEvents();
          Thread.Sleep( 10 );
        }

        var lines = list.Items.Cast<object>().Select( item => list.GetItemText( item ) ).ToList();
        Assert.Equal( 2, lines.Count );
        Assert.Contains( "[10:00:00]\tInfo\t" + queued, lines[0] );
        Assert.Contains( "[10:00:01]\tError\t" + live, lines[1] );

        view.SetTheme( ThemeStyle.VS2015Dark );
        Assert.Equal( Atom.Mvp.Form.Themes.ColorVS2015Dark.DarkDark, list.BackColor );
      }
      finally
      {
        presenter.CloseView();
        view.Dispose();
      }
    }

    private static ListBox FindListBox( Control parent )
    {
      foreach( Control child in parent.Controls )
      {
        if( child is ListBox list )
          return list;
        var found = FindListBox( child );
        if( found != null )
          return found;
      }
      return null;
    }
  }
}
