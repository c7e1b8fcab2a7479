/*
 * Exception that signals an unsupported test modality, with a default message when none is given.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Vsm.VsmTypes
{
	[Serializable]
	public class UnsupportedTestModalityException : ApplicationException
	{
		public UnsupportedTestModalityException(): base("Selected TestModality is not supported")
		{
		}

		public UnsupportedTestModalityException (String s) : base (s) 
		{
		}    

		public UnsupportedTestModalityException (String s, Exception e) : base (s, e) 
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data when it is deserialized.
		/// </summary>
		protected UnsupportedTestModalityException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
