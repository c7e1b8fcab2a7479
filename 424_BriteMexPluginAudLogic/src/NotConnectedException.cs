/*
 * Serializable exception with four constructors: an empty one, one taking a message, one taking a
 * message and an inner exception, and the protected one that rebuilds the exception from
 * SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Aud.Logic
{
    [Serializable]
    public class NotConnectedException : Exception
    {
        public NotConnectedException()
        {
        }

        public NotConnectedException(string message) : base(message)
        {
        }

        public NotConnectedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected NotConnectedException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }
    }
}
