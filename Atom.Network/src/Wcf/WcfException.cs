/*
 * Common base of the WCF communication exceptions, so callers can catch them all with one type.
 * The [Serializable] attribute with the SerializationInfo constructor is the standard pair for
 * serializable exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class WcfException : Exception
    {
        #region Constructors

        public WcfException()
            : base("Error in the WCF communication.")
        {
        }


        public WcfException(string message) : base(message)
        {
        }


        public WcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        public WcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
