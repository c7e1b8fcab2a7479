using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Immittance.Data
{
	/// <summary>
	/// Represents errors that occur during device management.
	/// </summary>
	[Serializable()]
	public class DeviceException : Exception
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceException"/> class.
        /// </summary>
        public DeviceException() : base() {}
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error</param>
        public DeviceException (string message) : base (message) {}
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error</param>
        /// <param name="innerException">The inner exception</param>
        public DeviceException (string message, Exception innerException) : base (message, innerException) {}
        /// <param name="si">Serialization information</param>
        /// <param name="sc">Streaming context</param>
        protected DeviceException (SerializationInfo si, StreamingContext sc) : base (si, sc) {}

	}
}
