namespace Atom.Mvp
{
    /// <summary>
    /// Icon of a confirmation dialog; the values are those of MessageBoxIcon.
    /// </summary>
    public enum ConfirmationMessageIcon
    {
        None = 0,
        Question = 32
    }
}
