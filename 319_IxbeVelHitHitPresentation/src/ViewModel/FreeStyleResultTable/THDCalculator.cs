/*
 * Estimates total harmonic distortion in percent from a frequency curve whose Output values are in
 * dB. FindThdPct sorts the curve by frequency, then finds the points nearest the fundamental and
 * its second, third and fourth harmonics. It sums the linear power of three neighboring points
 * around each of them and returns sqrt(harmonic power / fundamental power) × 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    public class THDCalculator
    {
        public static double FindThdPct(List<MeasurementPoint> frequencyCurve, double frequency)
        {
            int absMin = -1;
            int thdSearch1 = -1;
            int thdSearch2 = -1;
            int thdSearch3 = -1;
            double thdAbs1 = double.MaxValue;
            double thdAbs2 = double.MaxValue;
            double thdAbs3 = double.MaxValue;
            double thdAbs4 = double.MaxValue;
            // Sorts the caller's list in place, so the caller sees the reordered list afterwards.
            frequencyCurve.Sort(FreqCompare);
            var curve = frequencyCurve.ToArray();

            for (int i = 0; i < curve.Length; i++)
            {
                var point = curve[i];
                double abs1 = Math.Abs(point.Frequency - frequency);
                double abs2 = Math.Abs(point.Frequency - (frequency * 2));
                double abs3 = Math.Abs(point.Frequency - (frequency * 3));
                double abs4 = Math.Abs(point.Frequency - (frequency * 4));
                // The strict comparison keeps the earliest index on ties. With an empty curve
                // every index stays -1.
                if (abs1 < thdAbs1)
                {
                    absMin = i;
                    thdAbs1 = abs1;
                }
                if (abs2 < thdAbs2)
                {
                    thdSearch1 = i;
                    thdAbs2 = abs2;
                }
                if (abs3 < thdAbs3)
                {
                    thdSearch2 = i;
                    thdAbs3 = abs3;
                }
                if (abs4 < thdAbs4)
                {
                    thdSearch3 = i;
                    thdAbs4 = abs4;
                }
            }

            var val1 = SumSq(curve, absMin);
            var val2 = SumSq(curve, thdSearch1);
            var val3 = SumSq(curve, thdSearch2);
            var val4 = SumSq(curve, thdSearch3);
            // If the fundamental window sums to 100 and the three harmonic windows sum to 1, the
            // result is sqrt(0.01)·100 = 10. A zero fundamental sum gives NaN when the harmonic
            // sums are also zero, otherwise infinity.
            return Math.Sqrt((val2 + val3 + val4) / val1) * 100;
        }

        private static double SumSq(MeasurementPoint[] curve, int n)
        {
            // Index 0, the last index and the unfound -1 all contribute 0, because their window
            // would need a neighbor outside the array.
            if (n <= 0 || n >= curve.Length - 1)
            {
                return 0;
            }
            double sum = 0.0;
            for (int i = n - 1; i <= n + 1; i++)
            {
                sum += dBToAbsSq(curve[i].Output);
            }
            return sum;
        }

        private static double dBToAbsSq(double dB)
        {
            // Converts dB to a power ratio: 20 dB gives 100 and 0 dB gives 1.
            return Math.Pow(10, dB / 10);
        }

        private static int FreqCompare(MeasurementPoint p1, MeasurementPoint p2)
        {
            return p1.Frequency.CompareTo(p2.Frequency);
        }
    }
}
