#region using directives

using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

#endregion

namespace Atom.Mvp.WebApi
{
    /// <summary>
    /// Thrown by a controller to answer with a status code and a message.
    /// </summary>
    public class HttpResponseException : System.Exception
    {
        #region Constructors

        public HttpResponseException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        #endregion

        #region Properties

        public HttpStatusCode StatusCode { get; }

        #endregion
    }

    /// <summary>
    /// Turns an HttpResponseException thrown by an action into its status code and message.
    /// </summary>
    internal sealed class HttpResponseExceptionFilterAttribute : ExceptionFilterAttribute
    {
        #region Public methods

        public override void OnException(ExceptionContext context)
        {
            if (context.Exception is HttpResponseException exception)
            {
                context.Result = new ObjectResult(exception.Message) { StatusCode = (int)exception.StatusCode };
                context.ExceptionHandled = true;
            }
        }

        #endregion
    }
}
