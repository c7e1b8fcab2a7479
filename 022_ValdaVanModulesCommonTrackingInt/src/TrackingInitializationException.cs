using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.Tracking.Interface
{
    /// <summary>
    /// The <see cref="TrackingInitializationException"/> is a type of exception
    /// thrown when an error occurs while initializing a <see cref="ITracking"/>
    /// module implementation.
    /// </summary>
    public class TrackingInitializationException : Exception
    {
        /// <summary>
        /// Parameterless constructor so the exception can be created without a message, as callers
        /// and serializers expect of exception types.
        /// </summary>
        public TrackingInitializationException()
        { }

        public TrackingInitializationException(string message)
            : base(message)
        { }

        public TrackingInitializationException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Deserialization constructor; without it a serialized instance cannot be rebuilt across
        /// application domain or remoting boundaries.
        /// </summary>
        public TrackingInitializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
