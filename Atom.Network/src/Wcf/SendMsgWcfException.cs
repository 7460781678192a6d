/*
 * Exception type for a failure while sending a message to the server. The parameterless
 * constructor supplies a fixed text, and the serialization constructor lets an instance be rebuilt
 * when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [Serializable]
    public class SendMsgWcfException : WcfException
    {
        #region Constructors

        public SendMsgWcfException()
            : base("Error while sending the message to the server.")
        {
        }


        public SendMsgWcfException(string message) : base(message)
        {
        }


        public SendMsgWcfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        protected SendMsgWcfException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
