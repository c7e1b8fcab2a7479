using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TympDerivedCalc
{
    /// <summary>
    /// The values derived from a tympanogram: the baseline (ear canal) admittance and volume, the
    /// peak pressure (TPP), the static admittance at the peak above the baseline, and the
    /// tympanometric width (the pressure interval where the admittance above the baseline is at
    /// least half the static admittance). A curve without points gives no values (NaN).
    /// </summary>
    public static class Calculate
    {
        public static TympTestDerivedValues Derive(ITympTest test, BaselineCompensation compensation, BaselineReference baselineReference)
        {
            var curve = test.Curve.ToList();
            if (curve.Count == 0)
            {
                return new TympTestDerivedValues();
            }

            var baseline = GetBaseline(curve, baselineReference);
            var heights = GetHeights(curve, baseline, compensation);
            var peak = 0;
            for (var i = 1; i < heights.Count; i++)
            {
                if (heights[i] > heights[peak])
                {
                    peak = i;
                }
            }

            return GetValues(curve, heights, baseline, curve[peak].Pressure, heights[peak]);
        }

        /// <summary>
        /// As Derive, with the peak pressure given (set by the user); the static admittance is read
        /// off the curve at that pressure.
        /// </summary>
        public static TympTestDerivedValues DeriveUsingTpp(ITympTest test, double tpp, BaselineCompensation compensation, BaselineReference baselineReference)
        {
            var curve = test.Curve.ToList();
            if (curve.Count == 0)
            {
                return new TympTestDerivedValues();
            }

            var baseline = GetBaseline(curve, baselineReference);
            var heights = GetHeights(curve, baseline, compensation);
            return GetValues(curve, heights, baseline, tpp, HeightAt(curve, heights, tpp));
        }

        private static Complex GetBaseline(List<AdmittancePressurePoint> curve, BaselineReference baselineReference)
        {
            switch (baselineReference)
            {
                case BaselineReference.PositiveTail:
                    return curve.OrderByDescending(p => p.Pressure).First().Admittance;
                case BaselineReference.NegativeTail:
                    return curve.OrderBy(p => p.Pressure).First().Admittance;
                default:
                    return curve[0].Admittance;
            }
        }

        /// <summary>
        /// The admittance above the baseline at each point: component based takes the size of the
        /// vector difference, otherwise the difference of the sizes.
        /// </summary>
        private static List<double> GetHeights(List<AdmittancePressurePoint> curve, Complex baseline, BaselineCompensation compensation)
        {
            return curve.Select(p => compensation == BaselineCompensation.ComponentBased
                ? (p.Admittance - baseline).Magnitude
                : p.Admittance.Magnitude - baseline.Magnitude).ToList();
        }

        private static TympTestDerivedValues GetValues(List<AdmittancePressurePoint> curve, List<double> heights, Complex baseline, double tpp, double staticAdmittance)
        {
            return new TympTestDerivedValues
            {
                Baseline = baseline,
                ECV = baseline.Magnitude,
                Tpp = tpp,
                StaticAdmittance = staticAdmittance,
                Tw = GetWidth(curve, heights, tpp, staticAdmittance / 2),
            };
        }

        /// <summary>
        /// The admittance above the baseline at a pressure, interpolated between the two points
        /// around it; outside the curve, the nearer end.
        /// </summary>
        private static double HeightAt(List<AdmittancePressurePoint> curve, List<double> heights, double pressure)
        {
            var order = Enumerable.Range(0, curve.Count).OrderBy(i => curve[i].Pressure).ToList();
            if (pressure <= curve[order[0]].Pressure)
            {
                return heights[order[0]];
            }

            for (var k = 1; k < order.Count; k++)
            {
                int a = order[k - 1], b = order[k];
                if (pressure <= curve[b].Pressure)
                {
                    var span = curve[b].Pressure - curve[a].Pressure;
                    return span == 0 ? heights[b] : heights[a] + (heights[b] - heights[a]) * (pressure - curve[a].Pressure) / span;
                }
            }

            return heights[order[order.Count - 1]];
        }

        /// <summary>
        /// The pressure interval around the peak where the height is at least the given level,
        /// with both crossings interpolated; NaN when the curve does not fall below the level on
        /// both sides of the peak.
        /// </summary>
        private static double GetWidth(List<AdmittancePressurePoint> curve, List<double> heights, double tpp, double level)
        {
            if (double.IsNaN(level) || level <= 0)
            {
                return double.NaN;
            }

            var points = Enumerable.Range(0, curve.Count).Select(i => new { curve[i].Pressure, Height = heights[i] })
                .OrderBy(p => p.Pressure).ToList();

            double? low = null;
            for (var k = points.Count - 1; k > 0; k--)
            {
                var a = points[k - 1];
                var b = points[k];
                if (b.Pressure <= tpp && a.Height < level && b.Height >= level)
                {
                    low = a.Pressure + (b.Pressure - a.Pressure) * (level - a.Height) / (b.Height - a.Height);
                    break;
                }
            }

            double? high = null;
            for (var k = 1; k < points.Count; k++)
            {
                var a = points[k - 1];
                var b = points[k];
                if (a.Pressure >= tpp && a.Height >= level && b.Height < level)
                {
                    high = a.Pressure + (b.Pressure - a.Pressure) * (a.Height - level) / (a.Height - b.Height);
                    break;
                }
            }

            return low.HasValue && high.HasValue ? high.Value - low.Value : double.NaN;
        }
    }
}
