namespace Atom.Mvp
{
    /// <summary>
    /// Marker of the model-side services resolved from the MVP kernel.
    /// </summary>
    public interface IService
    {
    }
}
