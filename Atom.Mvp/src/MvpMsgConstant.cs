namespace Atom.Mvp
{
    /// <summary>
    /// Names of the MVP messages the framework itself sends.
    /// </summary>
    public static class MvpMsgConstant
    {
        /// <summary>
        /// Sent by the main presenter when another view becomes active; args is that IView.
        /// </summary>
        public const string ACTIVE_VIEW_CHANGED = nameof(ACTIVE_VIEW_CHANGED);

        /// <summary>
        /// Sent when the main form is shown.
        /// </summary>
        public const string MAIN_FORM_SHOWING = nameof(MAIN_FORM_SHOWING);
    }
}
