namespace Atom.Mvp.Lib.Message
{
    /// <summary>
    /// MVP messages sent by the WCF connection service (WcfServiceBase.ConnectToServer).
    /// </summary>
    public static class MessageCode
    {
        /// <summary>
        /// Connected; no argument.
        /// </summary>
        public const string Msg_ConnectWcfReussite = "CONNECT";

        /// <summary>
        /// Not connected; the argument is the reason (string).
        /// </summary>
        public const string Msg_ConnectWcfErreur = "CONNECT_FAILLED";
    }
}
