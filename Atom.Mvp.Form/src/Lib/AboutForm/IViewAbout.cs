namespace Atom.Mvp.Form.Lib.AboutForm
{
    /// <summary>
    /// The About box: process figures and the open-source licences.
    /// </summary>
    public interface IViewAbout : IView
    {
        string ProcessMemory { get; set; }

        string ProcessGdiObject { get; set; }

        string ProcessUserObject { get; set; }

        string ProcessHandles { get; set; }

        List<string> OpenSourceLicences { get; set; }
    }
}
