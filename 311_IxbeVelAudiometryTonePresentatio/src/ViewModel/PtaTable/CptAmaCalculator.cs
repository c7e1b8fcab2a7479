/*
 * Sums a value from a lookup table at four fixed test frequencies, and returns NaN if any
 * frequency lacks a usable point. Calculate walks testFrequencies in order and uses each position
 * as the column into PercentHLAtFreq, so the two arrays must stay aligned. The row comes from the
 * point's decibel level in 5 dB steps.
 */
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using System;
using System.Linq;
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable
{
    public static class CptAmaCalculator
    {
        /// <summary>
        /// Rows 0 to 20 match clamped levels 0 to 100 dB in 5 dB steps, and the columns follow the
        /// order of testFrequencies.
        /// </summary>
        private static double[,] PercentHLAtFreq =
        {
            // 500 Hz   1000 Hz     2000 Hz     4000 Hz
            {    0,       0,           0,         0    },
            {    0,       0,           0,         0    },
            {    0.2,     0.3,         0.4,       0.1  },
            {    0.5,     0.9,         1.3,       0.3  },
            {    1.1,     2.1,         2.9,       0.9  },
            {    1.8,     3.6,         4.9,       1.7  },
            {    2.6,     5.4,         7.3,       2.7  },
            {    3.7,     7.7,         9.8,       3.8  },
            {    4.9,     10.2,        12.9,      5    },
            {    6.3,     13,          17.3,      6.4  },
            {    7.9,     15.7,        22.4,      8    },
            {    9.6,     19,          25.7,      9.7  },
            {    11.3,    21.5,        28,        11.2 },
            {    12.8,    23.5,        30.2,      12.5 },
            {    13.8,    25.5,        32.2,      13.5 },
            {    14.6,    27.2,        34,        14.2 },
            {    14.8,    28.8,        35.8,      14.6 },
            {    14.9,    29.8,        37.5,      14.8 },
            {    15,      29.9,        39.2,      14.9 },
            {    15,      30,          40,        15   },
            {    15,      30,          40,        15   }
        };
        private static int[] testFrequencies = new[] { 500, 1000, 2000, 4000 };
        public static double Calculate(ToneTest toneTest)
        {
            if (toneTest?.Points == null)
                return double.NaN;
            var percentHl = 0.0;
            for (int i = 0; i < testFrequencies.Length; i++)
            {
                var testFrequency = testFrequencies[i];
                // Only the first point at each frequency counts, and any later duplicates are
                // ignored.
                var p = toneTest.Points.Where(x => x.Frequency == testFrequency)
                                       .FirstOrDefault();
                if (p == null)
                    return double.NaN;
                // A response other than OutsideScale or NoResponse makes the whole result NaN.
                if (p.Response != Response.OutsideScale && p.Response != Response.NoResponse)
                    return double.NaN;
                if (p.Intensity.Unit != IxbeVel.Audiometry.Interface.Intensity.IntensityUnit.DeciBel)
                    return double.NaN;
                if (double.IsNaN(p.Intensity.Level))
                    return double.NaN;
                // Clamping keeps the row index within 0 to 20. For example, 47 dB gives 47/5 =
                // 9.4, which truncates to row 9, and 120 dB is treated as 100, which is row 20.
                var intensity = Math.Max(0, Math.Min(100, p.Intensity.Level));
                var i0b = (int)(intensity / 5);
                percentHl += PercentHLAtFreq[i0b, i];
            }
            return percentHl;
        }
    }
}
