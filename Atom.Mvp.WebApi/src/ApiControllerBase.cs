#region using directives

using System.Net;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace Atom.Mvp.WebApi
{
    /// <summary>
    /// Base of the web API controllers: Mdl is the program's model, taken from the MVP kernel, and
    /// an exception made by CreateHttpResponseException answers with its status and message.
    /// </summary>
    [ApiController]
    [HttpResponseExceptionFilter]
    public abstract class ApiControllerBase<TModel> : ControllerBase where TModel : Model
    {
        #region Properties

        protected TModel Mdl
        {
            get
            {
                return MvpKernel.GetInstance().Kernel.Resolve<TModel>();
            }
        }

        #endregion

        #region Protected methods

        protected System.Exception CreateHttpResponseException(HttpStatusCode statusCode, string message)
        {
            return new HttpResponseException(statusCode, message);
        }

        #endregion
    }
}
