namespace LapMonitor.WebApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Loader;
    using System.Threading;
    using Atom.Mvp;
    using Atom.Mvp.Factory;
    using Atom.Mvp.WebApi;
    using Castle.MicroKernel.Registration;
    using LapMonitor.ModelMetier;
    using LapMonitor.ObjectData;
    using LapMonitor.ObjectData.Helpers;
    using LapMonitor.StaticData;

    /// <summary>
    /// The .NET 10 start of the web API: builds the model as LapMonitor does (container, AppModel,
    /// Init) with the web API enabled in its config, and opens a project from its files. The web
    /// API is served only through the program's own path, AppModel.StartWebApiServer (run by
    /// Init), whose Surveillance licence check decides.
    /// </summary>
    public static class WebApiStart
    {
        // .NET on Linux has no WinForms; Mono's (mono-complete, which .ci/run installs) lends the
        // names, see ResolveWinFormsNames.
        private const string MonoWinForms = "/usr/lib/mono/4.5/System.Windows.Forms.dll";

        /// <summary>
        /// LapMonitor.WebApi &lt;project file&gt; [urls]: serves the project until stopped (Ctrl+C).
        /// Without urls, the program's setting (AppConfig.WebApiHostUrls, a loopback address).
        /// Exits with 1 when the licence does not allow the web API.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: LapMonitor.WebApi <project file> [urls, e.g. http://127.0.0.1:9000]");
                return 2;
            }

            // A config of its own, deleted on exit: Init then reopens no last project (through
            // OpenProject, see below) and the desktop program's AppConfig.xml is left as it is.
            var configFile = Path.Combine(Path.GetTempPath(), "LapMonitor.WebApi." + Environment.ProcessId + ".AppConfig.xml");
            try
            {
                var model = OpenModel(args[0], configFile, args.Length > 1 ? args[1] : new AppConfig().WebApiHostUrls);
                if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Surveillance))
                {
                    Console.Error.WriteLine("The licence does not allow the web API (Surveillance permission): nothing is served.");
                    return 1;
                }

                Console.WriteLine("LapMonitor web API: " + model.MngProject.GetValue().Name + " on " + model.MngConfig.GetValue().WebApiHostUrls + "/swagger/index.html (Ctrl+C stops)");
                using var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
                model.StopWebApiServer();
                return 0;
            }
            finally
            {
                File.Delete(configFile);
            }
        }

        /// <summary>
        /// Registers the program's components in the MVP kernel, with LapMonitorWebApiHost as the
        /// WebApiHost, runs AppModel.Init on the given config file and opens the project. With
        /// webApiUrls, the config file is first written with the web API enabled on that address
        /// ("http://host:port"), so Init's StartWebApiServer serves it where the licence allows.
        /// </summary>
        public static AppModel OpenModel(string projectFile, string configFile, string webApiUrls = null)
        {
            ResolveWinFormsNames();
            var kernel = MvpKernel.GetInstance().Kernel;
            ModelRegistrations.Register(kernel);
            kernel.Register(
                Component.For<WebApiHost>().ImplementedBy<LapMonitorWebApiHost>().LifestyleTransient(),
                Component.For<IViewFactory>().Instance(new NoViewFactory()));

            var model = kernel.Resolve<AppModel>();
            model.MngConfig.FilePath = configFile;
            if (webApiUrls != null)
            {
                var uri = new Uri(webApiUrls.Split(';')[0].Trim());
                model.MngConfig.SetValue(new AppConfig { WebApiEnabled = true, WebApiHostAddress = uri.Host, WebApiHostPort = uri.Port }, true);
            }

            // Init ends in AppModel.StartWebApiServer, whose Surveillance licence check decides
            // whether the web API is served (the licence stand-in never grants it).
            model.Init();
            OpenProject(model, Path.GetFullPath(projectFile));
            return model;
        }

        /// <summary>
        /// The steps of ServiceProject.OpenProject that read the project's files: project, main
        /// session, alarms, through the same managers and services. OpenProject itself cannot open
        /// a project on .NET on Linux: it joins its paths with '\' ("/dir\Name.01K", not found),
        /// retries twice 5 s apart and then asks in a WinForms message box; the desktop program
        /// runs it under Mono with MONO_IOMAP=all.
        /// </summary>
        private static void OpenProject(AppModel model, string projectFile)
        {
            var directory = Path.GetDirectoryName(projectFile);
            model.MngProject.FilePath = projectFile;
            model.MngProject.Read();
            if (model.MngProject.IsLastFailure)
            {
                throw new IOException(model.MngProject.LastFailureReason);
            }

            var project = model.MngProject.GetValue();
            var sessionFile = Path.Combine(directory, project.MainSessionFilePath);
            if (!model.SrvSession.OpenMainSessionFile(sessionFile, string.Empty))
            {
                throw new IOException("The main session " + sessionFile + " could not be loaded.");
            }

            model.SrvAlarm.OpenAlarmFile(Path.Combine(directory, project.AlarmFilePath));
            model.SrvAlarm.SelectedAlarmSet = project.SelectedAlarmSet;

            // As OpenProject records it, in memory only (see the config file in Main).
            var config = model.MngConfig.GetValue();
            config.CurrentProject = projectFile;
            model.MngConfig.SetValueWithoutWrite(config);
        }

        /// <summary>
        /// The model is net48 code whose methods name WinForms types (message boxes, dialogs), among
        /// them methods this start runs (AppModel.Init, ManagerSession.CheckConsitency). .NET 10 on
        /// Linux has no WinForms, and a method naming a missing type is not compiled at all
        /// (FileNotFoundException: System.Windows.Forms). Mono's System.Windows.Forms lends the
        /// names; none of its code runs here.
        /// </summary>
        private static void ResolveWinFormsNames()
        {
            if (!File.Exists(MonoWinForms))
            {
                throw new FileNotFoundException("The web API start needs Mono's System.Windows.Forms (apt-get install mono-complete).", MonoWinForms);
            }

            AssemblyLoadContext.Default.Resolving += (context, name) =>
                name.Name == "System.Windows.Forms" ? context.LoadFromAssemblyPath(MonoWinForms) : null;
        }

        /// <summary>
        /// In place of the program's ViewFactoryWin (WinForms views): the start shows no view, and
        /// Init's refresh of the views' language finds none.
        /// </summary>
        private sealed class NoViewFactory : IViewFactory
        {
            public LayoutManagerBase LayoutManager => null;

            public IPresenter MainPresenter => null;

            public bool IsSwithingLayout => false;

            public string SuffixSeparator => "_";

            public void ShowDialog(string keyName, object param, IView parent = null) => throw new NotSupportedException(keyName);

            public void ShowModal(string keyName, object param, IView parent = null) => throw new NotSupportedException(keyName);

            public void ShowSplash(string keyName, object param = null, IView parent = null)
            {
            }

            public void ShowDockContent(string keyName, string suffix = "", object param = null) => throw new NotSupportedException(keyName);

            public void ShowNewDockContent(string keyName, object param = null) => throw new NotSupportedException(keyName);

            public void DockViewAtPosition(string keyName, string suffix, ViewDockState viewDockState)
            {
            }

            public void CloseView(string keyName)
            {
            }

            public bool Exist(string keyName) => false;

            public List<IPresenter> GetAllPresenter() => new List<IPresenter>();

            public IView GetView(string keyName, string suffix = "") => null;

            public void SetPresenter(string keyName)
            {
            }

            public void RefreshAllView()
            {
            }

            public void RefreshLocalization()
            {
            }

            public void SaveAndReorderLayout()
            {
            }
        }
    }
}
