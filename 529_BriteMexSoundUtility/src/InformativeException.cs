/*
 * Exception type that carries just a message and an optional inner exception; the protected
 * constructor lets the runtime serializer rebuild it from stored data.
 */
using System;

namespace BriteMex.SoundUtility
{
    [Serializable]
    class InformativeException : ApplicationException
    {
        public InformativeException()
        {
        }

        public InformativeException(string s)
            :
            base(s)
        {            
        }

        public InformativeException(string s, Exception e)
            :
            base(s, e)
        {
        }

        protected InformativeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
