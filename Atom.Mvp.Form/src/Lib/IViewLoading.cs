namespace Atom.Mvp.Form.Lib
{
    /// <summary>
    /// A view that shows what a long operation is doing.
    /// </summary>
    public interface IViewLoading : IView
    {
        string LoadingMessage { get; set; }
    }

    /// <summary>
    /// The splash screen shown while the application starts.
    /// </summary>
    public interface IViewSplashScreen : IView
    {
        string LoadingMessage { get; set; }
    }

    /// <summary>
    /// Open-source components the application uses, shown in the About box. The application
    /// fills it at start (AppWinBase.InitOpenSourceList).
    /// </summary>
    public sealed class AppOpenSourceList
    {
        private static readonly AppOpenSourceList _instance = new AppOpenSourceList();

        private AppOpenSourceList()
        {
        }

        public static AppOpenSourceList Instance => _instance;

        /// <summary>
        /// One line per component: name, version and licence.
        /// </summary>
        public List<string> OpenSourceList { get; } = new List<string>();
    }

    /// <summary>
    /// Names of the application's own folders under the user's application data.
    /// </summary>
    public static class ApplicationFolderDefinition
    {
        /// <summary>
        /// Folder of the user's connection settings.
        /// </summary>
        public const string FolderSetting = "Settings";
    }
}
