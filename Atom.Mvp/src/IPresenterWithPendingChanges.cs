namespace Atom.Mvp
{
    /// <summary>
    /// A presenter whose view may hold changes not saved yet; the main presenter asks before the
    /// application closes.
    /// </summary>
    public interface IPresenterWithPendingChanges
    {
        bool HasPendingChanges { get; }

        /// <summary>
        /// True when the pending changes may be dropped silently at application exit.
        /// </summary>
        bool IgnorePendingChangesOnAppClosing { get; }
    }
}
