/*
 * Declares four serializable exception types. Three derive from ApplicationException, and
 * NoOTOairFoundException derives from Exception directly, so a handler that catches
 * ApplicationException will not catch it. Each type has the usual four constructors:
 * parameterless, message, message with inner exception, and the protected serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    [Serializable]
    public class UnsupportedCurveTypeException : ApplicationException
    {
        /// <summary>
        /// The parameterless form takes its message from StringResource, so callers get a specific
        /// text without passing one.
        /// </summary>
        public UnsupportedCurveTypeException()
            : base(StringResource.strUnsupportedCurveType)
        {
        }

        public UnsupportedCurveTypeException(String s)
            : base(s)
        {
        }

        public UnsupportedCurveTypeException(String s, Exception e)
            : base(s, e)
        {
        }

        /// <summary>
        /// Serializable exceptions need this constructor so that the runtime can rebuild the
        /// exception from serialized data.
        /// </summary>
        protected UnsupportedCurveTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class UnsupportedEarStateException : ApplicationException
    {
        public UnsupportedEarStateException()
            : base(StringResource.strUnsupportedEarState)
        {
        }

        public UnsupportedEarStateException(String s)
            : base(s)
        {
        }

        public UnsupportedEarStateException(String s, Exception e)
            : base(s, e)
        {
        }

        protected UnsupportedEarStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class InformativeException : ApplicationException
    {
        /// <summary>
        /// Unlike the two types above, the parameterless constructor here leaves the message to the
        /// base class default.
        /// </summary>
        public InformativeException()
        {
        }

        public InformativeException(String s)
            : base(s)
        {
        }

        public InformativeException(String s, Exception e)
            : base(s, e)
        {
        }

        protected InformativeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class NoOTOairFoundException : Exception
    {
        public NoOTOairFoundException()
        {
        }

        public NoOTOairFoundException(String s)
            : base(s)
        {
        }

        public NoOTOairFoundException(String s, Exception e)
            : base(s, e)
        {
        }

        protected NoOTOairFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
