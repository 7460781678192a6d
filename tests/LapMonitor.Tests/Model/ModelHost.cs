using System.Text;
using Atom.Mvp;
using Atom.Mvp.Factory;
using Castle.MicroKernel.Registration;
using LapMonitor.ModelMetier;

namespace LapMonitor.Tests.ModelMetier
{
  /// <summary>
  /// The model as the program joins it: the kernel filled by the program's application class
  /// (LapMonitorApp.InitIoc: ModelRegistrations, the screens, the view factory), then
  /// AppModel.Init. The application data folder is moved to a temporary folder first, so the
  /// config the model reads and writes is the test's own, and the model's message boxes are
  /// closed as they show.
  /// </summary>
  public static class ModelHost
  {
    private static readonly object Sync = new object();
    private static AppModel model;
    private static readonly List<System.Windows.Forms.Form> closing = new List<System.Windows.Forms.Form>();
    private static System.Threading.Timer messageBoxCloser;

    public static AppModel Model
    {
      get
      {
        lock( Sync )
        {
          if( model == null )
          {
            Environment.SetEnvironmentVariable( "XDG_DATA_HOME", NewDir() );
            messageBoxCloser = new System.Threading.Timer( _ => CloseMessageBoxes(), null, 100, 100 );
            // The container as the program builds it, once in the test run (Windsor refuses a
            // second component of the same name).
            App = new LapMonitorApp();
            App.InitIoc();
            model = App.Kernel.Resolve<AppModel>();
            model.Init();
            // As a user who has seen this version's change log: the main form does not show it
            // (modal) when it is ready.
            var config = model.SrvConfig.Config;
            config.LastDisplayedChangeLogVersion = Atom.Core.AtomAssemblyInfo.AssemblyVersion;
            model.SrvConfig.Config = config;
          }
          return model;
        }
      }
    }

    /// <summary>
    /// The program's application class that built the container.
    /// </summary>
    public static LapMonitorApp App { get; private set; }

    public static T Resolve<T>()
    {
      return MvpKernel.GetInstance().Kernel.Resolve<T>();
    }

    /// <summary>
    /// Reads until the value passes the check, for at most five seconds; returns the last read.
    /// </summary>
    public static T WaitFor<T>( Func<T> read, Func<T, bool> check )
    {
      var end = DateTime.UtcNow.AddSeconds( 5 );
      T value = read();
      while( !check( value ) && DateTime.UtcNow < end )
      {
        Thread.Sleep( 50 );
        try
        {
          value = read();
        }
        catch( IOException )
        {
        }
      }
      return value;
    }

    public static string NewDir()
    {
      string dir = Path.Combine( Path.GetTempPath(), "LapMonitorTests", Path.GetRandomFileName() );
      Directory.CreateDirectory( dir );
      return dir;
    }

    /// <summary>
    /// A Gps lap report (.csv, ';'): title line, then one line per lap. Each lap is
    /// (run, lap in run, tag, speed).
    /// </summary>
    public static void WriteReport( string path, params (int run, int lapInRun, string tag, double speed)[] laps )
    {
      var text = new StringBuilder( "Lap;Run;LapInRun;LapTime;Comment;Speed\n" );
      for( int i = 0; i < laps.Length; i++ )
        text.Append( $"{i + 1};{laps[i].run};{laps[i].lapInRun};00:01:{30 + i:00}.000;{laps[i].tag};{laps[i].speed.ToString( System.Globalization.CultureInfo.InvariantCulture )}\n" );
      File.WriteAllText( path, text.ToString() );
    }

    /// <summary>
    /// Creates and opens a project named "P" over a new report in a new folder; returns the
    /// project file.
    /// </summary>
    public static string CreateProject( out string reportPath, params (int run, int lapInRun, string tag, double speed)[] laps )
    {
      string dir = NewDir();
      reportPath = Path.Combine( dir, "report.csv" );
      WriteReport( reportPath, laps );
      Model.SrvProjectData.CreateProject( dir, "P", reportPath, null, LapMonitor.StaticData.TelemetryFileFormat.Gps );
      return Model.SrvProjectData.ProjectFilePath;
    }

    /// <summary>
    /// Captions of the message boxes the model showed. No one answers them in a test run, so they
    /// are closed as soon as they show.
    /// </summary>
    public static List<string> MessageBoxCaptions { get; } = new List<string>();

    /// <summary>
    /// The answers the next message boxes get, in turn, rather than their close.
    /// </summary>
    public static Queue<System.Windows.Forms.DialogResult> MessageBoxAnswers { get; } = new Queue<System.Windows.Forms.DialogResult>();

    private static void CloseMessageBoxes()
    {
      lock( MessageBoxCaptions )
      {
        foreach( var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToArray() )
        {
          if( form.GetType().FullName.Contains( "MessageBox" ) && form.IsHandleCreated && form.Visible && !closing.Contains( form ) )
          {
            closing.Add( form );
            MessageBoxCaptions.Add( form.Text );
            if( MessageBoxAnswers.Count > 0 )
            {
              var answer = MessageBoxAnswers.Dequeue();
              form.BeginInvoke( new Action( () => form.DialogResult = answer ) );
            }
            else
              form.BeginInvoke( new Action( form.Close ) );
          }
        }
      }
    }
  }
}
