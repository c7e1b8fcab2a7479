using System.Collections.Generic;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Material Measured OROG Overlay
    /// </summary>
    public class MeasuredOROGOverlay : PmmGraphOverlay
    {
        #region Methods

        /// <summary>
        /// Get Geometry
        /// </summary>
        /// <param name="hlSplConversionProvider"></param>
        /// <param name="measurement">The device measurement</param>
        /// <param name="curveStyle">The curve Style</param>
        /// <param name="viewMode">The view mode of the curve OLD/NEW</param>
        /// <param name="scale">The scale SPL/HL</param>
        /// <param name="ear">The ear Left/Right</param>
        /// <param name="fittingMode">The device fitting mode</param>
        /// <param name="color">The color to use</param>
        /// <returns></returns>
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CurveStyle curveStyle, ViewModes viewMode, Scale scale, Ear ear, FittingMode fittingMode, Color color)
        {
            // A measurement with no curve produces no layer rather than an empty one.
            if (measurement.Curve == null)
            {
                return null;
            }

            // The points come from the shared ToCurvePoints with flag true and the view mode,
            // which chooses which stored data is plotted.
            IEnumerable<CurvePoint> points = ToCurvePoints(measurement.Curve, true, viewMode);
            // Only New-mode points are converted to HL; Old-mode points are plotted without any HL
            // conversion, whatever scale is chosen.
            if (viewMode == ViewModes.New && scale == Scale.HL)
            {
                points = hlSplConversionProvider.Spl2Hl(points, ear, fittingMode);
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

            // If no points remain after conversion, null is returned so that no empty series is
            // added to the graph.
            if (symbols.Count == 0)
            {
                return null;
            }

            // The measured curve uses thickness 3 and symbol size 8, heavier than the reference
            // line's 1 and 10, so it stands out.
            return GetStepSeries(symbols, curveStyle == CurveStyle.Step ? CurveTypes.Line_Step : CurveTypes.Line, new SolidColorBrush(color), 3, 8);
        }

        #endregion
    }
}
