/*
 * Exception type signalling that the connection to the server is back. It carries no data of its
 * own, so apart from the default text every constructor, including the deserialization one, just
 * forwards to WcfException.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class ServerConnectionRestoredWcfException : WcfException
    {
        #region Constructors

        public ServerConnectionRestoredWcfException()
            : base("Connection to the server has been restored.")
        {
        }


        public ServerConnectionRestoredWcfException(string message) : base(message)
        {
        }


        public ServerConnectionRestoredWcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        protected ServerConnectionRestoredWcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
