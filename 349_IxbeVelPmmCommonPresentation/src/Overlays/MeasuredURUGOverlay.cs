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
    /// Material Measured URUG Overlay
    /// </summary>
    public class MeasuredURUGOverlay : PmmGraphOverlay
    {
        #region Methods

        /// <summary>
        /// Gets Measured URUG Overlay
        /// </summary>
        /// <param name="hlSplConversionProvider"></param>
        /// <param name="measurement">The device measurement</param>
        /// <param name="curveStyle">The curve style</param>
        /// <param name="viewMode">The view mode of the curve OLD/NEW</param>
        /// <param name="scale">The scale SPL/HL</param>
        /// <param name="ear">The ear Left/Right</param>
        /// <param name="fittingMode">The device fitting mode</param>
        /// <param name="color">The color to use</param>
        /// <returns></returns>
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CurveStyle curveStyle, ViewModes viewMode, Scale scale, Ear ear, FittingMode fittingMode, Color color)
        {
            // A missing curve gives no layer. Unlike the OROG overlay, an empty point list still
            // goes on to GetStepSeries.
            if (measurement.Curve == null)
            {
                return null;
            }

            // Drawn with thickness 3 and symbol size 8, matching the measured OROG curve.
            return GetStepSeries(GetMeasuredReurReugPoints(viewMode, measurement.Curve, scale, ear, fittingMode, hlSplConversionProvider), curveStyle == CurveStyle.Step ? CurveTypes.Line_Step : CurveTypes.Line, new SolidColorBrush(color), 3, 8);
        }

        /// <summary>
        /// Gets the Measured REUR/REUG points
        /// </summary>
        /// <param name="viewMode">The view mode of the curve OLD/NEW</param>
        /// <param name="measurementPoints">Measurement points</param>
        /// <param name="scale">The scale SPL/HL</param>
        /// <param name="ear">The ear Left/Right</param>
        /// <param name="fittingMode">The device fitting mode</param>
        /// <param name="hlSplConversionProvider"></param>
        /// <returns></returns>
        /// <exception cref="HlSplConversionException"></exception>
        private IEnumerable<ISymbol> GetMeasuredReurReugPoints(ViewModes viewMode, IEnumerable<MeasurementPoint> measurementPoints, Scale scale, Ear ear, FittingMode fittingMode, IHlSplConversionProvider hlSplConversionProvider)
        {
            IEnumerable<CurvePoint> points = ToCurvePoints(measurementPoints, true, viewMode);
            // Conversion applies only to New view data in HL; Old view points pass through
            // unchanged.
            if (viewMode == ViewModes.New && scale == Scale.HL)
            {
                points = hlSplConversionProvider.Spl2Hl(points, ear, fittingMode);
                if (points == null)
                {
                    // A null conversion result throws rather than drawing SPL values on an HL
                    // axis; the exception reports SPL as the source scale.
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
