#region using directives

using Asp.Versioning;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

#endregion

namespace Atom.Mvp.WebApi
{
    /// <summary>
    /// Services and pipeline of a web API started by WebApiHost.Start&lt;TStartup&gt;: the
    /// controllers of the derived class's assembly, JSON through Newtonsoft.Json (the models'
    /// attributes), and API versioning (default 1.0).
    /// </summary>
    public abstract class WebApiStartupBase
    {
        #region Constructors

        protected WebApiStartupBase(string name)
        {
            Name = name;
        }

        #endregion

        #region Properties

        public string Name { get; }

        /// <summary>
        /// Set by ConfigureServices; a derived class adds to it (e.g. the API explorer).
        /// </summary>
        protected IApiVersioningBuilder ApiVersioningBuilder { get; private set; }

        #endregion

        #region Public methods

        public virtual void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers().AddApplicationPart(GetType().Assembly).AddNewtonsoftJson();
            ApiVersioningBuilder = services.AddApiVersioning(options =>
            {
                options.DefaultApiVersion = new ApiVersion(1, 0);
                options.AssumeDefaultVersionWhenUnspecified = true;
                options.ReportApiVersions = true;
            }).AddMvc();
        }

        public virtual void Configure(IApplicationBuilder app, IHostEnvironment env)
        {
            app.UseRouting();
            app.UseEndpoints(endpoints => endpoints.MapControllers());
        }

        #endregion
    }
}
