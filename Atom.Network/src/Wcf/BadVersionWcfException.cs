/*
 * Exception for a client version the server does not accept. It derives from WcfException, so a
 * handler for the base type also catches it, and its four constructors follow the usual exception
 * pattern.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class BadVersionWcfException : WcfException
    {
        #region Constructors

        public BadVersionWcfException()
            : base("The client version is not accepted by the server.")
        {
        }


        public BadVersionWcfException(string message) : base(message)
        {
        }


        public BadVersionWcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        public BadVersionWcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
