using System;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Carries the message a client has just handled.
    /// </summary>
    public class WcfMessageEventArgs : EventArgs
    {
        public WcfMessageEventArgs(IWcfMessage msg)
        {
            Msg = msg;
        }

        public IWcfMessage Msg { get; }
    }
}
