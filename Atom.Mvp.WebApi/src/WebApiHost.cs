#region using directives

using NLog;
#if NET
using Atom.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
#endif

#endregion

namespace Atom.Mvp.WebApi
{
    /// <summary>
    /// Serves a web API. A program derives from it and overrides Start(port, baseAddress) to run
    /// Start&lt;TStartup&gt; with its startup class. A plain WebApiHost starts the WebApiHost that
    /// the program registered in the MVP kernel. The host runs on .NET 10 (ASP.NET Core); the
    /// .NET Framework build only names it.
    /// </summary>
    public class WebApiHost
    {
        #region Private fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

#if NET
        private readonly object syncRoot = new object();

        private WebApplication app;

        private WebApiHost registeredHost;

        private int minutePeriodBeforeDelete;
#endif

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the server on the first of the urls (separated by ';'), e.g.
        /// "http://127.0.0.1:9000". With waitForShutdown, returns only once the server has stopped.
        /// An idle connection is kept minutePeriodBeforeDelete minutes before it is dropped.
        /// </summary>
        public void StartServer(string urls, bool waitForShutdown, int minutePeriodBeforeDelete)
        {
#if NET
            var uri = new System.Uri(urls.Split(';')[0].Trim());
            this.minutePeriodBeforeDelete = minutePeriodBeforeDelete;
            Start(uri.Port, uri.Scheme + "://" + uri.Host);
            if (waitForShutdown)
            {
                (registeredHost ?? this).app?.WaitForShutdown();
            }
#else
            throw new System.PlatformNotSupportedException("The web api host runs on .NET 10 (LapMonitor.WebApi).");
#endif
        }

        public void Stop()
        {
#if NET
            WebApplication runningApp;
            lock (syncRoot)
            {
                runningApp = app;
                app = null;
            }
            registeredHost?.Stop();
            registeredHost = null;
            if (runningApp != null)
            {
                runningApp.StopAsync().GetAwaiter().GetResult();
                runningApp.DisposeAsync().AsTask().GetAwaiter().GetResult();
                Logger.Info("Web api host stopped.");
            }
#endif
        }

#if NET
        /// <summary>
        /// Starts the WebApiHost registered in the MVP kernel (the program's own host) on the port
        /// and base address ("http://127.0.0.1").
        /// </summary>
        public virtual void Start(int port, string baseAddress)
        {
            var kernel = MvpKernel.GetInstance().Kernel;
            var host = kernel.HasComponent(typeof(WebApiHost)) ? kernel.Resolve<WebApiHost>() : null;
            if (host == null || host.GetType() == typeof(WebApiHost))
            {
                throw new System.InvalidOperationException("No web api host derived from WebApiHost is registered.");
            }

            host.minutePeriodBeforeDelete = minutePeriodBeforeDelete;
            host.Start(port, baseAddress);
            registeredHost = host;
        }

        /// <summary>
        /// Builds and starts the ASP.NET Core server with TStartup's services and pipeline; the
        /// controllers are taken from TStartup's assembly.
        /// </summary>
        public void Start<TStartup>(int port, string baseAddress) where TStartup : WebApiStartupBase, new()
        {
            var startup = new TStartup();
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = System.AppContext.BaseDirectory });
            builder.WebHost.UseUrls(baseAddress + ":" + port);
            builder.Logging.ClearProviders().AddProvider(new NLogLoggerProvider());
            if (minutePeriodBeforeDelete > 0)
            {
                builder.WebHost.ConfigureKestrel(options => options.Limits.KeepAliveTimeout = System.TimeSpan.FromMinutes(minutePeriodBeforeDelete));
            }

            startup.ConfigureServices(builder.Services);
            var webApp = builder.Build();
            startup.Configure(webApp, webApp.Environment);
            webApp.StartAsync().GetAwaiter().GetResult();
            Logger.Info("Web api " + startup.Name + " listening on " + baseAddress + ":" + port);
            lock (syncRoot)
            {
                app = webApp;
            }
        }
#endif

        #endregion
    }
}
