/*
 * Builds translucent filled polygons for an audiogram graph, one from the hearing threshold (HTL)
 * curve and one from the uncomfortable level (UCL) curve. GetOverlay calls GetAudiogramGraphLayer
 * once per level type. Each call reads that curve from the tone audiogram and, for UCL, fills it
 * out with values predicted from the HTL curve. It then stretches the curve to the 125–10000 Hz
 * grid, converts it to SPL or fills in grid points in HL, and optionally applies frequency
 * weighting. Finally it closes the curve against an axis limit and turns it into a polygon shape.
 */
using System.Collections.Generic;
using System.Linq;
using NorsaVel.GraphLibrary;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.Interface;
using Ear = IxbeVel.Pmm.Interface.Ear;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using System.Windows.Media;
using System;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using MeasurementConditions = IxbeVel.Audiometry.ToneModel.Interface.Measurements.MeasurementConditions;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Overlay that shows Unusable Area
    /// </summary>
    public class UnusableAreaOverlay:AudiogramOverlay
    {
        /// <summary>
        /// Frequency grid in Hz shared by the class. Its first (125) and last (10000) entries are
        /// the edges EnsureEndPoints stretches curves to, and in dB HL the whole grid is passed to
        /// GetIntermediatepoints.
        /// </summary>
        private static readonly double[] _frequencyRange = {125,250,500,750,1000,1500,2000,3000,4000,6000,8000,10000};

        /// <summary>
        /// Initializes a new instance of the <see cref="UnusableAreaOverlay"/> class.
        /// </summary>
        public UnusableAreaOverlay()
        {
        }

        /// <summary>
        /// Creates an IGraphLayer  for a HTL or UCL Audiogram
        /// </summary>
        /// <param name="hlSplConversionProvider">IHlSplConversionProvider</param>
        /// <param name="udlPredictionProvider">IUclPredictionProvider</param>
        /// <param name="toneAudiogram">Audiogram - ToneModel.Tone</param>
        /// <param name="yMin">Lower limit of y axis</param>
        /// <param name="yMax">Upper limit of y axis</param>
        /// <param name="scale">Scale of the audiogram</param>
        /// <param name="ear">Ear of the audiogram</param>
        /// <param name="fittingMode">Fitting Mode</param>
        /// <param name="color">Color of the audiogram</param>
        /// <returns></returns>
        public IEnumerable<IGraphLayer> GetOverlay(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider, Tone toneAudiogram, double yMin, double yMax, Scale scale, Ear ear, FittingMode fittingMode, Color color)
        {
            // Delegates to the full overload with unweighted frequencies, so both overloads draw
            // the same way except for weighting.
            return GetOverlay(hlSplConversionProvider,udlPredictionProvider,toneAudiogram,yMin,yMax,scale,ear,fittingMode,color,FrequencyWeighting.UnWeighted);
        }

        /// <summary>
        /// Creates an IGraphLayer  for a HTL or UCL Audiogram
        /// </summary>
        /// <param name="hlSplConversionProvider">IHlSplConversionProvider</param>
        /// <param name="udlPredictionProvider">IUclPredictionProvider</param>
        /// <param name="toneAudiogram">Audiogram - ToneModel.Tone</param>
        /// <param name="yMin">Lower limit of y axis</param>
        /// <param name="yMax">Upper limit of y axis</param>
        /// <param name="scale">Scale of the audiogram</param>
        /// <param name="ear">Ear of the audiogram</param>
        /// <param name="fittingMode">Fitting Mode</param>
        /// <param name="color">Color of the audiogram</param>
        /// <param name="frequencyWeighting">Should the graphs be displayed in frequency weighting</param>
        /// <returns></returns>
        public IEnumerable<IGraphLayer> GetOverlay(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider, Tone toneAudiogram, double yMin, double yMax, Scale scale, Ear ear, FittingMode fittingMode, Color color, FrequencyWeighting frequencyWeighting)
        {
            // The HTL layer is added before the UCL layer, so callers get them in that order; a
            // null result from either step is left out rather than added.
            var layerList = new List<IGraphLayer>();

            // No prediction provider is passed for HTL because only the UCL path calls
            // AddPredictedUcl.
            var htlLayer = GetAudiogramGraphLayer(hlSplConversionProvider, null, toneAudiogram, yMin, yMax, scale, ear, fittingMode, LevelType.HearingLevel, color, frequencyWeighting);

            if (htlLayer != null)
            {
                layerList.Add(htlLayer);
            }

            var udlLayer = GetAudiogramGraphLayer(hlSplConversionProvider, udlPredictionProvider, toneAudiogram, yMin, yMax, scale, ear, fittingMode, LevelType.UncomfortableLevel, color, frequencyWeighting);

            if (udlLayer != null)
            {
                layerList.Add(udlLayer);
            }
            return layerList;
        }

        #region Private Methods
        /// <summary>
        /// Produces one polygon layer for the given level type. The curve passes through reading,
        /// UCL prediction, end-point padding, scale conversion, optional weighting and polygon
        /// closing, in that order.
        /// </summary>
        private IGraphLayer GetAudiogramGraphLayer(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider, Tone toneAudiogram, double yMin, double yMax, Scale scale, Ear ear, FittingMode fittingMode, LevelType levelType, Color color, FrequencyWeighting frequencyWeighting)
        {
            ToneTest measurementTest = null;
            IEnumerable<CurvePoint> htlCurvePoints = null;
            IEnumerable<CurvePoint> uclCurvePoints = null;

            if (levelType == LevelType.HearingLevel)
            {
                measurementTest = AudiogramUtility.GetHtlFromAudiogram(toneAudiogram, GetTargetEar(ear));
            }
            else if (levelType == LevelType.UncomfortableLevel)
            {
                // For UCL the HTL test is read as well, because UCL prediction works from the
                // threshold curve.
                measurementTest = AudiogramUtility.GetUclFromAudiogram(toneAudiogram, GetTargetEar(ear));

                var htlTest = AudiogramUtility.GetHtlFromAudiogram(toneAudiogram, GetTargetEar(ear));

                if (htlTest?.Points != null)
                {
                    htlCurvePoints = CurvePointConverter.ToCurvePoints(htlTest.Points);
                }
            }

            if (measurementTest != null && measurementTest.Points != null)
            {
                uclCurvePoints = CurvePointConverter.ToCurvePoints(measurementTest.Points);
            }

            if (levelType == LevelType.UncomfortableLevel)
            {
                // Measured UCL points may be null here; AddPredictedUcl and EnsureEndPoints both
                // accept null.
                uclCurvePoints = AddPredictedUcl(uclCurvePoints, htlCurvePoints, udlPredictionProvider, ear, fittingMode);
            }

            // Padding happens before scale conversion, so the SPL conversion or the grid
            // interpolation always sees a curve that spans 125 to 10000 Hz.
            uclCurvePoints = EnsureEndPoints(uclCurvePoints, levelType);

            // convert HL to SPL
            if (scale == Scale.DbSpl)
            {
                // A null conversion result throws HlSplConversionException, given DbHL as the
                // scale of the input.
                uclCurvePoints = hlSplConversionProvider.Hl2Spl(uclCurvePoints, ear, fittingMode, IntermediatePoints.Every500Hz);

                if (uclCurvePoints == null)
                {
                    throw new HlSplConversionException(Scale.DbHL);
                }

            }
            else if (scale == Scale.DbHL)
            {
                // In dB HL the curve is resampled at the grid frequencies instead, giving it the
                // same point spacing the grid defines.
                uclCurvePoints = PmmUtility.GetIntermediatepoints(uclCurvePoints, _frequencyRange);
            }
            // get the frequencyweighted graph
            if (frequencyWeighting == FrequencyWeighting.Weighted)
            {
                uclCurvePoints = PmmUtility.ConvertToFrequencyWeightingScale(uclCurvePoints);
            }
            // Closing points are added according to the level type, so the HTL polygon reaches to
            // yMin and the UCL polygon to yMax.
            var symbolsForHTL = GetSymbolsList(uclCurvePoints, levelType, yMin, yMax);
            return CreatePolygonLayer(color, symbolsForHTL);
        }

        // Completes uclCurvePoints with UCL values predicted from htlCurvePoints
        public static IEnumerable<CurvePoint> AddPredictedUcl(IEnumerable<CurvePoint> uclCurvePoints, IEnumerable<CurvePoint> htlCurvePoints, IUclPredictionProvider udlPredictionProvider, Ear ear, FittingMode fittingMode)
        {
            // With no HTL points there is nothing to predict from, so the UCL points come back
            // unchanged, possibly null or empty.
            if (htlCurvePoints == null || htlCurvePoints.Count() == 0)
            {
                return uclCurvePoints;
            }
            
            // The provider gets both the threshold curve and the measured UCL points.
            return udlPredictionProvider.GetPredictedUcl(htlCurvePoints,uclCurvePoints, ear, fittingMode);

        }

        /// <summary>
        /// Picks the HTL or UCL test from the audiogram for the target ear. When no audiogram is
        /// given, it builds a flat default at 0 dB for HTL or 110 dB for UCL instead. Other level
        /// types with a non-null audiogram yield null.
        /// </summary>
        private ToneTest GetToneMeasurementTest(Tone toneAudiogram, Ear ear, LevelType levelType)
        {
            // If no tone has been set get the default, otherwise take the test from the audiogram
            ToneTest toneTest = null;

            if (toneAudiogram == null)
            {
                toneTest = GetDefaultAudiogram(levelType, ear);
            }
            else
            {
                if (levelType == LevelType.HearingLevel)
                {
                    toneTest = AudiogramUtility.GetHtlFromAudiogram(toneAudiogram, GetTargetEar(ear));
                }
                else if (levelType == LevelType.UncomfortableLevel)
                {
                    toneTest = AudiogramUtility.GetUclFromAudiogram(toneAudiogram, GetTargetEar(ear));
                }
            }
            return toneTest;
        }

        /// <summary>
        /// Returns a new list that covers the full grid range by copying the outermost levels flat
        /// to the edges. For example, 500 Hz at 40 and 4000 Hz at 60 become 125@40, 500@40,
        /// 4000@60, 10000@60. A null or empty HTL curve becomes 125@0 and 10000@0; any other level
        /// type becomes 125@110 and 10000@110.
        /// </summary>
        private IEnumerable<CurvePoint> EnsureEndPoints(IEnumerable<CurvePoint> curvePoints, LevelType leveltype)
        {
            List<CurvePoint> pairs;

            if (curvePoints == null || curvePoints.Count() == 0)
            {
                // Empty curve for HTL means same as 0dBHL
                double value = leveltype == LevelType.HearingLevel ? 0.0 : 110.0;
                pairs = new List<CurvePoint> { new CurvePoint(_frequencyRange[0], value) };
            }
            else
            {
                // The input is copied, so the inserts below never change the caller's sequence.
                pairs = new List<CurvePoint>(curvePoints);
            }

            var firstPoint = pairs.First();
            var lastPoint = pairs.Last();

            // Only the first and last points are checked, so the list is assumed to be in
            // ascending frequency order.
            if (firstPoint.Frequency > _frequencyRange[0])
            {
                pairs.Insert(0, new CurvePoint(_frequencyRange[0], firstPoint.Level));
            }

            if (lastPoint.Frequency < _frequencyRange[_frequencyRange.Length - 1])
            {
                pairs.Add(new CurvePoint(_frequencyRange[_frequencyRange.Length - 1], lastPoint.Level));
            }

            return pairs;
        }

        /// <summary>
        /// The colour is drawn with alpha 90 of 255, keeping the overlay see-through over the
        /// audiogram. The same brush is used for both outline and fill.
        /// </summary>
        private static LineShape CreatePolygonLayer(Color color, List<ISymbol> symbolsForHTL)
        {
            var ls = new LineShape();
            var colorBrush = new SolidColorBrush(Color.FromArgb(90, color.R, color.G, color.B));
            ls.SetFormatting(colorBrush, 1, 0, colorBrush, null);
            ls.SetLine(symbolsForHTL);
            return ls;
        }

        /// <summary>
        /// Wraps the curve with a closing point at 125 Hz and another at 10000 Hz at the axis
        /// limit, turning the line into a closed area. For example, HTL points 125@0 … 10000@0 with
        /// yMin −10 give (125,−10), (125,0), …, (10000,0), (10000,−10). An empty curve yields an
        /// empty list and so a shape with no points.
        /// </summary>
        private List<ISymbol> GetSymbolsList(IEnumerable<CurvePoint> toneTest, LevelType levelType, double yMin, double yMax)
        {
            var symbols = new List<ISymbol>();
            if (!toneTest.Any())
            {
                return symbols;
            }

            var closingPoints = GetClosingPoints(levelType, yMin, yMax);

            symbols.Add(new PmmSymbol(125, closingPoints));

            foreach (var testPoint in toneTest)
            {
                // Points with a NaN level are dropped, so the polygon joins straight across to the
                // next valid point.
                if (double.IsNaN(testPoint.Level))
                {
                    continue;
                }
                symbols.Add(new PmmSymbol(testPoint.Frequency, testPoint.Level));
            }

            symbols.Add(new PmmSymbol(10000, closingPoints));
            return symbols;
        }
        
        /// <summary>
        /// HTL closes at yMin and UCL at yMax; any other level type closes at 0.
        /// </summary>
        private static double GetClosingPoints(LevelType levelType, double yMin, double yMax)
        {
            var closingPoints = 0.0;

            switch (levelType)
            {
                case LevelType.HearingLevel:
                    closingPoints = yMin;
                    break;
                case LevelType.UncomfortableLevel:
                    closingPoints = yMax;
                    break;
            }
            return closingPoints;
        }
        
        /// <summary>
        /// Builds a flat tone test for the target ear, at 0 dB for HTL or 110 dB for UCL. Any other
        /// level type throws ArgumentOutOfRangeException.
        /// </summary>
        private ToneTest GetDefaultAudiogram(LevelType levelType, Ear ear)
        {
            switch (levelType)
            {
                case LevelType.HearingLevel:
                    return new ToneTest(new MeasurementConditions(GetTargetEar(ear), null, null, LevelType.HearingLevel), CreateTonePoints(0));
                case LevelType.UncomfortableLevel:
                    return new ToneTest(new MeasurementConditions(GetTargetEar(ear), null, null, LevelType.HearingLevel), CreateTonePoints(110));
                default:
                    throw new ArgumentOutOfRangeException(levelType.ToString(), levelType, null);
            }
        }

        /// <summary>
        /// Gives one Heard point at each of the twelve grid frequencies, all at the same HL level.
        /// The remaining intensity values are set to NaN.
        /// </summary>
        private IEnumerable<TonePoint> CreateTonePoints(double fixedLevel)
        {
            var points = new List<TonePoint>
            {
                new TonePoint(Response.Heard, 125, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 250, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 500, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 750, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 1000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 1500, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 2000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 3000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 4000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 6000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 8000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null),
                new TonePoint(Response.Heard, 10000, Intensity.InHL(fixedLevel), double.NaN, null, Response.None, Intensity.InHL(double.NaN), Intensity.InHL(double.NaN), null)
            };

            return points;
        }
        #endregion
    }
}
