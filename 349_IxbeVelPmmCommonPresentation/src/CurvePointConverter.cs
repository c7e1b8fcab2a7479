/*
 * Converts tone points into curve points and reads a level off a curve at any frequency. GetLevel
 * returns an exact point when one exists and clamps to the end levels outside the curve. Between
 * points it finds the nearest neighbours on each side and hands them to Interpolation, which is
 * linear in log10 of frequency.
 */
using System;
using System.Collections.Generic;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Pmm.CommonPresentation.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    public static class CurvePointConverter
    {
        /// <summary>
        /// A null input gives null rather than an empty list. The frequency and intensity level of
        /// each point are copied at once into a new list.
        /// </summary>
        public static IEnumerable<CurvePoint> ToCurvePoints(this IEnumerable<TonePoint> points)
        {
            if (points == null)
                return null;

            var curverPoints = new List<CurvePoint>();
            foreach (var tonePoint in points)
            {
                curverPoints.Add(new CurvePoint(tonePoint.Frequency, tonePoint.Intensity.Level));
            }
            return curverPoints;
        }

        public static double Interpolation(double frequency, CurvePoint point1, CurvePoint point2)
        {
            return Interpolation(frequency, point1.Frequency, point1.Level, point2.Frequency, point2.Level);
        }

        /// <summary>
        /// Weights the two levels by distance in log10(frequency). Example: (1000 Hz, 20) and (4000
        /// Hz, 40) at 2000 Hz gives each side 0.301 of a 0.602 span, so (20·0.301 + 40·0.301)/0.602
        /// = 30.
        /// </summary>
        public static double Interpolation(double frequency, double freq1, double level1, double freq2, double level2)
        {
            // Exact endpoint matches return before the NaN checks, so a NaN level at the other
            // endpoint does not matter in that case.
            if (freq1 == frequency)
                return level1;
            if (freq2 == frequency)
                return level2;
            // A NaN level yields NaN, while a NaN frequency throws.
            if (double.IsNaN(level1) || double.IsNaN(level2))
                return Double.NaN;
            if (double.IsNaN(freq1) || double.IsNaN(freq2) || double.IsNaN(frequency))
				throw new ArgumentOutOfRangeException("Interpolation() cannot interpolate between undefined levels!!!");
            return (level1 * (Math.Log10(freq2) - Math.Log10(frequency)) + level2 * (Math.Log10(frequency) - Math.Log10(freq1))) / (Math.Log10(freq2) - Math.Log10(freq1));
        }
		
        /// <summary>
        /// Expects points in ascending frequency order, because the first and last points are
        /// treated as the lowest and highest. A null or empty curve, or a frequency outside (0,
        /// 20000], returns NaN.
        /// </summary>
        public static double GetLevel(CurvePoint[] curve, double frequency)
        {
            if (curve != null)
            {
                // fitting curve
                if (frequency > 0 && frequency <= 20000)
                {
                    // look for constant value at the point
                    foreach (CurvePoint point in curve)
                    {
                        if (point.Frequency == frequency)
                            return point.Level;
                    }
                    // interpolate the value
                    if (curve.Length > 0)
                    {
                        // special cases when point lies beyond ends of our defined curve
                        if (frequency < curve[0].Frequency)
                            return curve[0].Level;
                        if (frequency > curve[curve.Length - 1].Frequency)
                            return curve[curve.Length - 1].Level;

                        // this is a two pass algorithm that looks for points above and bellow given frequency. 
                        int lp = -1;
                        // lp ends as the last index whose frequency is below the target, scanning
                        // from the left. rp ends as the first index above it, scanning from the
                        // right. Example: for points at 500, 1000 and 2000 and a target of 1500,
                        // lp=1 and rp=2. Exact matches and out-of-range targets have already
                        // returned, so both indexes get set.
                        for (int lc = 0; lc < curve.Length; lc++)
                        {
                            if (!(curve[lc].Frequency < frequency))
                                break;
                            lp = lc;
                        }
                        int rp = -1;
                        for (int rc = curve.Length - 1; rc >= 0; rc--)
                        {
                            if (!(curve[rc].Frequency > frequency))
                                break;
                            rp = rc;
                        }
                        return IxbeVel.Pmm.CommonPresentation.CurvePointConverter.Interpolation(frequency,
                        curve[lp].Frequency, curve[lp].Level,
                        curve[rp].Frequency, curve[rp].Level);
                    }
                }
            }
            // the desired frequency is beyond the determined frequency range
            return double.NaN;
        }
    }
}
