/*
 * Exception type for the immittance plugin, derived from ApplicationException; each constructor
 * passes its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Immittance
{
    public class ImmittanceException : ApplicationException
    {
        public ImmittanceException(): base() { }

        public ImmittanceException(string message): base(message) { }

        /// <summary>
        /// Used during deserialization to rebuild the exception from its stored serialization data.
        /// </summary>
        public ImmittanceException(SerializationInfo serializationInfo, 
                                    StreamingContext streamingContext): 
                base(serializationInfo, streamingContext) { }

        public ImmittanceException(string message, Exception innerException): 
                        base(message, innerException) { }
    }
}
