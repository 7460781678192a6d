#region using directives

using System;
using System.Collections.Generic;
using Atom.Core.EventArguments;
using Atom.Mvp.Factory;
using Castle.MicroKernel;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Base of the presenters. A presenter is built on its view (it registers itself with the
    /// view), gets its Param from the view factory, draws the view in Refresh and receives the MVP
    /// messages it subscribed to in OnMvpMsgreceived.
    /// </summary>
    public abstract class Presenter<TView> : IPresenter, IMvpMsgSubscriber where TView : class, IView
    {
        #region Private fields

        /// <summary>
        /// "Do not show again" confirmation keys, shared by every presenter of the process.
        /// </summary>
        private static readonly HashSet<string> HiddenConfirmationMessages = new HashSet<string>(StringComparer.Ordinal);

        private readonly bool fieldDisableLicenceCheck;

        private bool fieldViewReadyDone;

        private bool fieldDisposed;

        #endregion

        #region Constructors

        protected Presenter()
        {
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        protected Presenter(TView view)
            : this(view, false)
        {
        }

        /// <summary>
        /// disableLicenceCheck is kept for presenters that must run without a licence; this base
        /// makes no licence check of its own.
        /// </summary>
        protected Presenter(TView view, bool disableLicenceCheck)
            : this()
        {
            fieldDisableLicenceCheck = disableLicenceCheck;
            View = view;
            View?.RegisterPresenter(this);
        }

        #endregion

        #region Properties

        public TView View { get; }

        public IView ViewInterface
        {
            get
            {
                return View;
            }
        }

        public object Param { get; set; }

        public Logger Logger { get; }

        public bool IsClosingView { get; private set; }

        public IViewFactory ViewManager
        {
            get
            {
                return MvpComponents.ResolveViewFactory();
            }
        }

        protected IKernel Kernel
        {
            get
            {
                return MvpKernel.GetInstance().Kernel;
            }
        }

        #endregion

        #region Public methods

        public virtual void Refresh()
        {
        }

        public virtual void OnViewReady()
        {
        }

        public void CheckAndExecuteOnViewReady()
        {
            if (fieldViewReadyDone)
            {
                return;
            }

            fieldViewReadyDone = true;
            OnViewReady();
        }

        /// <summary>
        /// Receives the messages this presenter subscribed to.
        /// </summary>
        public virtual void OnMvpMsgreceived(string message, object args)
        {
        }

        public void ShowView(ViewMode mode, IView parent = null)
        {
            View?.Show(mode, parent);
        }

        public void ShowDockContent(object dockPanel)
        {
            View?.ShowDockContent(dockPanel);
        }

        /// <summary>
        /// Stops the message subscriptions, closes the view and lets the view factory forget this
        /// presenter. A second call does nothing.
        /// </summary>
        public virtual void CloseView()
        {
            if (IsClosingView)
            {
                return;
            }

            IsClosingView = true;
            UnsubscribeForAllMvpMsg();
            (ViewManager as ViewFactoryWin)?.Forget(this);
            View?.CloseView();
        }

        public virtual bool ViewCanClose()
        {
            return true;
        }

        public virtual void ViewCloseAsked()
        {
            CloseView();
        }

        public virtual void ViewFormActivated(ObjectEventArgs e)
        {
        }

        public virtual void ViewFormDeActivate(ObjectEventArgs e)
        {
        }

        public void ViewLoadOption()
        {
            var layoutManager = ViewManager?.LayoutManager;
            var data = View == null ? null : layoutManager?.GetGlobalPersistenceDataOptions(View.ViewName);
            if (data != null)
            {
                View.LoadOptions(data);
            }
        }

        /// <summary>
        /// By default no permission is known: the result is empty.
        /// </summary>
        public virtual Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context)
        {
            return new Dictionary<int, bool>();
        }

        public bool IsHiddenConfirmationMessage(string key)
        {
            lock (HiddenConfirmationMessages)
            {
                return key != null && HiddenConfirmationMessages.Contains(key);
            }
        }

        public void SaveHiddenConfirmationMessage(string key)
        {
            if (key == null)
            {
                return;
            }

            lock (HiddenConfirmationMessages)
            {
                HiddenConfirmationMessages.Add(key);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected methods

        protected void SendMvpMsg(string message, object args = null)
        {
            MvpMessageBus.Send(message, args);
        }

        protected void SubscribeMvpMsg(string message, MsgPriority priority = MsgPriority.Normal)
        {
            MvpMessageBus.Subscribe(this, message, priority);
        }

        protected void UnsubscribeForAllMvpMsg()
        {
            MvpMessageBus.UnsubscribeAll(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (fieldDisposed)
            {
                return;
            }

            fieldDisposed = true;
            UnsubscribeForAllMvpMsg();
        }

        #endregion
    }
}
