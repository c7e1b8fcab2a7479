/*
 * Raised by ToneAudiogramCurve.DeletePoint when a point is marked undeletable or is missing; the
 * parameterless form takes its localized message from OdsResourceManager, and the protected
 * constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    [Serializable]
    public class UndeletableException : ApplicationException
    {
        public UndeletableException()
            : base(OdsResourceManager.Instance.GetString("strTheSelectedPointIsNotDeleteable"))
        {
        }

        public UndeletableException(string message)
            : base(message)
        {
        }

        public UndeletableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected UndeletableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
