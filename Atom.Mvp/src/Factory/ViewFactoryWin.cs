/*
 * Concrete subclasses provide DoInGuiThread and may supply SetTheme and LayoutManager. Each Show
 * method goes through RunInGuiThread into GetPresenter, which returns the open presenter under the
 * view name or resolves a new one and records it. Presenters leave the table through Forget.
 * SetPresenter marks the point after which work is sent to the user-interface thread.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

#endregion

namespace Atom.Mvp.Factory
{
    /// <summary>
    /// View factory of a Windows application. Presenters are resolved from the MVP kernel by key
    /// (the presenter is built on its view, which the kernel supplies), kept while their view is
    /// open, and shown through DoInGuiThread once a main presenter exists.
    /// </summary>
    public abstract class ViewFactoryWin : IViewFactory
    {
        #region Private fields

        /// <summary>
        /// Guards only fieldPresenters. Resolving and showing presenters happen outside this lock.
        /// </summary>
        private readonly object fieldSync = new object();

        /// <summary>
        /// Open presenters by view name (key, or key + separator + suffix).
        /// </summary>
        private readonly Dictionary<string, IPresenter> fieldPresenters = new Dictionary<string, IPresenter>(StringComparer.Ordinal);

        private object fieldDockPanel;

        #endregion

        #region Constructors

        protected ViewFactoryWin()
        {
            // Named after the concrete subclass, so log entries show which factory wrote them.
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        #endregion

        #region Properties

        public LayoutManagerBase LayoutManager { get; protected set; }

        public IPresenter MainPresenter { get; private set; }

        /// <summary>
        /// False when no layout manager is set.
        /// </summary>
        public bool IsSwithingLayout
        {
            get
            {
                return LayoutManager != null && LayoutManager.IsSwitchingLayout;
            }
        }

        /// <summary>
        /// For example, key "Editor" with suffix "a1" gives the view name "Editor|a1".
        /// </summary>
        public string SuffixSeparator
        {
            get
            {
                return "|";
            }
        }

        /// <summary>
        /// Panel the docked views go into; it is also the layout manager's dock manager.
        /// </summary>
        public object DockPanel
        {
            get
            {
                return fieldDockPanel;
            }
            set
            {
                // The panel is forwarded only to a layout manager that already exists. A
                // LayoutManager assigned later does not receive it from here.
                fieldDockPanel = value;
                if (LayoutManager != null)
                {
                    LayoutManager.DockManager = value;
                }
            }
        }

        protected Logger Logger { get; }

        #endregion

        #region Public methods

        public void ShowDialog(string keyName, object param, IView parent = null)
        {
            // An empty suffix means the view name is the key alone.
            ShowDialog(keyName, string.Empty, param, parent);
        }

        public virtual void ShowDialog(string keyName, string suffix, object param, IView parent = null)
        {
            // ShowDialog and ShowModal both open the view modally; this overload also takes a
            // suffix.
            Show(keyName, suffix, param, p => p.ShowView(ViewMode.Modal, parent));
        }

        public virtual void ShowModal(string keyName, object param, IView parent = null)
        {
            Show(keyName, string.Empty, param, p => p.ShowView(ViewMode.Modal, parent));
        }

        public virtual void ShowSplash(string keyName, object param = null, IView parent = null)
        {
            // Shown as an ordinary window, not modally.
            Show(keyName, string.Empty, param, p => p.ShowView(ViewMode.Window, parent));
        }

        public virtual void ShowAllwaysOnTop(string keyName, string suffix, object param)
        {
            Show(keyName, suffix, param, p => p.ShowView(ViewMode.FormToolWindow));
        }

        public virtual void ShowDockContent(string keyName, string suffix = "", object param = null)
        {
            // With the default empty suffix, each key has a single docked view and a second call
            // shows the same presenter again.
            Show(keyName, suffix, param, p => p.ShowDockContent(DockPanel));
        }

        public virtual void ShowNewDockContent(string keyName, object param = null)
        {
            // The "N" format gives 32 hex digits with no dashes, so every call opens a separate
            // view named like Editor|<guid>.
            ShowDockContent(keyName, Guid.NewGuid().ToString("N"), param);
        }

        public virtual void DockViewAtPosition(string keyName, string suffix, ViewDockState viewDockState)
        {
            // Only looks for an open presenter and does nothing if none is found.
            var presenter = Find(GetViewName(keyName, suffix));
            if (presenter != null)
            {
                RunInGuiThread(() => presenter.ViewInterface?.DockViewAtPosition(viewDockState));
            }
        }

        public void CloseView(string keyName)
        {
            // FindAll returns a copy, so presenters that call Forget while closing do not disturb
            // this loop. Both the bare key and every suffixed view of the key are closed.
            foreach (var presenter in FindAll(keyName))
            {
                presenter.CloseView();
            }
        }

        public bool Exist(string keyName)
        {
            return FindAll(keyName).Count > 0;
        }

        public List<IPresenter> GetAllPresenter()
        {
            lock (fieldSync)
            {
                // One presenter can be stored under several names, so duplicates are removed.
                return fieldPresenters.Values.Distinct().ToList();
            }
        }

        public IView GetView(string keyName, string suffix = "")
        {
            IView view = null;
            RunInGuiThread(() =>
            {
                // Refreshes only a presenter created just now. Unlike Show, it neither sets Param
                // nor shows anything.
                var presenter = GetPresenter(keyName, suffix, out var created);
                if (created)
                {
                    presenter.Refresh();
                }

                view = presenter.ViewInterface;
            });
            // view is set only if DoInGuiThread has run the work before returning; otherwise null
            // is returned.
            return view;
        }

        public void SetPresenter(string keyName)
        {
            // Once MainPresenter is set, RunInGuiThread hands every later call to DoInGuiThread.
            MainPresenter = GetPresenter(keyName, string.Empty, out _);
        }

        public void RefreshAllView()
        {
            RunInGuiThread(() =>
            {
                // Works on a snapshot of the open presenters.
                foreach (var presenter in GetAllPresenter())
                {
                    presenter.Refresh();
                }
            });
        }

        public void RefreshLocalization()
        {
            RunInGuiThread(() =>
            {
                foreach (var presenter in GetAllPresenter())
                {
                    presenter.ViewInterface?.RefreshLocalization();
                }
            });
        }

        public void SaveAndReorderLayout()
        {
            LayoutManager?.SaveActiveLayout();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Called by a presenter that closes its view.
        /// </summary>
        internal void Forget(IPresenter presenter)
        {
            lock (fieldSync)
            {
                // Keys are copied with ToList before removal, because a dictionary cannot change
                // while it is being enumerated. Every name that points to this presenter is
                // removed.
                foreach (var name in fieldPresenters.Where(p => ReferenceEquals(p.Value, presenter)).Select(p => p.Key).ToList())
                {
                    fieldPresenters.Remove(name);
                }
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs the work on the user-interface thread.
        /// </summary>
        protected abstract void DoInGuiThread(GuiThreadTask doWork);

        /// <summary>
        /// Gives a newly built view the application's theme.
        /// </summary>
        protected virtual void SetTheme(IPresenter p)
        {
        }

        #endregion

        #region Private methods

        private string GetViewName(string keyName, string suffix)
        {
            // A null or empty suffix gives the key alone.
            return string.IsNullOrEmpty(suffix) ? keyName : keyName + SuffixSeparator + suffix;
        }

        /// <summary>
        /// Until a main presenter exists there is no user-interface thread to go to, and the work
        /// runs on the calling thread.
        /// </summary>
        private void RunInGuiThread(GuiThreadTask doWork)
        {
            if (MainPresenter == null)
            {
                doWork();
            }
            else
            {
                DoInGuiThread(doWork);
            }
        }

        private void Show(string keyName, string suffix, object param, Action<IPresenter> show)
        {
            RunInGuiThread(() =>
            {
                var presenter = GetPresenter(keyName, suffix, out _);
                presenter.Param = param;
                // Param is assigned before Refresh, so the refresh already sees the new parameter,
                // and the view is shown only afterwards.
                presenter.Refresh();
                show(presenter);
            });
        }

        private IPresenter Find(string viewName)
        {
            lock (fieldSync)
            {
                return fieldPresenters.TryGetValue(viewName, out var presenter) ? presenter : null;
            }
        }

        private List<IPresenter> FindAll(string keyName)
        {
            lock (fieldSync)
            {
                // For example, key "Edit" matches "Edit" and "Edit|x" but not "Editor|x", because
                // the separator is part of the prefix.
                return fieldPresenters
                    .Where(p => p.Key == keyName || p.Key.StartsWith(keyName + SuffixSeparator, StringComparison.Ordinal))
                    .Select(p => p.Value)
                    .Distinct()
                    .ToList();
            }
        }

        private IPresenter GetPresenter(string keyName, string suffix, out bool created)
        {
            var viewName = GetViewName(keyName, suffix);
            // The suffix affects only the table name. The kernel resolves by keyName alone.
            var presenter = Find(viewName);
            created = presenter == null;
            if (presenter != null)
            {
                return presenter;
            }

            presenter = MvpKernel.GetInstance().Kernel.Resolve<IPresenter>(keyName);
            lock (fieldSync)
            {
                // The presenter is recorded before its view name and theme are set.
                fieldPresenters[viewName] = presenter;
            }

            if (presenter.ViewInterface != null)
            {
                // The view gets the full name including the suffix, for example "Editor|a1".
                presenter.ViewInterface.ViewName = viewName;
            }

            SetTheme(presenter);
            return presenter;
        }

        #endregion
    }
}
