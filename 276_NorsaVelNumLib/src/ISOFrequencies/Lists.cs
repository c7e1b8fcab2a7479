/*
 * Supplies ISO preferred audio frequencies, from 1 Hz to 100 kHz, in four series: the R10, R20,
 * R40 and R80 series have 10, 20, 40 and 80 steps per decade. Each series comes as a table of
 * rounded nominal values and as a list of exact values calculated by calculateRSeries. The
 * calculated lists are built on first read and cached in static fields. The 161-entry subsets and
 * the lookup dictionaries are built from the nominal R80 table and the calculated R80 list. Both
 * kinds of list share one index layout, so an index found in one series list addresses the same
 * band in the other.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorsaVel.NumLib.ISOFrequencies {
	public static class Lists {
		/// <summary>
		/// Indices into IsoR10 and IsoR10Fm: with 10 values per decade and 1 Hz at index 0, 100 Hz
		/// sits at 2*10 = 20.
		/// </summary>
		public const int IsoR10Index_100Hz = 20;
		public const int IsoR10Index_1000Hz = 30;
		public const int IsoR10Index_10000Hz = 40;

		/// <summary>
		/// The same positions for the 80-per-decade lists: 100 Hz at 2*80 = 160, 1 kHz at 240 and
		/// 10 kHz at 320.
		/// </summary>
		public const int IsoR80Index_100Hz = 160;
		public const int IsoR80Index_1000Hz = 240;
		public const int IsoR80Index_10000Hz = 320;

		/// <summary>
		/// Builds ppd*5+1 exact values, 10^(k/ppd) kHz for k from -3*ppd to 2*ppd, running from 1
		/// Hz at index 0 to 100 kHz at the last index. All callers pass a multiple of 10.
		/// </summary>
		static ReadOnlyCollection<double> calculateRSeries(int ppd) {
			// The integer division truncates. For ppd 80, 80/10*3 = 24 and g10^(power/24) =
			// 10^(0.3*power/24) = 10^(power/80). The simplification to 10^(power/ppd) holds only
			// when ppd is a multiple of 10.
			double dpd = (ppd / 10) * 3;
			double g10 = Math.Pow(10.0, 0.3);
			List<double> f_r80 = new List<double>(ppd * 5 + 1);
			// For ppd 80, power runs from -240 to 160, which is 401 values. Power -240 gives 10^-3
			// * 1000 = 1 Hz, 0 gives 1000 Hz and 160 gives 100 kHz.
			for (int power = -(ppd * 3); power <= ppd * 2; power++) {
				double frequency = Math.Pow(g10, power / dpd);
				f_r80.Add(frequency * 1000.0);
			}
			return f_r80.AsReadOnly();
		}

		/// <summary>
		/// Returns the square root of the step between neighbouring calculated values of the
		/// series. For R10 the step is 10^0.1, so the factor is g10^(1/6) = 10^0.05 ≈ 1.122. A
		/// value multiplied or divided by this factor lies halfway, on a log scale, to its upper or
		/// lower neighbour.
		/// </summary>
		public static double BandEdgeFactor(IsoRSeries isor) {
			double g10 = Math.Pow(10.0, 0.3);
			switch (isor) {
				case IsoRSeries.IsoR10:
					return Math.Pow(g10, 1.0/6.0);
				case IsoRSeries.IsoR20:
					return Math.Pow(g10, 1.0/12.0);
				case IsoRSeries.IsoR40:
					return Math.Pow(g10, 1.0/24.0);
				case IsoRSeries.IsoR80:
					return Math.Pow(g10, 1.0/48.0);
				default:
					// Reached for any enum value other than the four handled series.
					throw new System.ArgumentException("bandEdgeFactor, no such IsoRSeries: " + isor.ToString());
			}
		}

		/// <summary>
		/// Null until the first read of IsoR80Fm fills it. Later reads return the same cached
		/// collection. The other lazy fields below follow the same pattern.
		/// </summary>
		static ReadOnlyCollection<double> isoR80Fm = null;
		public static ReadOnlyCollection<double> IsoR80Fm { 
			get {
				if (isoR80Fm == null) {
					isoR80Fm = calculateRSeries(80);
			   	}
				return isoR80Fm;
			}
		}
		
		static ReadOnlyCollection<double> isoR40Fm = null;
		public static ReadOnlyCollection<double> IsoR40Fm { 
			get {
				if (isoR40Fm == null) {
					// IsoR10Index_10000Hz has the value 40, so this builds the 40-per-decade list:
					// 201 values, with 1 kHz at index 120.
					isoR40Fm = calculateRSeries(IsoR10Index_10000Hz);
				}
				return isoR40Fm;
			}
		}
		
		static ReadOnlyCollection<double> isoR20Fm = null;
		public static ReadOnlyCollection<double> IsoR20Fm { 
			get {
				if (isoR20Fm == null) {
					// IsoR10Index_100Hz has the value 20, which gives the 20-per-decade list: 101
					// values, with 1 kHz at index 60.
					isoR20Fm = calculateRSeries(IsoR10Index_100Hz);
				}
				return isoR20Fm;
			}
		}

		static ReadOnlyCollection<double> isoR10Fm = null;
		public static ReadOnlyCollection<double> IsoR10Fm { 
			get {
				if (isoR10Fm == null) {
					isoR10Fm = calculateRSeries(10);
				}
				return isoR10Fm;
			}
		} 

		static ReadOnlyCollection<double> isoR80Fm_161 = null;
		public static ReadOnlyCollection<double> IsoR80Fm_161 { 
			get {
				if (isoR80Fm_161 == null) {
					// Takes the calculated R80 values from 100 Hz to 10 kHz.
					isoR80Fm_161 = new ReadOnlyCollection<double>(IsoR80_161_Subset(Lists.IsoR80Fm));
				}
				return isoR80Fm_161;
			}
		}

		static ReadOnlyCollection<double> _isoR80_161 = null;
		public static ReadOnlyCollection<double> IsoR80_161 { 
			get {
				if (_isoR80_161 == null) {
					// Takes the same index range from the nominal R80 table, so entry i here
					// matches entry i of IsoR80Fm_161.
					_isoR80_161 = new ReadOnlyCollection<double>(IsoR80_161_Subset(Lists.IsoR80));
				}
				return _isoR80_161;
			}
		}

		/// <summary>
		/// Copies a[160] through a[320] into a new array of 161 values. For an 80-per-decade list
		/// this spans 100 Hz to 10 kHz. The input needs at least 321 entries, or the indexer of a
		/// List or ReadOnlyCollection throws.
		/// </summary>
		public static double[] IsoR80_161_Subset(IList<double> a) {
			double[] result = new double[161];
			for (int i = 0; i < 161; i++) {
				result[i] = a[i + Lists.IsoR80Index_100Hz];
			}
			return result;
		}



		public static readonly ReadOnlyCollection<double> IsoR10 = new ReadOnlyCollection<double>(new List< double > { 1, 1.25, 1.6, 2, 2.5, 3.15, 4, 5, 6.3, 8, 10, 12.5, 16, 20, 25, 31.5, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000, 25000, 31500, 40000, 50000, 63000, 80000, 100000 });
		public static readonly ReadOnlyCollection<double> IsoR20 = new ReadOnlyCollection<double>(new List< double > { 1, 1.12, 1.25, 1.4, 1.6, 1.8, 2, 2.24, 2.5, 2.8, 3.15, 3.55, 4, 4.5, 5, 5.6, 6.3, 7.1, 8, 9, 10, 11.2, 12.5, 14, 16, 18, 20, 22.4, 25, 28, 31.5, 35.5, 40, 45, 50, 56, 63, 71, 80, 90, 100, 112, 125, 140, 160, 180, 200, 224, 250, 280, 315, 355, 400, 450, 500, 560, 630, 710, 800, 900, 1000, 1120, 1250, 1400, 1600, 1800, 2000, 2240, 2500, 2800, 3150, 3550, 4000, 4500, 5000, 5600, 6300, 7100, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000, 22400, 25000, 28000, 31500, 35500, 40000, 45000, 50000, 56000, 63000, 71000, 80000, 90000, 100000 });
		public static readonly ReadOnlyCollection<double> IsoR40 = new ReadOnlyCollection<double>(new List< double > { 1, 1.06, 1.12, 1.18, 1.25, 1.32, 1.4, 1.5, 1.6, 1.7,     1.8, 1.9, 2, 2.12, 2.24, 2.36, 2.5, 2.65, 2.8, 3, 3.15, 3.35, 3.55, 3.75, 4, 4.25, 4.5, 4.75, 5, 5.3, 5.6, 6, 6.3, 6.7, 7.1, 7.5, 8, 8.5, 9, 9.5, 10, 10.6, 11.2, 11.8, 12.5, 13.2, 14,

				15, 16, 17, 18, 19, 20, 21.2, 22.4, 23.6, 25, 26.5, 28, 30, 31.5, 33.5, 35.5, 37.5, 40, 42.5, 45, 47.5, 50, 53, 56, 60, 63, 67, 71, 75, 80, 85, 90, 95,        
				100, 106, 112, 118, 125, 132, 140, 150, 160, 170, 180, 190, 200, 212, 224, 236, 250, 265, 280, 300, 315, 335, 355, 375, 400, 425, 450, 475, 500, 530,
				560, 600, 630, 670, 710, 750, 800, 850, 900, 950, 1000, 1060, 1120, 1180, 1250, 1320, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2120, 2240, 2360,
				2500, 2650, 2800, 3000, 3150, 3350, 3550, 3750, 4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000, 6300, 6700, 7100, 7500, 8000, 8500, 9000, 9500,
				10000, 10600, 11200, 11800, 12500, 13200, 14000, 15000, 16000, 17000, 18000, 19000, 20000, 21200, 22400, 23600, 25000, 26500, 28000, 30000,
				31500, 33500, 35500, 37500, 40000, 42500, 45000, 47500, 50000, 53000, 56000, 60000, 63000, 67000, 71000, 75000, 80000, 85000, 90000, 95000,
				100000 });
		public static readonly ReadOnlyCollection<double> IsoR80 = new ReadOnlyCollection<double>(new List< double > { 1, 1.03, 1.06, 1.09, 1.12, 1.15, 1.18, 1.22, 1.25, 1.28,1.32, 1.36, 1.4, 1.45, 1.5, 1.55, 1.6, 1.65, 1.7, 1.75,1.8, 1.85, 1.9, 1.95, 2, 2.06, 2.12, 2.18, 2.24, 2.3,2.36, 2.43, 2.5, 2.58, 2.65, 2.72, 2.8, 2.9, 3, 3.07,3.15, 3.25, 3.35, 3.45, 3.55, 3.65, 3.75, 3.87, 4, 4.12,4.25, 4.37, 4.5, 4.62, 4.75, 4.87, 5, 5.15, 5.3, 5.45, 5.6, 5.8, 6, 6.15,6.3, 6.5, 6.7, 6.9, 7.1, 7.3, 7.5, 7.75, 8, 8.25,8.5, 8.75, 9, 9.25, 9.5, 9.75, 10, 10.3,10.6, 10.9, 11.2, 11.5, 11.8, 12.2, 12.5, 12.8, 13.2, 13.6, 14,14.5, 15, 15.5, 16, 16.5, 17, 17.5, 18, 18.5, 19, 19.5, 20,20.6, 21.2, 21.8, 22.4, 23, 23.6, 24.3, 25, 25.8, 26.5, 27.2, 28,29, 30, 30.7, 31.5, 32.5, 33.5, 34.5, 35.5, 36.5, 37.5, 38.7, 40, 41.2, 42.5, 43.7, 45, 46.2, 47.5, 48.7, 50,51.5, 53, 54.5, 56, 58, 60, 61.5, 63, 65, 67, 69, 71, 73, 75, 77.5, 80,82.5, 85, 87.5, 90, 92.5, 95, 97.5, 100, 103, 106, 109, 112, 115, 118, 122, 125, 128,132, 136, 140, 145, 150, 155, 160, 165, 170, 175, 180, 185, 190, 195, 200, 206, 212, 218, 224, 230,236, 243, 250, 258, 265, 272, 280, 290, 300, 307, 315, 325, 335, 345, 355, 365, 375, 387, 400, 412,425, 437, 450, 462, 475, 487, 500, 515, 530, 545, 560, 580, 600, 615, 630, 650, 670, 690, 710, 730, 750, 775, 800,825, 850, 875, 900, 925, 950, 975, 1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220, 1250, 1280, 1320, 1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750, 1800, 1850, 1900, 1950, 2000,2060, 2120, 2180, 2240, 2300, 2360, 2430, 2500, 2580, 2650, 2720, 2800, 2900, 3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870, 4000, 4120, 4250, 4370, 4500, 4620, 4750, 4870, 5000, 5150, 5300,5450, 5600, 5800, 6000, 6150, 6300, 6500, 6700, 6900, 7100, 7300, 7500, 7750, 8000, 8250, 8500, 8750, 9000, 9250, 9500, 9750, 10000, 10300,10600, 10900, 11200, 11500, 11800, 12200, 12500, 12800, 13200, 13600, 14000, 14500, 15000, 15500, 16000, 16500, 17000, 17500, 18000, 18500, 19000, 19500, 20000, 20600,21200, 21800, 22400, 23000, 23600, 24300, 25000, 25800, 26500, 27200, 28000, 29000, 30000, 30700, 31500, 32500, 33500, 34500, 35500, 36500, 37500, 38700, 40000, 41200, 42500, 43700, 45000, 46200, 47500, 48700, 50000,51500, 53000, 54500, 56000, 58000, 60000, 61500, 63000, 65000, 67000, 69000, 71000, 73000, 75000,77500, 80000, 82500, 85000, 87500, 90000, 92500, 95000, 97500, 100000 });

		/// <summary>
		/// Values listed in rising order from just above 100 Hz to just above 10 kHz. The
		/// dictionary below pairs each one with a nominal R80 value.
		/// </summary>
		public static readonly ReadOnlyCollection<double> IsoR80SpeechLink100 = new ReadOnlyCollection<double>(new List<double> {
			100.7, 103.6, 106.6, 109.8, 113, 116.3, 119.7, 123.2, 126.8, 130.5, 134.4, 138.3, 142.3, 146.5, 150.8, 155.2, 159.8, 164.5, 169.3,
			174.2, 179.3, 184.6, 190, 195.6, 201.3, 207.2, 213.3, 219.5, 226, 232.6, 239.4, 246.4, 253.6, 261.1, 268.7, 276.6, 284.7, 293,
			301.6, 310.5, 319.6, 328.9, 338.6, 348.5, 358.7, 369.2, 380, 391.2, 402.6, 414.4, 426.6, 439.1, 451.9, 465.2, 478.8, 492.8, 507.3,
			522.1, 537.4, 553.2, 569.4, 586.1, 603.3, 620.9, 639.1, 657.9, 677.1, 697, 717.4, 738.4, 760.1, 782.3, 805.2, 828.8, 853.1, 878.1,
			903.9, 930.3, 957.6, 985.7, 1014.5, 1044.3, 1074.9, 1106.4, 1138.8, 1172.2, 1206.5, 1241.9, 1278.2, 1315.7, 1354.3, 1393.9, 1434.8,
			1476.8, 1520.1, 1564.6, 1610.5, 1657.7, 1706.3, 1756.3, 1807.7, 1860.7, 1915.2, 1971.3, 2029.1, 2088.5, 2149.7, 2212.7, 2277.6, 2344.3,
			2413, 2483.7, 2556.5, 2631.4, 2708.5, 2787.9, 2869.6, 2953.7, 3040.2, 3129.3, 3221, 3315.4, 3412.5, 3512.5, 3615.4, 3721.4, 3830.4,
			3942.7, 4058.2, 4177.1, 4299.5, 4425.5, 4555.2, 4688.6, 4826, 4967.4, 5113, 5262.8, 5417, 5575.8, 5739.1, 5907.3, 6080.4, 6258.6,
			6442, 6630.7, 6825, 7025, 7230.9, 7442.7, 7660.8, 7885.3, 8116.4, 8354.2, 8599, 8851, 9110.3, 9377.3, 9652, 9934.9, 10226
		});

		/// <summary>
		/// Built on first read. It maps a nominal R80 frequency to the IsoR80SpeechLink100 value at
		/// the same offset above 100 Hz.
		/// </summary>
		static Dictionary<double, double> isoR80SpeechLink100Dictionary = null;
		public static Dictionary<double, double> IsoR80SpeechLink100Dictionary { 
			get {
				if (isoR80SpeechLink100Dictionary == null) {
					isoR80SpeechLink100Dictionary = new Dictionary<double, double>();
					for (int i = 0; i < IsoR80SpeechLink100.Count; i++) {
						// Entry i pairs with IsoR80[160 + i]. The first key is 100 and maps to
						// 100.7. Dictionary.Add throws if a key repeats, and IsoR80 must reach at
						// least index 160 + Count - 1.
						isoR80SpeechLink100Dictionary.Add(IsoR80[i + IsoR80Index_100Hz], IsoR80SpeechLink100[i]);
					}
				}
				return isoR80SpeechLink100Dictionary;
			}
		}


		/// <summary>
		/// Maps each nominal R80 value to its exact calculated value, for lookups by the rounded
		/// frequency.
		/// </summary>
		static Dictionary<double, double> isoR80FmDictionary = null;
		public static Dictionary<double, double> IsoR80FmDictionary { 
			get {
				if (isoR80FmDictionary == null) {
					isoR80FmDictionary = new Dictionary<double, double>();
					for (int i = 0; i < IsoR80Fm.Count; i++) {
						// Relies on IsoR80 and IsoR80Fm sharing a layout. For example, IsoR80[240]
						// = 1000 maps to IsoR80Fm[240] = 1000.0, and IsoR80 needs at least as many
						// entries as the 401 calculated ones.
						isoR80FmDictionary.Add(IsoR80[i], IsoR80Fm[i]);
					}
				}
				return isoR80FmDictionary;
			}
		}

		/// <summary>
		/// Returns the rounded nominal table. Index 0 is 1 Hz and 1 kHz sits at 3 times the steps
		/// per decade, for example 30 in IsoR10.
		/// </summary>
		public static ReadOnlyCollection<double> IsoRFrequencies(IsoRSeries isoRSeries) {
			switch (isoRSeries) {
				case IsoRSeries.IsoR10:
					return IsoR10;
				case IsoRSeries.IsoR20:
					return IsoR20;
				case IsoRSeries.IsoR40:
					return IsoR40;
				case IsoRSeries.IsoR80:
					return IsoR80;
				default:
					throw new System.ArgumentException("IsoRFrequencies, no such IsoRSeries");
			}
		}

		/// <summary>
		/// Returns the calculated counterpart of IsoRFrequencies with the same indices. The first
		/// call for a series builds and caches its list.
		/// </summary>
		public static ReadOnlyCollection<double> IsoRFmFrequencies(IsoRSeries isoRSeries) {
			switch (isoRSeries) {
				case IsoRSeries.IsoR10:
					return IsoR10Fm;
				case IsoRSeries.IsoR20:
					return IsoR20Fm;
				case IsoRSeries.IsoR40:
					return IsoR40Fm;
				case IsoRSeries.IsoR80:
					return IsoR80Fm;
				default:
					throw new System.ArgumentException("IsoRFmFrequencies, no such IsoRSeries");
			}
		}
	}
}
