namespace Atom.Mvp.Lib.ServerConnectionView
{
    /// <summary>
    /// MVP messages of a server connection service (the same as those of WcfServiceBase).
    /// </summary>
    public static class ViewMsg
    {
        public const string ConnectionSuccessfull = "CONNECT";

        /// <summary>
        /// The argument is the reason (string).
        /// </summary>
        public const string ConnectionFail = "CONNECT_FAILLED";
    }
}
