/*
 * Draws the spread between the low and high values of a measurement's probe-mic dynamic curve as a
 * filled band. GetOverlay takes the curve from a rear or free-style measurement.
 * GeneratePercentileSeries asks GetPercentilePointsLowHigh for two matched symbol lists and hands
 * them to a dual-curve shape. Both paths split each dynamic point into a low and a high point,
 * convert SPL to HL when the intensity scale is selected, and keep only frequencies present in
 * both. GetPercentilePoints builds the same pairs but returns them as one closed outline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
	public class PercentileOverlay : PmmGraphOverlay
	{
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CurveStyle curveStyle, Scale scale, Ear ear, FittingMode fittingMode, Color color)
		{
            IEnumerable<DynamicCurvePoint> dynamicCurvePoints = null;

            if (measurement is RearMeasurement)
		    {
                dynamicCurvePoints = ((RearMeasurement)measurement).ProbeMicDynamicCurve;
		    }
			else if (measurement is FreeStyleMeasurement)
			{
                dynamicCurvePoints = ((FreeStyleMeasurement) measurement).ProbeMicDynamicCurve;
			}

		    // A null measurement, a type other than rear or free-style, or a measurement with no
		    // curve ends here with no layer.
		    if (dynamicCurvePoints != null)
			{
				return GeneratePercentileSeries(hlSplConversionProvider, curveStyle, color, dynamicCurvePoints, scale, ear, fittingMode);
		    }
		    return null;
		}

        private IGraphLayer GeneratePercentileSeries(IHlSplConversionProvider hlSplConversionProvider, CurveStyle graphCurveStyle, Color color, IEnumerable<DynamicCurvePoint> dynamicCurvePoints, Scale scale, Ear ear, FittingMode fittingMode)
        {
            // Curve style maps to centered segments, and every other style draws steps.
            CurveTypes curveStyle = CurveTypes.Step;
            if (graphCurveStyle == CurveStyle.Curve)
                curveStyle = CurveTypes.Centered;
            IList<ISymbol>[] symbolsPointsLowHigh = GetPercentilePointsLowHigh(hlSplConversionProvider, dynamicCurvePoints, scale, ear, fittingMode);
            if (symbolsPointsLowHigh == null || !symbolsPointsLowHigh.Any()) return null;

            // Both lists are filled pair by pair, so they are empty together. With no common
            // frequency there is nothing to fill, and no layer is returned.
            if(!symbolsPointsLowHigh[0].Any() || !symbolsPointsLowHigh[1].Any()) return null;

            DualCurveShape dualCurveShape = new DualCurveShape(curveStyle);
            // The same brush, in the caller's hue at alpha 50 of 255, goes in both brush slots
            // with 0 between them.
            dualCurveShape.SetFormatting(new SolidColorBrush(Color.FromArgb(50, color.R, color.G, color.B)), 0,
                            new SolidColorBrush(Color.FromArgb(50, color.R, color.G, color.B)), null);
            // Index 0 is the low edge and index 1 the high edge, in the order
            // GetPercentilePointsLowHigh builds them.
            dualCurveShape.SetPolygon(symbolsPointsLowHigh[0], symbolsPointsLowHigh[1]);
            return dualCurveShape;
		}

		private IList<ISymbol>[] GetPercentilePointsLowHigh(IHlSplConversionProvider hlSplConversionProvider, IEnumerable<DynamicCurvePoint> dynamicCurvePoints, Scale scale, Ear ear, FittingMode fittingMode)
		{
			// The low and high lists are filtered separately, so before the pairing below they can
			// differ in length.
			IEnumerable<CurvePoint> curvePointsLow = ToCurvePoints(dynamicCurvePoints, true);
			IEnumerable<CurvePoint> curvePointsHigh = ToCurvePoints(dynamicCurvePoints, false);

		    if (scale == Scale.Intensity)
            {
                curvePointsLow = hlSplConversionProvider.Spl2Hl(curvePointsLow, ear, fittingMode);
                curvePointsHigh = hlSplConversionProvider.Spl2Hl(curvePointsHigh, ear, fittingMode);
                if(curvePointsLow == null || curvePointsHigh == null) throw new HlSplConversionException(Scale.dBSpl);
            }

            List<ISymbol> lowPoints = new List<ISymbol>();
		    List<ISymbol> highPoints = new List<ISymbol>();

		    // The band follows the low points' frequencies. A low frequency with no high point
		    // of exactly the same value is skipped.
		    foreach (CurvePoint pointLow in curvePointsLow)
		    {
                // Frequencies are compared with exact double equality, so a low point at 1000 has
                // no partner in a high point at 1000.0001. A duplicate high frequency resolves to
                // its first match, and each lookup scans the whole high list.
                if (!curvePointsHigh.Any(x => x.Frequency == pointLow.Frequency)) continue;
                // Assume a high point has the same frequency as the low point
                CurvePoint pointHigh = curvePointsHigh.First(x => x.Frequency == pointLow.Frequency);

                lowPoints.Add(new PmmSymbol(pointLow.Frequency, pointLow.Level, null));
                highPoints.Add(new PmmSymbol(pointHigh.Frequency, pointHigh.Level, null));
            }

            return new IList<ISymbol>[] { lowPoints, highPoints };
        }

        public IEnumerable<ISymbol> GetPercentilePoints(IHlSplConversionProvider hlSplConversionProvider, IEnumerable<DynamicCurvePoint> dynamicCurvePoints, Scale scale, Ear ear, FittingMode fittingMode)
		{
            IEnumerable<CurvePoint> curvePointsLow = ToCurvePoints(dynamicCurvePoints, true);
            IEnumerable<CurvePoint> curvePointsHigh = ToCurvePoints(dynamicCurvePoints, false);

            if (scale == Scale.Intensity)
		    {
		        curvePointsLow = hlSplConversionProvider.Spl2Hl(curvePointsLow, ear, fittingMode);
		        curvePointsHigh = hlSplConversionProvider.Spl2Hl(curvePointsHigh, ear, fittingMode);
		        if(curvePointsLow == null || curvePointsHigh == null) throw new HlSplConversionException(Scale.dBSpl);
		    }
			

		    List<ISymbol> lowPoints = new List<ISymbol>();
		    List<ISymbol> highPoints = new List<ISymbol>();

		    foreach (CurvePoint pointLow in curvePointsLow)
		    {
		        if (!curvePointsHigh.Any(x => x.Frequency == pointLow.Frequency)) continue;
		        // Assume a high point has the same frequency as the low point
		        CurvePoint pointHigh = curvePointsHigh.First(x => x.Frequency == pointLow.Frequency);

		        lowPoints.Add(new PmmSymbol(pointLow.Frequency, pointLow.Level, null));
                highPoints.Add(new PmmSymbol(pointHigh.Frequency, pointHigh.Level, null));
            }

            // Add the low values and then add the high point values in reverse. This assures that a line can be draw around the
            // whole closed shape.
            highPoints.Reverse();
		    // Example: low and high points at 250, 500 and 1000 give L250, L500, L1000, H1000,
		    // H500, H250.
		    lowPoints.AddRange(highPoints);

            return lowPoints;
        }

        /// <summary>
        /// This split is used only in this class: takeLow picks the Low field, otherwise High. A
        /// point with a NaN frequency is always dropped. A NaN in the chosen field drops only that
        /// point, so a point can appear on one edge but not the other.
        /// </summary>
        private IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<DynamicCurvePoint> points, bool takeLow)
        {
            if (points == null)
            {
                return null;
            }

            var curvePoints = new List<CurvePoint>();
            
            foreach (DynamicCurvePoint point in points)
            {
                if(double.IsNaN(point.Frequency)) continue;
                
                if (takeLow)
                {
                    // Only select points that have a low value
                    if (!double.IsNaN(point.Low))
                    {
                        curvePoints.Add(new CurvePoint(point.Frequency, point.Low));
                    }
                }
                else
                {
                    // Only select points that have a high value
                    if (!double.IsNaN(point.High))
                    {
                        curvePoints.Add(new CurvePoint(point.Frequency, point.High));
                    }
                }
            }
            return curvePoints;
        }
    }
}
