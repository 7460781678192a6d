namespace Atom.Mvp
{
    /// <summary>
    /// Answer of a confirmation dialog; Button3 is the third button of a three-button dialog.
    /// </summary>
    public enum ConfirmationDialogResult
    {
        Cancel,
        Ok,
        Yes,
        No,
        Button3
    }
}
