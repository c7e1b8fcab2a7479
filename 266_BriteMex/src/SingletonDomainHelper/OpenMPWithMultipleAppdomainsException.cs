/*
 * An exception type with no members of its own; the protected constructor rebuilds it from
 * serialized data, as a serializable exception needs.
 */
using System;
using System.Runtime.Serialization;

namespace SingletonDomainHelper
{
    [SerializableAttribute]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        public OpenMPWithMultipleAppdomainsException() { }
    }
}
