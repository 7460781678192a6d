/*
 * Contracts for the log panel view, which receives timestamped messages and can be cleared, and
 * for its presenter.
 */
namespace Atom.Mvp.Form.Lib.NLog
{
    /// <summary>
    /// The log panel.
    /// </summary>
    public interface IViewNLog : IView
    {
        bool IsViewLoaded { get; }

        void AddNewMessage(DateTime time, string level, string message);

        void ClearLog();
    }

    public interface IPresenterNLog : IPresenter
    {
        void ClearLog();
    }
}
