/*
 * Builds a graph layer that traces the peak level of a measurement's probe-mic dynamic curve.
 * GetOverlay takes the curve from a rear or free-style measurement. GetPeakCurvePoints turns the
 * peaks into symbols, converting SPL to HL first when the intensity scale is shown. The base class
 * then draws them as a translucent line. Other measurement types, or a missing curve, give no
 * layer.
 */
using System.Collections.Generic;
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
	public class PeakCurveOverlay : PmmGraphOverlay
	{
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CurveStyle curveStyle, Scale scale, Ear ear, FittingMode fittingMode, Color color)
		{
            IEnumerable<ISymbol> peakCurvePoints = null;
            
            if (measurement is RearMeasurement)
			{
				peakCurvePoints = GetPeakCurvePoints(hlSplConversionProvider, ((RearMeasurement)measurement).ProbeMicDynamicCurve, scale, ear, fittingMode);
			}
			else if (measurement is FreeStyleMeasurement)
			{
                peakCurvePoints = GetPeakCurvePoints(hlSplConversionProvider, ((FreeStyleMeasurement)measurement).ProbeMicDynamicCurve, scale, ear, fittingMode);

            }
			if (peakCurvePoints != null)
			{
				// Alpha 110 of 255 makes the line partly transparent while keeping the caller's
				// hue. Curve style maps to centered segments and every other style to steps, with
				// thickness 1 and symbol size 10 passed to the base line shape.
				return GetStepSeries(peakCurvePoints, curveStyle == CurveStyle.Curve ? CurveTypes.Centered : CurveTypes.Step, new SolidColorBrush(Color.FromArgb(110, color.R, color.G, color.B)), 1, 10);
			}
			return null;
		}

        public IEnumerable<ISymbol> GetPeakCurvePoints(IHlSplConversionProvider hlSplConversionProvider, IEnumerable<DynamicCurvePoint> dynamicCurvePoints, Scale scale, Ear ear, FittingMode fittingMode)
        {
            if (dynamicCurvePoints == null)
            {
                return null;
            }
            
            // Only points with a non-NaN peak survive and frequencies are kept as they are, so a
            // point with a NaN peak at 500 leaves a gap rather than a zero.
            IEnumerable<CurvePoint> peakPoints = ToCurvePoints(dynamicCurvePoints);
            

            if(scale == Scale.Intensity)
            {
                peakPoints = hlSplConversionProvider.Spl2Hl(peakPoints, ear, fittingMode);
                // A null result from the provider becomes an exception instead of an empty layer.
                if(peakPoints == null) throw new HlSplConversionException(Scale.dBSpl);
            }

            List<ISymbol> symbols = new List<ISymbol>();
            foreach (CurvePoint peakPoint in peakPoints)
                symbols.Add(new PmmSymbol(peakPoint.Frequency, peakPoint.Level, null));

            return symbols;
        }
    }
}
