using System.Collections.Generic;
using NorsaVel.GraphLibrary;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Overlay that shows used unaided gain (UG)
    /// </summary>
    public class UsedUgOverlay: PmmGraphOverlay
    {
        /// <summary>
        /// Creates an IGraphLayer for a MeasurementPoints
        /// </summary>
        /// <param name="hlSplConversionProvider">IHlSplConversionProvider</param>
        /// <param name="measurementPoints">MeasurementPoints to be plotted</param>
        /// <param name="curveStyle">Curve Type</param>
        /// <param name="viewMode">View Mode</param>
        /// <param name="scale">Scale of the audiogram</param>
        /// <param name="ear">Ear of the audiogram</param>
        /// <param name="fittingMode">Fitting Mode</param>
        /// <param name="color">Color of the audiogram</param>
        /// <returns></returns>
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, IEnumerable<MeasurementPoint> measurementPoints, CurveStyle curveStyle, ViewModes viewMode, Scale scale, Ear ear, FittingMode fittingMode, Color color)
        {
            // A null input gives no layer, so callers must handle a null result.
            if (measurementPoints == null)
            {
                return null;
            }

            var curvePoints = ToCurvePoints(measurementPoints);

            // Static fitting data are treated as SPL and converted only when the graph shows HL;
            // in every other case the points are drawn as they are.
            if (viewMode == ViewModes.StaticFitting && scale == Scale.DbHL)
            {
                curvePoints = hlSplConversionProvider.Spl2Hl(curvePoints,ear,fittingMode);

                if (curvePoints == null)
                {
                    // A failed SPL-to-HL conversion is raised as an exception instead of drawing
                    // nothing.
                    throw new HlSplConversionException(Scale.DbSpl);
                }
            }

            var symbolList = new List<ISymbol>();
            foreach (var pair in curvePoints)
            {
                symbolList.Add(new PmmSymbol(pair.Frequency, pair.Level));
            }

            // A Catalog style draws a first-derivative curve; every other style draws steps.
            return GetStepSeries(symbolList, curveStyle == CurveStyle.Catalog ? CurveTypes.UsedUgFirstDerivative : CurveTypes.UsedUgStep, new SolidColorBrush(color));
        }
    }
}
