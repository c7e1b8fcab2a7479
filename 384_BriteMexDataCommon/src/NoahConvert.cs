using System;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Converts between the scaled integers the Noah records store and plain numbers: tenths of a
	/// dB (Db10, Tenths), hundredths (Hundredths, Pct100), whole numbers (Double) and TBool.
	/// A stored -32767 (Helper.NaValShort) means "no value" and reads as double.NaN; NaN and
	/// values outside the short range are written as -32767.
	/// </summary>
	public static class NoahConvert
	{
		static double From(short value, double scale)
		{
			return value == Helper.NaValShort ? double.NaN : value * scale;
		}

		static short To(double value, double scale)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return Helper.NaValShort;
			double scaled = Math.Round(value * scale, MidpointRounding.AwayFromZero);
			if (scaled <= Helper.NaValShort || scaled > short.MaxValue)
				return Helper.NaValShort;
			return (short)scaled;
		}

		/// <summary>Tenths of a dB to dB: 653 reads as 65.3.</summary>
		public static double FromDb10(short dB10) { return From(dB10, 0.1); }
		/// <summary>dB to tenths of a dB, rounded: 65.34 is stored as 653.</summary>
		public static short ToDb10(double dB) { return To(dB, 10.0); }

		public static double FromTenths(short tenths) { return From(tenths, 0.1); }
		public static short ToTenths(double value) { return To(value, 10.0); }

		public static double FromHundredths(short hundredths) { return From(hundredths, 0.01); }
		public static short ToHundredths(double value) { return To(value, 100.0); }

		/// <summary>Hundredths of a percent to percent: 125 reads as 1.25.</summary>
		public static double FromPct100(short pct100) { return From(pct100, 0.01); }
		public static short ToPct100(double percent) { return To(percent, 100.0); }

		/// <summary>A whole number stored as is (frequencies, counts).</summary>
		public static double ToDouble(short value) { return From(value, 1.0); }
		public static short FromDouble(double value) { return To(value, 1.0); }
		/// <summary>
		/// The read direction under the write direction's name (469 reads the advanced frequency
		/// selection back with FromDouble); the same as ToDouble(short).
		/// </summary>
		public static double FromDouble(short value) { return From(value, 1.0); }

		/// <summary>Only BOOL_TRUE reads as true; BOOL_FALSE and BOOL_Undefined read as false.</summary>
		public static bool FromTBool(TBool value) { return value == TBool.BOOL_TRUE; }
		public static TBool ToTBool(bool value) { return value ? TBool.BOOL_TRUE : TBool.BOOL_FALSE; }
	}
}
