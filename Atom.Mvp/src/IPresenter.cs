#region using directives

using System;
using System.Collections.Generic;
using Atom.Core.EventArguments;
using Atom.Mvp.Factory;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Presenter contract used by the views and the view factory.
    /// </summary>
    public interface IPresenter : IDisposable
    {
        IView ViewInterface { get; }

        /// <summary>
        /// Argument handed over by the factory before Refresh.
        /// </summary>
        object Param { get; set; }

        Logger Logger { get; }

        /// <summary>
        /// True once CloseView has started; the view then lets its window close.
        /// </summary>
        bool IsClosingView { get; }

        IViewFactory ViewManager { get; }

        void ViewFormActivated(ObjectEventArgs e);

        void ViewFormDeActivate(ObjectEventArgs e);

        /// <summary>
        /// Asked by the view when the user closes its window; false keeps the window open.
        /// </summary>
        bool ViewCanClose();

        void ViewCloseAsked();

        /// <summary>
        /// Loads the options stored for the view's name into the view.
        /// </summary>
        void ViewLoadOption();

        void ShowView(ViewMode mode, IView parent = null);

        void ShowDockContent(object dockPanel);

        void Refresh();

        /// <summary>
        /// Called by the view once it is shown; runs OnViewReady the first time only.
        /// </summary>
        void CheckAndExecuteOnViewReady();

        void OnViewReady();

        void CloseView();

        Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context);

        bool IsHiddenConfirmationMessage(string key);

        void SaveHiddenConfirmationMessage(string key);
    }
}
