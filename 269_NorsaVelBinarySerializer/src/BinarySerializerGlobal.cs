using System;

namespace NorsaVel.BinarySerializer
{
	/// <summary>
	/// Markers the data formats store for a value that was never set, so that it can be told
	/// apart from a measured zero.
	/// </summary>
	public static class BinarySerializerGlobal
	{
		public const Int16 Int16Unassigned = -32767;

		/// <summary>
		/// Differs from the Int16 marker: no measured float comes near it.
		/// </summary>
		public const float FloatUnassigned = float.MinValue;
	}
}
