namespace Atom.Mvp
{
    /// <summary>
    /// Marker of presenters whose view is a Windows Forms window.
    /// </summary>
    public interface IPresenterWinform : IPresenter
    {
    }
}
