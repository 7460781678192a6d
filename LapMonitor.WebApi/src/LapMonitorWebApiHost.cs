/*
 * Starts the inherited web API host on the given port and base address, using StartupWebApi to
 * configure services and the request pipeline.
 */
namespace LapMonitor.WebApi
{
    using Atom.Diagnostics;
    using Atom.Mvp;
    using Atom.Mvp.WebApi;

    public class LapMonitorWebApiHost : WebApiHost
    {
        public LapMonitorWebApiHost()
        {
        }

        public override void Start(int port, string baseAddress)
        {
            Start<StartupWebApi>(port, baseAddress);
        }

    }
}
