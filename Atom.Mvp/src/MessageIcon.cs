namespace Atom.Mvp
{
    /// <summary>
    /// Icon codes for the int icon parameter of the confirmation dialogs (MessageBoxIcon values).
    /// </summary>
    public static class MessageIcon
    {
        /// <summary>
        /// Warning icon (MessageBoxIcon.Warning), for a question that also warns.
        /// </summary>
        public const int QuestionOrWarning = 48;
    }
}
