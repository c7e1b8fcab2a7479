/*
 * A single-use attribute for a property that carries an Encoding, which is UTF-8 unless set
 * otherwise.
 */
using System;
using System.Text;

namespace NorsaVel.BinarySerializer
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ToEndOfStreamStringAttribute : Attribute
	{
		public ToEndOfStreamStringAttribute()
		{
			Encoding = Encoding.UTF8;
		}

		public Encoding Encoding { get; set; }

	}
}
