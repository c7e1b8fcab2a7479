/*
 * Exception for device errors; the constructors that take a message give each instance a new Guid,
 * so separate failures can be told apart.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Drivers
{
	[Serializable]
	public class DeviceException : Exception
	{
		/// <summary>
		/// This constructor and the serialization one set no Identifier, so it keeps its default
		/// value.
		/// </summary>
		public DeviceException(){}
		public DeviceException(string message):base(message)
		{
			Identifier = Guid.NewGuid();
		}
		public DeviceException(string message, Exception innerException):base(message, innerException)
		{
			Identifier = Guid.NewGuid();
		}
		public Guid Identifier { get;}
	    protected DeviceException(SerializationInfo si, StreamingContext sc):base(si, sc)
	    {
	    }
	}
}
