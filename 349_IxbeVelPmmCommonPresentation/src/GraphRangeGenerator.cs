/*
 * Works out the vertical range a graph should show by gathering the Y value of every point that
 * the visible curves and overlays of a test would draw. GetAutomaticRange calls GetRangeByCurves,
 * which keeps the measurements of the current fitting mode and passes them to CalculateTestData.
 * CalculateTestData builds symbols through GetGraphPoints, GetTargetCurvePoints and the overlay
 * classes, converting SPL to HL when the view is Ar on the Hl scale. The lowest and highest Y
 * found become the bounds handed to the range provider. The class keeps no fields, so each result
 * depends only on the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.GraphSettings;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Pmm.CommonPresentation
{
    /// <summary>
    /// Registered for IGraphRangeGenerator; since it has no fields, one shared instance behaves the
    /// same as a fresh one.
    /// </summary>
    [RegisterType(typeof(IGraphRangeGenerator))]
    public class GraphRangeGenerator : IGraphRangeGenerator, IGlobalSingletonDependency
    {
        /// <summary>
        /// rangeType is taken as given here; GetRangeType can supply it. isFrequencyWeighting only
        /// matters for FreeStyle measurements, whose weighted points it adds to the data set.
        /// </summary>
        public Range GetAutomaticRange<T>(
            IHlSplConversionProvider splConversionProvider,
            IRangeProvider rangeProvider,
            Test<T> currentTest,
            IEnumerable<OverlayType> visibleOverlays,
            ICurveVisibility curveVisibility,
            Ear graphEar,
            FittingMode currentFittingMode,
            Scale graphScale,
            ViewModes graphResponseType,
            RangeType rangeType,
            bool isFrequencyWeighting = false)
            where T : Measurement
        {
            RangeData rangeData = GetRangeByCurves(
                splConversionProvider,
                currentTest,
                visibleOverlays,
                curveVisibility,
                graphEar,
                currentFittingMode,
                graphScale,
                graphResponseType,
                isFrequencyWeighting);

            // When fewer than two points were found, or an SPL to HL conversion failed, the bounds
            // passed on are int.MinValue and int.MaxValue rather than data values.
            return rangeProvider.GetAutomaticRange(rangeData.LowerValue, rangeData.HigherValue, rangeType);
        }

        /// <summary>
        /// Ar on the Hl scale gives PostDampingCorrections. Ar on any other scale gives
        /// UclScaleDisplay. Every other view mode gives Correction, whatever the scale.
        /// </summary>
        public RangeType GetRangeType(Scale graphScale, ViewModes responseType)
        {
            RangeType rangeType = RangeType.UclScaleDisplay;
            if (responseType == ViewModes.Ar)
            {
                switch (graphScale)
                {
                    case Scale.Hl:
                        rangeType = RangeType.PostDampingCorrections;
                        break;
                    default:
                        rangeType = RangeType.UclScaleDisplay;
                        break;
                }
            }
            else
            {
                rangeType = RangeType.Correction;
            }

            return rangeType;
        }

        private RangeData GetRangeByCurves<T>(
            IHlSplConversionProvider hlSplConverter,
            Test<T> currentITest,
            IEnumerable<OverlayType> visibleOverlays,
            ICurveVisibility curveVisibility,
            Ear graphEar,
            FittingMode currentFittingMode,
            Scale graphScale,
            ViewModes graphResponseType,
            bool isFrequencyWeighting) where T : Measurement
        {
            // Sentinel extremes kept when no range can be derived, so the caller still gets a
            // RangeData.
            int min = int.MinValue;
            int max = int.MaxValue;
            // The Where filter is lazy and is first enumerated inside the try below, by
            // CalculateTestData.
            var currentVisibleMeasurements =
                currentITest.Measurements.Where(x => x.Conditions.FittingMode == currentFittingMode);

            // A HlSplConversionException from any conversion abandons the whole calculation and
            // leaves the sentinel bounds, even if other curves had already produced points.
            try
            {
                var graphPoints = CalculateTestData(hlSplConverter, visibleOverlays, currentVisibleMeasurements,
                    curveVisibility, graphEar, currentFittingMode, graphScale, graphResponseType,
                    isFrequencyWeighting);

                // A single point counts as no data, so both bounds keep their sentinels. The cast
                // truncates toward zero: Y values of -3.7 and 82.9 give -3 and 82.
                if (graphPoints.Count > 1)
                {
                    min = (int) graphPoints.Min(s => s.Y);
                    max = (int) graphPoints.Max(s => s.Y);
                }
            }
            catch (HlSplConversionException)
            {
            }

            return new RangeData
            {
                HigherValue = max,
                LowerValue = min
            };
        }

        /// <summary>
        /// For each visible measurement, collects its own curve plus the overlay curves that would
        /// be drawn with it, in the coordinates of the current scale and view mode.
        /// </summary>
        private List<ISymbol> CalculateTestData(
            IHlSplConversionProvider hlSplConverter,
            IEnumerable<OverlayType> visibleOverlays,
            IEnumerable<Measurement> measurements,
            ICurveVisibility curveVisibility,
            Ear graphEar,
            FittingMode fittingMode,
            Scale graphScale,
            ViewModes graphResponseType,
            bool isFrequencyWeighting)
        {
            var graphPoints = new List<ISymbol>();
            foreach (Measurement measurement in measurements)
            {
                // Visibility is looked up by casting CurveId to Curves. A hidden curve adds
                // nothing, overlays included.
                if (curveVisibility[(Curves) measurement.CurveId])
                {
                    PmmGraphType graphType = GetGraphType(measurement);

                    // Stays null unless the Rear target curve branch or the FreeStyle weighting
                    // branch below assigns the probe mic dynamic curve; the overlays receive it
                    // either way.
                    IEnumerable<DynamicCurvePoint> dynamiCurvePoint = null;

                    IEnumerable<ISymbol> currentGraphPoints = GetGraphPoints(
                        hlSplConverter,
                        measurement.Curve,
                        graphEar,
                        fittingMode,
                        graphScale,
                        graphResponseType);

                    // The measurement's own curve is added for every graph type, Aided included,
                    // before the type specific steps.
                    graphPoints.AddRange(currentGraphPoints);

                    if (graphType == PmmGraphType.Rear && visibleOverlays.Contains(OverlayType.TargetCurve))
                    {
                        List<ISymbol> targetCurvePoints = GetTargetCurvePoints(
                            hlSplConverter,
                            GetTargetCurveForCurrentResponseType((RearMeasurement) measurement, graphResponseType),
                            graphEar,
                            fittingMode,
                            graphScale,
                            graphResponseType);

                        graphPoints.AddRange(targetCurvePoints);
                        dynamiCurvePoint = ((RearMeasurement) measurement).ProbeMicDynamicCurve;
                    }
                    else if (graphType == PmmGraphType.FreeStyle && isFrequencyWeighting)
                    {
                        // Weighted points are added alongside the unweighted curve, not in place
                        // of it.
                        IEnumerable<CurvePoint> convertToFrequencyWeightingScale = 
                            measurement.Curve.ToCurvePoint().ConvertToFrequencyWeightingScale();

                        graphPoints.AddRange(convertToFrequencyWeightingScale
                            .Select(x => new PmmSymbol(x.Frequency, x.Level)));

                        dynamiCurvePoint = ((FreeStyleMeasurement) measurement).ProbeMicDynamicCurve;
                    }
                    else if (graphType == PmmGraphType.Aided)
                    {
                        // Aided measurements skip every overlay; their base curve is already in
                        // the list.
                        continue;
                    }

                    // Only the Ar view has overlays; Rear without the target overlay and FreeStyle
                    // without weighting also reach this switch.
                    switch (graphResponseType)
                    {
                        case ViewModes.Ar:
                        {
                            if (visibleOverlays.Contains(OverlayType.PeakCurve))
                            {
                                IEnumerable<ISymbol> peaks =
                                    new PeakCurveOverlay().GetPeakCurvePoints(hlSplConverter,
                                        dynamiCurvePoint, graphScale, graphEar, fittingMode);

                                graphPoints.AddRange(peaks);
                            }

                            if (visibleOverlays.Contains(OverlayType.ReferenceCurveRetm))
                            {
                                    IEnumerable<ISymbol> referenceCurves =
                                        new ReferenceCurveOverlay().GetReferenceCurvePoints(hlSplConverter,
                                            measurement.Curve, graphScale, graphEar, fittingMode);
                                    graphPoints.AddRange(referenceCurves);
                            }

                            // Percentile points are added when either percentile overlay is shown,
                            // and each overlay uses a new overlay object.
                            if (visibleOverlays.Contains(OverlayType.PercentileRetmFull) ||
                                visibleOverlays.Contains(OverlayType.PercentilePercOnly))
                            {
                                IEnumerable<ISymbol> percentilePoints =
                                    new PercentileOverlay().GetPercentilePoints(hlSplConverter, dynamiCurvePoint,
                                        graphScale, graphEar, fittingMode);
                                graphPoints.AddRange(percentilePoints);
                            }

                            break;
                        }
                    }
                }
            }

            return graphPoints;
        }

        /// <summary>
        /// Classifies by runtime type: any Measurement that is neither Rear nor FreeStyle counts as
        /// Aided.
        /// </summary>
        private PmmGraphType GetGraphType(Measurement measurement)
        {
            PmmGraphType graphType;
            if (measurement is RearMeasurement)
            {
                graphType = PmmGraphType.Rear;
            }
            else if (measurement is FreeStyleMeasurement)
            {
                graphType = PmmGraphType.FreeStyle;
            }
            else
            {
                graphType = PmmGraphType.Aided;
            }

            return graphType;
        }

        /// <summary>
        /// The target curve is treated as SPL and converted to HL only for Ar on the Hl scale. A
        /// null conversion result yields an empty list, not null.
        /// </summary>
        private List<ISymbol> GetTargetCurvePoints(
            IHlSplConversionProvider hlSplConverter,
            IEnumerable<TargetCurvePoint> measurementPoints,
            Ear graphEar,
            FittingMode fittingMode,
            Scale graphScale,
            ViewModes graphResponseType)
        {
            var graphPoints = new List<ISymbol>();

            IEnumerable<CurvePoint> responseCurve = measurementPoints.ToCurvePoint();

            if (graphResponseType == ViewModes.Ar && graphScale == Scale.Hl)
            {
                responseCurve = hlSplConverter.Spl2Hl(responseCurve, graphEar, fittingMode);
            }

            if (responseCurve == null)
            {
                return graphPoints;
            }

            foreach (CurvePoint point in responseCurve)
            {
                var resultPoint = new PmmSymbol(point.Frequency, point.Level);
                graphPoints.Add(resultPoint);
            }

            return graphPoints;
        }

        /// <summary>
        /// Picks the target curve stored for Ar, Ag or Ig; any other view mode yields null.
        /// </summary>
        private IEnumerable<TargetCurvePoint> GetTargetCurveForCurrentResponseType(RearMeasurement measurement,
            ViewModes graphResponseType)
        {
            IEnumerable<TargetCurvePoint> curvePoints = null;
            switch (graphResponseType)
            {
                case ViewModes.Ar:
                    curvePoints = measurement.ArTargetCurve;
                    break;
                case ViewModes.Ag:
                    curvePoints = measurement.AgTargetCurve;
                    break;
                case ViewModes.Ig:
                    curvePoints = measurement.IgTargetCurve;
                    break;
            }

            return curvePoints;
        }

        /// <summary>
        /// Ar on the Hl scale sends the whole curve through Spl2Hl in one call and returns a lazy
        /// projection, or an empty list if the converter returns null. Every other combination maps
        /// each point through GetMeasurementPoint.
        /// </summary>
        private IEnumerable<ISymbol> GetGraphPoints(
            IHlSplConversionProvider hlSplConverter,
            IEnumerable<MeasurementPoint> responseCurve,
            Ear graphEar,
            FittingMode fittingMode,
            Scale graphScale,
            ViewModes graphResponseType)
        {
            var graphPoints = new List<ISymbol>();

            if (graphResponseType == ViewModes.Ar && graphScale == Scale.Hl)
            {
                IEnumerable<CurvePoint> result = hlSplConverter.Spl2Hl(responseCurve.ToCurvePoint(), graphEar, fittingMode);

                if (result == null)
                {
                    return graphPoints;
                }
                
                return result.Select(x => new PmmSymbol(x.Frequency, x.Level));
            }

            foreach (var measurementPoint in responseCurve)
            {
                ISymbol point = GetMeasurementPoint(measurementPoint, graphResponseType);
                graphPoints.Add(point);
            }

            return graphPoints;
        }

        /// <summary>
        /// Ar plots Output. Ag and Ig plot Output minus Input, so output 95 and input 60 give 35.
        /// Any other mode gives null.
        /// </summary>
        private ISymbol GetMeasurementPoint(MeasurementPoint aidedmeasurement, ViewModes graphResponseType)
        {
            switch (graphResponseType)
            {
                case ViewModes.Ar:
                {
                    return new PmmSymbol(aidedmeasurement.Frequency, aidedmeasurement.Output);
                }
                case ViewModes.Ag:
                case ViewModes.Ig:
                {
                    var level = aidedmeasurement.Output - aidedmeasurement.Input;
                    return new PmmSymbol(aidedmeasurement.Frequency, level);
                }
                default:
                    return null;
            }
        }
    }
}
