/*
 * Exception signalling that a key already exists; the parameterless constructor loads its message
 * from a resource string, while the others pass a given message or inner exception to
 * ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.License
{
	#region KeyAlreadyExistsException
	[Serializable]
	public class KeyAlreadyExistsException : ApplicationException
	{
		public KeyAlreadyExistsException()
			: base(
				OdsResourceManager.Instance.GetString("strKeyExists")
				)
		{
		}

		public KeyAlreadyExistsException(string message) : base(message) { }

		public KeyAlreadyExistsException(string message, Exception e)
			: base(message, e) { }

		/// <summary>
		/// Rebuilds the exception from serialized data, which Serializable exceptions need for
		/// deserialization.
		/// </summary>
		protected KeyAlreadyExistsException(SerializationInfo si,
			StreamingContext sc) : base(si, sc) { }
	}
	#endregion
}
