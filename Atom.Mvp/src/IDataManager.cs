namespace Atom.Mvp
{
    /// <summary>
    /// Read access to a data manager's value.
    /// </summary>
    public interface IDataManager<out T>
    {
        /// <summary>
        /// A copy of the current value.
        /// </summary>
        T GetValue();
    }
}
