/*
 * Declares an exception type that adds no members of its own; each of its four constructors passes
 * its arguments to the matching Exception constructor.
 */
using System;

namespace Jalvetro.Framework.DI.Interface.Initialize
{
    [Serializable]
    public class IncorrectTypeRegistrationsException : Exception
    {
        public IncorrectTypeRegistrationsException()
        { }

        public IncorrectTypeRegistrationsException(string message)
            : base(message)
        { }

        public IncorrectTypeRegistrationsException(string message, Exception ex)
            : base(message, ex)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute relies on
        /// when an instance is deserialized.
        /// </summary>
        protected IncorrectTypeRegistrationsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
