/*
 * Draws the reference curve of a Rear or FreeStyle measurement as a line or step series, in SPL or
 * converted to HL. GetOverlay picks the measurement's Curve, and GetReferenceCurvePoints turns it
 * into symbols. The resulting line is then restyled with a dash pattern.
 */
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Material Reference Curve Overlay
    /// </summary>
    public class ReferenceCurveOverlay : PmmGraphOverlay
    {
        #region Methods

        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CurveStyle curveStyle, Scale scale, Ear ear, FittingMode fittingMode, Color color)
        {
            IEnumerable<ISymbol> symbols = null;
            // Any other measurement type, or a null Curve, leaves symbols null, and then no layer
            // is returned.
            if (measurement is RearMeasurement)
            {
                symbols = GetReferenceCurvePoints(hlSplConversionProvider, (measurement as RearMeasurement).Curve, scale, ear, fittingMode);
            }
            else if (measurement is FreeStyleMeasurement)
            {
                symbols = GetReferenceCurvePoints(hlSplConversionProvider, (measurement as FreeStyleMeasurement).Curve, scale, ear, fittingMode);
            }
            
            if (symbols == null)
            {
                return null;
            }

            // The color is forced fully opaque by setting alpha to 255. The cast requires
            // GetStepSeries to return a LineShape.
            LineShape stepSeries = (LineShape)GetStepSeries(symbols, curveStyle == CurveStyle.Step ? CurveTypes.Line_Step : CurveTypes.Line, new SolidColorBrush(Color.FromArgb(255, color.R, color.G, color.B)), 1,10);

            // Reapplies the current brush, thickness and symbol size, adding the {1} dash pattern.
            stepSeries.SetFormatting(stepSeries.LineBrush, stepSeries.LineThickness, stepSeries.SymbolSize, new DoubleCollection() { 1d });

            return stepSeries;
        }

        public IEnumerable<ISymbol> GetReferenceCurvePoints(IHlSplConversionProvider hlSplConversionProvider, IEnumerable<MeasurementPoint> dynamicCurvePoints, Scale scale, Ear ear, FittingMode fittingMode)
        {
            if (dynamicCurvePoints == null)
            {
                return null;
            }

            var points = ToCurvePoints(dynamicCurvePoints);
            
            if (scale == Scale.HL)
            {
                points = hlSplConversionProvider.Spl2Hl(points, ear, fittingMode);

                // A null result from the provider means the SPL points could not be converted. An
                // HlSplConversionException for SPL is thrown rather than drawing nothing.
                if (points == null)
                {
                    throw new HlSplConversionException(Scale.SPL);
                }
            }

            var symbols = new List<ISymbol>();
            foreach (CurvePoint point in points)
            {
                symbols.Add(new PmmSymbol(point.Frequency, point.Level, null));
            }

            return symbols;
        }

        #endregion
    }
}
