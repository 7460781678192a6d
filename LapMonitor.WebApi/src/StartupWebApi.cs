/*
 * Extends the shared startup base with API version discovery and Swagger/OpenAPI documentation.
 * ConfigureServices registers a single document named "1.0". It also sets operation ids built from
 * controller and action, adds the SwaggerDefaultValues filter, and points to the assembly's XML
 * comment file. Configure then serves that document in OpenAPI 2.0 form and exposes the Swagger UI
 * pointing at it. The version group-name format must keep producing "1.0" so that versioned
 * endpoints land in that document.
 */
namespace LapMonitor.WebApi
{
    extern alias ApiExplorer;
    using System;
    using System.IO;
    using System.Reflection;
    using Atom.Diagnostics;
    using Atom.Mvp.WebApi;

    using Asp.Versioning.ApiExplorer;

    using Microsoft.AspNetCore.Builder;
    using Microsoft.OpenApi;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Swashbuckle.AspNetCore.Swagger;
    using Swashbuckle.AspNetCore.SwaggerGen;
    using Swashbuckle.AspNetCore.SwaggerUI;

    using IApiVersioningBuilderExtensions = ApiExplorer::Microsoft.Extensions.DependencyInjection.IApiVersioningBuilderExtensions;
    using SwaggerGenOptionsExtension = Microsoft.Extensions.DependencyInjection.SwaggerGenOptionsExtensions;
    using SwaggerGenServiceCollectionExtensions = Microsoft.Extensions.DependencyInjection.SwaggerGenServiceCollectionExtensions;
    
    public class StartupWebApi : WebApiStartupBase
    {
        public StartupWebApi()
            : base("LapmonitorApi")
        {

        }

        public override void Configure(IApplicationBuilder app, IHostEnvironment env)
        {
            // The base pipeline is set up first, so the Swagger middleware is added after whatever
            // the base registers.
            base.Configure(app, env);

            app.UseSwagger(options => 
            {
                options.OpenApiVersion = OpenApiSpecVersion.OpenApi2_0;
                // Doubled braces in the interpolated string yield a literal {documentName} token,
                // so the document is served at /swagger/docs/1.0/swagger.json.
                options.RouteTemplate = $"/swagger/docs/{{documentName}}/swagger.json";
            });

            app.UseSwaggerUI(options =>
            {
                // This relative path resolves against the UI page under the default swagger
                // prefix, so it reaches the route above. Its 1.0 segment must match the SwaggerDoc
                // name.
                options.SwaggerEndpoint("docs/1.0/swagger.json", "LapMonitor API V1.0");
            });

        }

        public override void ConfigureServices(IServiceCollection services)
        {
            base.ConfigureServices(services);

            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The XML documentation file is expected beside the binaries, named after the
            // executing assembly with an .XML extension.
            var assemblyName = Assembly.GetExecutingAssembly().GetName().Name + ".XML";
            var commentsFile = Path.Combine(baseDirectory, assemblyName);

            // Explorer options are added only when the base startup has set up API versioning.
            if (ApiVersioningBuilder != null)
            {
                IApiVersioningBuilderExtensions.AddApiExplorer(ApiVersioningBuilder, options =>
                {
                    // With format "VV", version 1.0 becomes the group name "1.0", and the same
                    // text replaces the version placeholder in route templates.
                    options.SubstituteApiVersionInUrl = true;
                    options.SubstitutionFormat = "VV";
                    options.GroupNameFormat = "VV";
                });
            }

            SwaggerGenServiceCollectionExtensions.AddSwaggerGen(services, options =>
            {
                // Operation ids join two route values: controller Alarms with action Get gives
                // "Alarms_Get".
                SwaggerGenOptionsExtension.CustomOperationIds(options, e => e.ActionDescriptor.RouteValues["controller"] + "_" + e.ActionDescriptor.RouteValues["action"]);

                // The single document is named "1.0" to match the group name the explorer format
                // above produces.
                SwaggerGenOptionsExtension.SwaggerDoc(
                        options,
                        "1.0",
                        new Microsoft.OpenApi.OpenApiInfo
                        {
                            Version = "1.0",
                            Title = "Norvale Labs LapMonitor API v1.0",
                            Description = "This API enables you to access LapMonitor data",
                            Contact = new Microsoft.OpenApi.OpenApiContact()
                            {
                                Name = "Norvale Labs",
                                Url = new Uri("https://www.norvalelabs.example"),
                                Email = "support@norvalelabs.example"
                            },
                            License = new Microsoft.OpenApi.OpenApiLicense
                            {
                                Name = "Copyright © Norvale Labs"
                            }
                        });
                SwaggerGenOptionsExtension.OperationFilter<SwaggerDefaultValues>(options);
                // includeControllerXmlComments also pulls controller summaries from the same file.
                SwaggerGenOptionsExtension.IncludeXmlComments(options, commentsFile, includeControllerXmlComments: true);

            });
        }
    }
}
