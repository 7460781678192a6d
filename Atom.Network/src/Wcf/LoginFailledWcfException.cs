/*
 * Exception for a failed login. It derives from WcfException so base handlers catch it; the
 * parameterless constructor supplies a default message and the SerializationInfo constructor lets
 * the [Serializable] exception be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class LoginFailledWcfException : WcfException
    {
        #region Constructors

        public LoginFailledWcfException()
            : base("Login failled.")
        {
        }


        public LoginFailledWcfException(string message) : base(message)
        {
        }


        public LoginFailledWcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        public LoginFailledWcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
