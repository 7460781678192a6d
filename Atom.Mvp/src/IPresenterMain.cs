namespace Atom.Mvp
{
    /// <summary>
    /// Marker of the main window's presenter.
    /// </summary>
    public interface IPresenterMain
    {
    }
}
