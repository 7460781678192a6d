/*
 * Fills in missing Swagger parameter descriptions from the API explorer's model metadata.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace LapMonitor.WebApi
{
    public class SwaggerDefaultValues : IOperationFilter
    {
        /// <summary>
        /// Matches each OpenAPI parameter to the explorer's parameter description by name. Its
        /// metadata description is copied only when the parameter has none. The null-conditional
        /// chain leaves Description null when no match exists.
        /// </summary>
        public void Apply(Microsoft.OpenApi.OpenApiOperation operation, OperationFilterContext context)
        {
            if (operation?.Parameters == null)
            {
                return;
            }
            foreach (IOpenApiParameter parameter in operation.Parameters)
            {
                ApiParameterDescription? t = context?.ApiDescription?.ParameterDescriptions?.FirstOrDefault(p => p.Name == parameter.Name);
                // Only null is replaced, so an empty description is kept as it is.
                if (parameter.Description == null)
                {
                    parameter.Description = t?.ModelMetadata?.Description;
                }
            }
        }

    }
}
