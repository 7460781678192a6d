using System;

using Atom.Mvp.Form.Controls;

namespace Atom.Mvp.Form.Lib.Mainform
{
    /// <summary>
    /// The main window: it hosts the docking layouts and the menus.
    /// </summary>
    public interface IViewWinMain : IView
    {
        /// <summary>
        /// The docking surface the view factory docks the other views into.
        /// </summary>
        ILayoutControl MainDockPanel { get; }

        /// <summary>
        /// Flashes the window in the task bar to draw the user's attention.
        /// </summary>
        void FlashForm();

        /// <summary>
        /// Handler hooked to the menus and tool strips: it lets the active view validate its
        /// pending edit before a command runs.
        /// </summary>
        void MenuOrToolStripRunValidation(object sender, EventArgs e);

        /// <summary>
        /// Set by the presenter together with the layout manager's flag: a read-only layout
        /// cannot be rearranged by the user.
        /// </summary>
        bool IsLayoutReadOnly { get; set; }

        /// <summary>
        /// Brings the main window to the front.
        /// </summary>
        void SetToTop();
    }

    /// <summary>
    /// Presenter of the main window: the IPresenter contract plus what only the main window
    /// asks for.
    /// </summary>
    public interface IPresenterWinMain : IPresenter
    {
        void ViewMainCloseAsked();

        void ViewAskResfresh();

        void ActiveViewChanged(IView e);
    }
}
