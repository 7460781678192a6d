#region using directives

using System.Collections.Generic;

#endregion

namespace Atom.Mvp.Factory
{
    /// <summary>
    /// Builds, shows and closes the views. A view is asked for by the key its presenter is
    /// registered under in the MVP kernel; several docked instances of one key are told apart by a
    /// suffix (the view is then named key + SuffixSeparator + suffix).
    /// </summary>
    public interface IViewFactory
    {
        LayoutManagerBase LayoutManager { get; }

        /// <summary>
        /// Presenter of the main window (set by SetPresenter).
        /// </summary>
        IPresenter MainPresenter { get; }

        bool IsSwithingLayout { get; }

        string SuffixSeparator { get; }

        /// <summary>
        /// Shows the view as a modal dialog; returns when it is closed.
        /// </summary>
        void ShowDialog(string keyName, object param, IView parent = null);

        /// <summary>
        /// Shows the view modally; returns when it is closed.
        /// </summary>
        void ShowModal(string keyName, object param, IView parent = null);

        /// <summary>
        /// Shows the view as a modeless window on its own thread (splash, progress).
        /// </summary>
        void ShowSplash(string keyName, object param = null, IView parent = null);

        /// <summary>
        /// Shows the view docked in the main dock panel (one instance per key and suffix).
        /// </summary>
        void ShowDockContent(string keyName, string suffix = "", object param = null);

        /// <summary>
        /// Shows a further docked instance of the key, under a new suffix.
        /// </summary>
        void ShowNewDockContent(string keyName, object param = null);

        void DockViewAtPosition(string keyName, string suffix, ViewDockState viewDockState);

        /// <summary>
        /// Closes every open view of the key, whatever its suffix.
        /// </summary>
        void CloseView(string keyName);

        bool Exist(string keyName);

        List<IPresenter> GetAllPresenter();

        /// <summary>
        /// The view of key and suffix, built (and refreshed) if it is not open yet.
        /// </summary>
        IView GetView(string keyName, string suffix = "");

        /// <summary>
        /// Builds the presenter of the key, without showing its view, and makes it the main
        /// presenter.
        /// </summary>
        void SetPresenter(string keyName);

        void RefreshAllView();

        void RefreshLocalization();

        /// <summary>
        /// Saves the active layout.
        /// </summary>
        void SaveAndReorderLayout();
    }
}
