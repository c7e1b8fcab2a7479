using System;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Two-state number; either a value or UNDEF
	///
	/// @pre Can only contain int or enums
	/// </summary>
	public struct MagicNumber
	{
		/// <summary>
		/// Constant UndefInt, used internally.
		/// </summary>
		const short UndefInt = -32767;

		// methods for converting enumeration types to element

		/// <summary>
		/// Converts int value to element.
		/// </summary>
		/// <param name="i">Int value.</param>
		/// <returns>Element.</returns>
		public static short[] GetValue(short i)
		{
			// Undefined maps to null rather than an empty array, so the serializer drops the
			// attribute or element entirely; a one-element array writes the value.
			if (!IsDefined(i))
				return null;
			return new short[] { i };
		}
		/// <summary>
		/// Converts TTympResult value to element.
		/// </summary>
		/// <param name="i">TTympResult value.</param>
		/// <returns>Element.</returns>
		public static TTympResult[] GetValue(TTympResult i)
		{
			// The enum is compared through its short value, so the cast relies on the native field
			// using the same -32767 sentinel.
			if (!IsDefined((short)i))
				return null;
			return new TTympResult[] { i };
		}
		/// <summary>
		/// Converts unit value to element.
		/// </summary>
		/// <param name="i">Unit value.</param>
		/// <returns>Element.</returns>
		public static TUnit[] GetValue(TUnit i)
		{
			if (!IsDefined((short)i))
				return null;
			return new TUnit[] { i };
		}

		/// <summary>
		/// Checks if value is defined
		/// </summary>
		/// <param name="i">Enum value.</param>
		/// <returns>Defined.</returns>
		public static bool IsDefined(short i)
		{
			// -32767 is the only value treated as undefined; every other short, including zero and
			// negative values, counts as a real value.
			return i != UndefInt;
		}

		// methods for converting structures to element

		/// <summary>
		/// Converts TCompliance structure to element.
		/// </summary>
		/// <param name="val">TCompliance structure.</param>
		/// <returns>Element.</returns>
		public static TCompliance[] GetValue(ODSImpDef.TCompliance val)
		{
			// A compliance is kept or dropped as a whole based only on ArgCompl1, so a defined
			// ArgCompl2 alongside an undefined ArgCompl1 is not written.
			if (!IsDefined(val.ComplVal.ArgCompl1))
				return null;
			return new TCompliance[] { new TCompliance(val) };
		}
		/// <summary>
		/// Converts TGradient structure to element.
		/// </summary>
		/// <param name="val">TGradient structure.</param>
		/// <returns>Element.</returns>
		public static TGradient[] GetValue(ODSImpDef.TGradient val)
		{
			if (!IsDefined((short)val.GradientVal.ArgCompl1))
				return null;
			return new TGradient[] { new TGradient(val) };
		}
		/// <summary>
		/// Converts TMeasInfo structure to element.
		/// </summary>
		/// <param name="val">TMeasInfo structure.</param>
		/// <returns>Element.</returns>
		public static TMeasInfo[] GetValue(ODSImpDef.TMeasInfo val)
		{
			// A measurement info counts as unset when its timestamp is DateTime.MinValue; the
			// TestID is not checked.
			if (val.TimeStamp == DateTime.MinValue)
				return null;
			return new TMeasInfo[] { new TMeasInfo(val) };
		}
		/// <summary>
		/// Converts TNormRegion structure to element.
		/// </summary>
		/// <param name="val">TNormRegion structure.</param>
		/// <returns>Element.</returns>
		public static TNormRegion[] GetValue(ODSImpDef.TNormRegion val)
		{
			// A region with no name is treated as absent, whatever its volume and pressure values
			// are.
			if (val.Name == null || val.Name.Length <= 0)
				return null;
			return new TNormRegion[] { new TNormRegion(val) };
		}
	}
}
