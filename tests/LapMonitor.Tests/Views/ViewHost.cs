using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Factory;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Controls.MultiLayout;
using Castle.MicroKernel.Registration;
using LapMonitor.ModelMetier;
using LapMonitor.Tests.ModelMetier;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The screens as the program pairs them: the model of ModelHost, whose container the program's
  /// application class built with the screens (ViewRegistrations), opened by their keys through
  /// the program's view factory (ViewFactoryWinForm with its layout manager, as
  /// AppWinBase.InitIocBase registers it). As the main form hands its AtomMultiLayout to the factory, a
  /// host form hands one here, so docked screens dock in it.
  /// </summary>
  public static class ViewHost
  {
    private static readonly object Sync = new object();
    private static bool registered;
    private static System.Windows.Forms.Form host;

    public static AppModel Model
    {
      get
      {
        lock( Sync )
        {
          var model = ModelHost.Model;
          if( !registered )
          {
            var layout = new AtomMultiLayout { Dock = DockStyle.Fill };
            Atom.Mvp.Form.Themes.ThemeHelper.SetDockPanelTheme( layout, ThemeStyle.VS2026_Dark );
            host = new System.Windows.Forms.Form { Width = 1000, Height = 700 };
            host.Controls.Add( layout );
            host.Show();
            ( (ViewFactoryWin)ViewManager ).DockPanel = layout;
            registered = true;
          }
          return model;
        }
      }
    }

    public static IViewFactory ViewManager => ModelHost.Resolve<IViewFactory>();

    /// <summary>
    /// Opens the screen of the key as a dock content, in the host's layout as the main form does, and
    /// returns its view.
    /// </summary>
    public static TView Open<TView>( string key ) where TView : System.Windows.Forms.Form
    {
      _ = Model;
      ViewManager.ShowDockContent( key );
      var view = (TView)ViewManager.GetView( key );
      Pump( 200 );
      return view;
    }

    /// <summary>
    /// Closes every screen of the key.
    /// </summary>
    public static void Close( string key )
    {
      ViewManager.CloseView( key );
      Pump( 100 );
    }

    /// <summary>
    /// Runs the message loop for the given time, so the views handle what they were sent.
    /// </summary>
    public static void Pump( int milliseconds )
    {
      var end = DateTime.UtcNow.AddMilliseconds( milliseconds );
      do
      {
        Application.DoEvents();
        Thread.Sleep( 10 );
      }
      while( DateTime.UtcNow < end );
    }

    /// <summary>
    /// Pumps messages until the check passes, for at most ten seconds; returns whether it passed.
    /// </summary>
    public static bool PumpUntil( Func<bool> check )
    {
      var end = DateTime.UtcNow.AddSeconds( 10 );
      while( !check() )
      {
        if( DateTime.UtcNow > end )
          return false;
        Application.DoEvents();
        Thread.Sleep( 10 );
      }
      return true;
    }

    /// <summary>
    /// The child controls of the parent, at any depth, whose type has the given name.
    /// </summary>
    public static List<Control> FindAll( Control parent, string typeName )
    {
      var found = new List<Control>();
      foreach( Control child in parent.Controls )
      {
        if( child.GetType().Name == typeName )
          found.Add( child );
        found.AddRange( FindAll( child, typeName ) );
      }
      return found;
    }

    public static T Find<T>( Control parent ) where T : Control
    {
      foreach( Control child in parent.Controls )
      {
        if( child is T match )
          return match;
        var found = Find<T>( child );
        if( found != null )
          return found;
      }
      return null;
    }

    /// <summary>
    /// Makes the window the active one (none for null) as a window manager does, which xvfb-run
    /// starts none of: Mono reads it from the root window's _NET_ACTIVE_WINDOW.
    /// </summary>
    public static void Activate( Control window )
    {
      IntPtr display = XOpenDisplay( null );
      IntPtr handle = window?.Handle ?? IntPtr.Zero;
      XChangeProperty( display, XDefaultRootWindow( display ), XInternAtom( display, "_NET_ACTIVE_WINDOW", false ), (IntPtr)33, 32, 0, ref handle, 1 );
      XCloseDisplay( display );
    }

    [System.Runtime.InteropServices.DllImport( "libX11" )]
    private static extern IntPtr XOpenDisplay( string name );

    [System.Runtime.InteropServices.DllImport( "libX11" )]
    private static extern IntPtr XDefaultRootWindow( IntPtr display );

    [System.Runtime.InteropServices.DllImport( "libX11" )]
    private static extern IntPtr XInternAtom( IntPtr display, string name, bool onlyIfExists );

    [System.Runtime.InteropServices.DllImport( "libX11" )]
    private static extern int XChangeProperty( IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int elements );

    [System.Runtime.InteropServices.DllImport( "libX11" )]
    private static extern int XCloseDisplay( IntPtr display );

    /// <summary>
    /// A left click on the control, as the mouse gives it.
    /// </summary>
    public static void Click( Control control )
    {
      typeof( Control ).GetMethod( "OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic )
        .Invoke( control, new object[] { new MouseEventArgs( MouseButtons.Left, 1, 2, 2, 0 ) } );
    }
  }
}
