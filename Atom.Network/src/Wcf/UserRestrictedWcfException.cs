/*
 * Exception for a user who may not connect to the server. As a WcfException subclass it is caught
 * with the other WCF errors, and its constructors mirror the base ones, with a default message
 * when none is given.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class UserRestrictedWcfException : WcfException
    {
        #region Constructors

        public UserRestrictedWcfException()
            : base("The user is not allowed to connect to the server.")
        {
        }


        public UserRestrictedWcfException(string message) : base(message)
        {
        }


        public UserRestrictedWcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        public UserRestrictedWcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
