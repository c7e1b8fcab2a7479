/*
 * A class-level setting that ReflectObject reads from the type itself, without inheritance, to
 * switch the serializer's deflate section on or off before that class's declared properties are
 * walked.
 */
using System;

namespace NorsaVel.BinarySerializer
{
	/// <summary>
	/// Base of attributes used to control compression
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[Serializable]
	public class CompressionAttribute : Attribute
	{
		/// <summary>
		/// Constructor of the compression attribute
		/// </summary>
		/// <param name="compression">Compression setting</param>
		public CompressionAttribute(Compression compression)
		{
			Compression = compression;
		}

		/// <summary>
		/// The compression setting
		/// </summary>
		public Compression Compression { get; set; }
	}
}
