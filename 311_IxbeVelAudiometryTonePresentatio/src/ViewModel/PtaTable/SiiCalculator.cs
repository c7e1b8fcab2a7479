/*
 * Computes an articulation index from one tone test by counting, at 17 fixed frequencies, how many
 * dot levels lie above the test's threshold. Calculate first requires usable points at 250 Hz and
 * at 6000 or 6300 Hz. For each table frequency it then takes the exact threshold or a linear
 * interpolation between neighbouring table frequencies and counts that frequency's dots. The dot
 * counts add up to 100, so the result runs from 0 to 100.
 */
using System;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable
{
    public class SiiCalculator
    {
        /// <summary>
        /// The three arrays are parallel by position: frequency, number of dots at that frequency,
        /// and a level that Calculate divides by 10 to place the dots.
        /// </summary>
        private double[] FreqThirdOctHL = new double[] { 200, 250, 315, 400, 500, 630, 750, 1000, 1250, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 8000 };
        private int[] AIdotCount = new int[] { 1, 2, 3, 4, 6, 6, 7, 8, 9, 9, 9, 9, 8, 8, 5, 4, 2 };
        private double[] AIvaHL = new double[] { 420, 400, 433, 467, 500, 500, 500, 500, 500, 500, 500, 500, 500, 467, 433, 400, 350 };

        /// <summary>
        /// Returns the level of the first point exactly at freq that has an intensity and a false
        /// or satisfactory response, or NaN if none has. Only the presence checks use it.
        /// </summary>
        private double FindValueAtFreq(ToneTest toneTest, double freq)
        {
            foreach (var point in toneTest.Points)
            {
                if (point.Frequency == freq)
                {
                    if (point.Intensity != null)
                    {
                        if (point.Response == Response.FalseResponse || point.Response == Response.SatisfactoryResponse)
                        {
                            return point.Intensity.Level;
                        }
                    }
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Compares doubles exactly and returns the last matching position, or -1 for frequencies
        /// off the table such as 125 or 12500.
        /// </summary>
        private int Freq2Index(double freq)
        {
            int index = -1;
            for (int i = 0; i < FreqThirdOctHL.GetLength(0); i++)
            {
                if (FreqThirdOctHL[i] == freq)
                {
                    index = i;
                }
            }
            return index;
        }
        /// <summary>
        /// Points are scanned in stored order. low keeps the last usable lower point with a table
        /// index, and the scan stops at the first usable higher point with one, so these are the
        /// nearest neighbours only when points are ordered by frequency.
        /// </summary>
        private double FindInterpolatedValueAtFreq(ToneTest toneAudiogram, double freq, int findex)
        {
            double hig = double.NaN, low = double.NaN;
            int hig_f = -1, low_f = -1;
            foreach (var point in toneAudiogram.Points)
            {
                if (IsValidIntesity(point.Intensity))
                {
                    if (point.Response == Response.FalseResponse || point.Response == Response.SatisfactoryResponse)
                    {
                        if (point.Frequency < freq)
                        {
                            int index = Freq2Index(point.Frequency);
                            if (index != -1)
                            {
                                low = point.Intensity.Level;
                                low_f = index;
                            }
                        }
                        if (point.Frequency == freq)
                        {
                            return point.Intensity.Level;
                        }
                        if (point.Frequency > freq)
                        {
                            hig = point.Intensity.Level;
                            hig_f = Freq2Index(point.Frequency);
                            if (hig_f != -1)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // With one neighbour, its level is used unchanged; with none, the result is NaN.
            if (low_f == -1 || hig_f == -1)
            {
                if (low_f != -1)
                {
                    return low;
                }
                if (hig_f != -1)
                {
                    return hig;
                }
                return double.NaN;
            }
            // Interpolation runs over table index, not Hz, in float precision. With 20 at 1000 Hz
            // (index 7) and 50 at 2000 Hz (index 10), the grade is 10, the intercept is -50, and
            // 1250 Hz (index 8) gets 30.
            float grade = (float)(hig - low) / (float)(hig_f - low_f);
            float inte = (float)(low - grade * low_f);
            return grade * findex + inte;
        }

        private bool IsValidIntesity(Audiometry.Interface.Intensity intensity)
        {
            if (intensity == null)
            {
                return false;
            }
            else
            {
                return !double.IsNaN(intensity.Level);
            }
        }

        public int? Calculate(ToneTest toneAudiogram)
        {
            int ai = 0;
            if (toneAudiogram == null || toneAudiogram.Points == null || System.Linq.Enumerable.Count(toneAudiogram.Points) == 0)
            {
                return null;
            }
            // && binds tighter than ||, so the result is null when 250 Hz is missing, or when both
            // 6000 and 6300 Hz are missing.
            if (double.IsNaN(FindValueAtFreq(toneAudiogram, 250)) ||
                double.IsNaN(FindValueAtFreq(toneAudiogram, 6000)) &&
                double.IsNaN(FindValueAtFreq(toneAudiogram, 6300)))
            {
                return null;
            }
            for (int q = 0; q < FreqThirdOctHL.GetLength(0); q++)
            {
                double value = FindInterpolatedValueAtFreq(toneAudiogram, FreqThirdOctHL[q], q);
                if (double.IsNaN(value))
                {
                    // A table frequency with no usable value aborts the whole calculation rather
                    // than giving a partial count.
                    throw (new Exception("FindInterpolatedValueAtFreq failed"));
                }

                for (int f = 0; f < AIdotCount[q]; f++)
                {
                    // The dots are spread evenly over a 30 dB band below AIvaHL[q]/10. At 1000 Hz
                    // (500, 8 dots) the thresholds run from 48.125 down to 21.875 in steps of
                    // 3.75, so a level of 20 counts all 8 dots and a level of 50 counts none.
                    double thre = (AIvaHL[q] / 10) - (f + 0.5) * 30.0 / AIdotCount[q];
                    if (value < thre)
                    {
                        ai++;
                    }
                }
            }

            return ai;
        }
    }
}
