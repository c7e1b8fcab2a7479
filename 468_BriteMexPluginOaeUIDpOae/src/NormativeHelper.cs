using System;
using System.Collections.Generic;
using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Builds the normative area of the DP-gram on an F2 axis from the normative data set.
    /// </summary>
    public static class NormativeHelper
    {
        /// <summary>
        /// The area for the levels L1/L2: given ones, or (when NaN) those of the ear's shown curves,
        /// which must all be measured with the same levels. The norm area of those levels lists two
        /// points per frequency, upper then lower (as the DP-I/O norm areas do); the polygon runs
        /// along the upper points and back along the lower ones. Returns null when there is no norm
        /// data, no shown curve, curves at mixed levels or no norm area for the levels.
        /// </summary>
        public static Point[] GetNormArea(Ear ear, Dictionary<int, DpCurve> dpGrams, bool[] curveVisibility, NormativeData normData, double L1, double L2)
        {
            if (normData == null || normData.NormAreas == null || dpGrams == null)
            {
                return null;
            }

            if (double.IsNaN(L1) || double.IsNaN(L2))
            {
                bool found = false;
                foreach (KeyValuePair<int, DpCurve> dpGram in dpGrams)
                {
                    bool shown = curveVisibility == null || (dpGram.Key >= 0 && dpGram.Key < curveVisibility.Length && curveVisibility[dpGram.Key]);
                    DpGramMeasurementSetup setup = dpGram.Value == null ? null : dpGram.Value.MeasurementSetup as DpGramMeasurementSetup;
                    if (!shown || setup == null || dpGram.Value.DpPoints.Count == 0)
                    {
                        continue;
                    }

                    if (!found)
                    {
                        L1 = setup.L1;
                        L2 = setup.L2;
                        found = true;
                    }
                    else if (setup.L1 != L1 || setup.L2 != L2)
                    {
                        return null;
                    }
                }

                if (!found)
                {
                    return null;
                }
            }

            NormArea normArea = normData.NormAreas.Find(a => a.Level1 == (int)Math.Round(L1) && a.Level2 == (int)Math.Round(L2));
            if (normArea == null || normArea.Points == null || normArea.Points.Length == 0)
            {
                return null;
            }

            List<Point> upper = new List<Point>();
            List<Point> lower = new List<Point>();
            for (int i = 0; i < normArea.Points.Length; i++)
            {
                Point point = new Point(normArea.Points[i].Freq, normArea.Points[i].Level);
                if (i % 2 == 0)
                {
                    upper.Add(point);
                }
                else
                {
                    lower.Add(point);
                }
            }

            lower.Reverse();
            upper.AddRange(lower);
            return upper.ToArray();
        }
    }
}
