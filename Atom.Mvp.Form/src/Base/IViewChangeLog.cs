namespace Atom.Mvp.Form.Base
{
    /// <summary>
    /// The "What's new" view: it shows the change log document.
    /// </summary>
    public interface IViewChangeLog : IView
    {
        string ChangeLogFilePath { get; set; }
    }
}
