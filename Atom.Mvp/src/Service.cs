/*
 * Base class for model-side services. It offers lazy access to the model from the kernel and the
 * view factory, and relays sends and subscriptions to the MVP message bus with this service as the
 * subscriber. A derived class subscribes in its constructor or later and handles messages by
 * overriding OnMvpMsgreceived.
 */
#region using directives

using Atom.Mvp.Factory;
using Castle.MicroKernel;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Base of the model-side services. The model is resolved from the MVP kernel on first use;
    /// messages subscribed with SubscribeMvpMsg arrive in OnMvpMsgreceived.
    /// </summary>
    public abstract class Service<TModel> : IService, IMvpMsgSubscriber where TModel : Model
    {
        #region Private fields

        private TModel fieldMdl;

        #endregion

        #region Constructors

        protected Service()
        {
            // Named after the concrete subclass.
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        #endregion

        #region Properties

        protected Logger Logger { get; }

        protected IKernel Kernel
        {
            get
            {
                // Fetched from the MvpKernel singleton on every access.
                return MvpKernel.GetInstance().Kernel;
            }
        }

        protected TModel Mdl
        {
            get
            {
                // Resolved on first access and cached for the life of the service.
                return fieldMdl ??= Kernel.Resolve<TModel>();
            }
        }

        protected IViewFactory ViewManager
        {
            get
            {
                // Resolved again on every access and not cached.
                return MvpComponents.ResolveViewFactory();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Receives the messages this service subscribed to.
        /// </summary>
        public virtual void OnMvpMsgreceived(string message, object args)
        {
        }

        #endregion

        #region Protected methods

        protected void SendMvpMsg(string message, object args = null)
        {
            // Delivered synchronously before returning, including to this service if it subscribed
            // to the same message.
            MvpMessageBus.Send(message, args);
        }

        protected void SubscribeMvpMsg(string message, MsgPriority priority = MsgPriority.Normal)
        {
            // Subscribing again to the same message only changes the priority.
            MvpMessageBus.Subscribe(this, message, priority);
        }

        protected void UnsubscribeForAllMvpMsg()
        {
            // Removes this service from every message at once.
            MvpMessageBus.UnsubscribeAll(this);
        }

        #endregion
    }
}
