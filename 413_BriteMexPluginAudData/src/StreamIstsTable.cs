/*
 * Declares shared constants and four static read-only lists of doubles, reachable without any
 * instance.
 */
using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Aud.Data
{
	public static partial class StreamIstsTable
	{
		private const int L = 8192;
		/// <summary>
		/// N equals half of L, 4096 against 8192.
		/// </summary>
		public const int N = 4096;
		public const double FrequencyResolution = 5.38330078125;
		public static ReadOnlyCollection<double> RMS_dB;
		public static ReadOnlyCollection<double> Max_dB;
		public static ReadOnlyCollection<double> RMS_Squared;
		public static ReadOnlyCollection<double> Max_Squared;
	}
}
