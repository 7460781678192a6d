namespace Atom.Network.Wcf
{
    /// <summary>
    /// Outcome of a send to the server: whether the message went out, whether the send waited for
    /// the reply, and that reply (null for one-way sends and failures).
    /// </summary>
    public class WcfClientSendServerResult
    {
        public WcfClientSendServerResult(bool isSent, bool isSynchronous, IWcfMessage result)
        {
            IsSent = isSent;
            IsSynchronous = isSynchronous;
            Result = result;
        }

        public bool IsSent { get; }

        public bool IsSynchronous { get; }

        public IWcfMessage Result { get; }
    }
}
