#region using directives

using Atom.Mvp.Factory;
using Castle.MicroKernel;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Base of the application model: it owns the data managers, resolves its services from the
    /// MVP kernel in Init and broadcasts MVP messages.
    /// </summary>
    public abstract class Model
    {
        #region Constructors

        protected Model()
        {
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        #endregion

        #region Properties

        public Logger Logger { get; }

        public IKernel Kernel
        {
            get
            {
                return MvpKernel.GetInstance().Kernel;
            }
        }

        /// <summary>
        /// The view factory registered in the kernel, or null when none is registered.
        /// </summary>
        public IViewFactory ViewManager
        {
            get
            {
                return MvpComponents.ResolveViewFactory();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called once the kernel holds every registration.
        /// </summary>
        public virtual void Init()
        {
        }

        public void SendMvpMsg(string message, object args = null)
        {
            MvpMessageBus.Send(message, args);
        }

        #endregion
    }
}
