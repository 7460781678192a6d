namespace Atom.Mvp
{
    /// <summary>
    /// Marker of an MVP application start-up class.
    /// </summary>
    public interface IApp
    {
    }
}
