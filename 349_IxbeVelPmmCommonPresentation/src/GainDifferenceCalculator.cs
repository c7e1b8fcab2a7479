/*
 * Builds graph line layers that show the gain difference between paired measurements. An even
 * CurveId n is paired with CurveId n+1. Each visible pair becomes one line whose points are the
 * first curve's output-minus-input gain minus the second's, at frequencies both share from 125 up.
 * The three resulting difference curves take their colors and visibility from source curves 1, 3
 * and 5 through the two helper methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using CurveStyle = IxbeVel.Pmm.PmmConfigurationModel.Interface.CurveStyle;
using Measurement = IxbeVel.Pmm.Interface.Measurement;
using MeasurementPoint = IxbeVel.Pmm.Interface.MeasurementPoint;

namespace IxbeVel.Pmm.CommonPresentation

{
    public static class GainDifferenceCalculator
    {
        /// <summary>
        /// Ids 0 and 1 map to Curve1, 2 and 3 to Curve2, and any other id, including negatives, to
        /// Curve3.
        /// </summary>
        private static Curves GetCurveIndex(int curveId)
        {
            switch (curveId)
            {
                case 0:
                case 1:
                    return Curves.Curve1;
                case 2:
                case 3:
                    return Curves.Curve2;
                default:
                    return Curves.Curve3;
            }
        }
        public static List<IGraphLayer> AddMeasurementSeries(IReadOnlyList<Measurement> measurements, 
            ICurveVisibility curveVisibility, ICurveColors curveColors, CurveStyle curveStyle)
        {
            var Series = new List<IGraphLayer>();
            // After a pair is handled or hidden, i++ skips the next element. That element is the
            // partner only when each pair is stored next to each other.
            for (int i = 0; i < measurements.Count - 1; i++) 
            {
                var firstMeasurement = measurements[i];
                // Odd ids serve only as the second half of a pair and never start one.
                if (firstMeasurement.CurveId % 2 != 0) continue;
                // The partner is searched across the whole list by id, and the first match is
                // taken.
                var secondMeasurement = measurements.FirstOrDefault(x => x.CurveId == firstMeasurement.CurveId + 1);

                if (secondMeasurement == null) continue;
                // A null visibility hides every pair.
                if (curveVisibility == null || !curveVisibility[GetCurveIndex(firstMeasurement.CurveId)])
                {
                    i++;
                    continue;
                }

                var symbols = new List<ISymbol>();
                foreach (var curve in firstMeasurement.Curve)
                {
                    // Points below 125 are left out of the difference line.
                    if (curve.Frequency < 125) continue;
     
                    // The partner point must have exactly the same frequency. Otherwise
                    // CalculateCurvePoint returns null and no symbol is added.
                    var pmmSymbol = CalculateCurvePoint(curve, secondMeasurement.Curve.FirstOrDefault(x => x.Frequency == curve.Frequency));
                    if (pmmSymbol != null)
                        symbols.Add(pmmSymbol);
                }
                GetAndAddStepSeries(symbols, curveColors[GetCurveIndex(firstMeasurement.CurveId)], curveStyle, Series);
                i++;
            }
            return Series;
        }

        private static ISymbol CalculateCurvePoint(MeasurementPoint curve1, MeasurementPoint curve2)
        {
            if (curve2 == null) return null;
            // Example: the first curve has 60 in and 90 out, a gain of 30, and the second has 60
            // in and 85 out, a gain of 25, so the plotted difference is 5.
            double gainF = curve1.Output - curve1.Input;
            double gainS = curve2.Output - curve2.Input;
            double difference = gainF - gainS;

            return new PmmSymbol(curve1.Frequency, difference, null);
        }

        private static void GetAndAddStepSeries(List<ISymbol> symbols, Color color,
            CurveStyle _curveStyle, List<IGraphLayer> Series)
        {
            // The Polyline style draws straight segments between points, and any other style draws
            // symmetric steps.
            var lines = new LineShape(_curveStyle == CurveStyle.Polyline ? CurveTypes.Linear : CurveTypes.SymmetricStep);
            lines.SetFormatting(new SolidColorBrush(color), 1, 10, null);
            lines.SetLine(symbols);
            Series.Add(lines);
        }
        public static ICurveColors GetDifferenceCurveColors(ICurveColors colors)
        {
            if (colors == null) return null;

            // Difference curves 1, 2 and 3 take the colors of source curves 1, 3 and 5. A null
            // source gives null.
            ICurveColors curveColors = new CurveColors
            {
                {Curves.Curve1, colors[Curves.Curve1]},
                {Curves.Curve2, colors[Curves.Curve3]},
                {Curves.Curve3, colors[Curves.Curve5]},
            };
            return curveColors;
        }
        public static ICurveVisibility GetDifferenceCurveVisibility(ICurveVisibility curveVisibility)
        {
            if (curveVisibility == null) return null;

            // Uses the same 1, 3, 5 mapping as the colors, so visibility and color refer to the
            // same source curve.
            ICurveVisibility curveVisibilities = new CurveVisibility
            {
                {Curves.Curve1, curveVisibility[Curves.Curve1]},
                {Curves.Curve2, curveVisibility[Curves.Curve3]},
                {Curves.Curve3, curveVisibility[Curves.Curve5]},
            };
            return curveVisibilities;
        }
    }
}
