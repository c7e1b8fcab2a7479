/*
 * Holds the conversion shared by the DP-gram and DpIo parsers, mapping the plug-in's curve types
 * onto the DP model. ParseDp wraps the test list from ParseTests in a Dp<T>. Each non-null curve
 * becomes one DpTest through ParseCurve, which calls the caller's setup converter, the probe-fit
 * parser, and the result, point, spectrum and sub-point converters below. The enum converters map
 * each listed plug-in member to its model counterpart and send any other value to a fixed
 * fallback. The stimulus-correction and sweep-direction converters are internal so the
 * type-specific setup converters can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;
using DpPoint = IxbeVel.Oae.DpModel.Interface.DpPoint;
using DpPointResult = IxbeVel.Oae.DpModel.Interface.DpPointResult;
using DpPointStatus = IxbeVel.Oae.DpModel.Interface.DpPointStatus;
using DpSubPoint = IxbeVel.Oae.DpModel.Interface.DpSubPoint;
using FrequencySpectrum = IxbeVel.Oae.DpModel.Interface.FrequencySpectrum;
using MeasurementResult = IxbeVel.Oae.Interface.MeasurementResult;
using SweepDirection = IxbeVel.Oae.DpModel.Interface.SweepDirection;
using DpMeasurementSetup = BriteMex.Plugin.Oae.Common.Types.DpMeasurementSetup;
using MeatalResponse = BriteMex.Plugin.Oae.Common.Types.MeatalResponse;
using DpType = IxbeVel.Oae.DpModel.Interface.DpType;

namespace IxbeVel.Oae.ExternalReportingDataProvider
{
    public static class DpParserBase<T> where T : AggregateId
    {
        internal static Dp<T> ParseDp(
            CurveContainer<DpCurve> measurementContent,
            MeatalResponseData probefitContent,
            Func<DpMeasurementSetup, MeasurementSetup> SetupParser)
        {
            // The Dp is given default(T) as its ID, default(DateTime) (DateTime.MinValue) as its
            // date, and false as its last argument. The tests are the only part built from the
            // input.
            var dp = new Dp<T>(
                ParseTests(measurementContent, probefitContent, SetupParser),
                default(T),
                default(DateTime),
                false);

            return dp;
        }

        private static IEnumerable<DpTest> ParseTests(
            CurveContainer<DpCurve> measurementData,
            MeatalResponseData probeFitData,
            Func<DpMeasurementSetup, MeasurementSetup> SetupParser)
        {
            // The list is filled eagerly, so every curve is converted before ParseDp returns, and
            // any exception from a converter is raised here.
            List<DpTest> tests = new List<DpTest>();
            for (int i = 0; i < measurementData.Count; i++)
            {
                MeatalResponse meatalResponse = null;
                // Probe-fit entries are paired with curves by position, but only when both
                // containers hold the same number of items. If the probe-fit container is null or
                // the counts differ, for example 3 curves and 2 fits, every curve gets a null
                // meatal response instead of a misaligned one.
                if (probeFitData != null && measurementData.Count == probeFitData.Count)
                {
                    meatalResponse = probeFitData[i];
                }

                // The index passed is the curve's position in the container, not the number of
                // tests kept. Skipping a null curve therefore leaves a gap: curves [a, null, c]
                // give tests with indexes 0 and 2.
                DpTest test = ParseCurve(measurementData[i], meatalResponse, i, SetupParser);
                if (test != null)
                {
                    tests.Add(test);
                }
            }

            return tests;
        }

        /// <summary>
        /// Returns null for a null curve, and ParseTests drops that null.
        /// </summary>
        private static DpTest ParseCurve(
            DpCurve curve,
            MeatalResponse meatalResponse,
            int ix,
            Func<DpMeasurementSetup, MeasurementSetup> SetupParser)
        {
            if (curve != null)
            {
                // The setup comes from the converter that DpGramParser or DpIoParser passed in.
                // Whatever it returns, including null, is stored as the test's setup.
                return new DpTest(
                    curve.Comment,
                    SetupParser(curve.MeasurementSetup),
                    ProbeFitParser.ParseMeatalResponse(meatalResponse),
                    curve.Timestamp,
                    ix,
                    curve.NormName,
                    ParseResult(curve.DpResult),
                    ParsePoints(curve.DpPoints));
            }

            return null;
        }

        /// <summary>
        /// Each plug-in result maps to the model member of the same name. Any value outside the
        /// switch becomes Undefined.
        /// </summary>
        private static MeasurementResult ParseResult(BriteMex.Plugin.Oae.Common.Types.MeasurementResult result)
        {
            switch (result)
            {
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Undefined: return Interface.MeasurementResult.Undefined;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Pass: return Interface.MeasurementResult.Pass;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Refer: return Interface.MeasurementResult.Refer;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Fail: return Interface.MeasurementResult.Fail;
                case BriteMex.Plugin.Oae.Common.Types.MeasurementResult.Incomplete: return Interface.MeasurementResult.Incomplete;
                default: return Interface.MeasurementResult.Undefined;
            }
        }

        /// <summary>
        /// Keeps only points that exist and have both stimulus frequencies above zero. The result
        /// may therefore be shorter than the input, and its positions may no longer line up with
        /// the input's.
        /// </summary>
        private static IEnumerable<DpPoint> ParsePoints(List<BriteMex.Plugin.Oae.Common.Types.DpPoint> dpGramPoints)
        {
            var dpPoints = new List<DpPoint>();
            for (int i = 0; i < dpGramPoints.Count; i++)
            {
                var point = dpGramPoints[i];

                // A NaN frequency also fails the > 0.0d test, so such points are dropped. For
                // example, the points (1000, 1200), (0, 1200) and null keep only the first.
                if (point != null && point.F1 > 0.0d && point.F2 > 0.0d)
                {
                    dpPoints.Add(ParseDpPoint(point));
                }
            }

            return dpPoints;
        }

        private static DpPoint ParseDpPoint(BriteMex.Plugin.Oae.Common.Types.DpPoint point)
        {
            return new DpPoint(
                point.F1,
                point.F2,
                point.F1Level,
                point.F2Level,
                point.F1Correction,
                point.F2Correction,
                point.NoiseFloor,
                point.AcceptedSweeps,
                point.RejectedSweeps,
                ParseDpPointResult(point.DpPointResult),
                ParseFrequencySpectrum(point.FrequencySpectrum),
                point.PointTime,
                ParseDpPointStatus(point.DpPointStatus),
                ParseSubPoints(point.DpSubPoints));
        }

        /// <summary>
        /// The result holds one entry per sub-point position, keyed DP1 to DP6 in array order. With
        /// eight sub-points the last two are ignored; with three, only DP1 to DP3 are present.
        /// </summary>
        private static Dictionary<DpType, DpSubPoint> ParseSubPoints(BriteMex.Plugin.Oae.Common.Types.DpSubPoint[] dpSubPoints)
        {
            var subPoints = new Dictionary<DpType, DpSubPoint>();

            // Math.Min keeps the index within 0 to 5, the range IxToDpType accepts.
            for (int i = 0; i < Math.Min(6, dpSubPoints.Length); i++)
            {
                subPoints[IxToDpType(i)] = ParseSubPoint(dpSubPoints[i]);
            }

            return subPoints;
        }

        /// <summary>
        /// Any point result not listed becomes Undefined.
        /// </summary>
        private static DpPointResult ParseDpPointResult(BriteMex.Plugin.Oae.Common.Types.DpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                case BriteMex.Plugin.Oae.Common.Types.DpPointResult.Undefined: return DpPointResult.Undefined;
                case BriteMex.Plugin.Oae.Common.Types.DpPointResult.Pass: return DpPointResult.Pass;
                case BriteMex.Plugin.Oae.Common.Types.DpPointResult.Refer: return DpPointResult.Refer;
                case BriteMex.Plugin.Oae.Common.Types.DpPointResult.Fail: return DpPointResult.Fail;
                default: return DpPointResult.Undefined;
            }
        }

        /// <summary>
        /// Copies resolution, amplitudes, bin count and start frequency into the model spectrum, in
        /// the order its constructor takes them.
        /// </summary>
        private static FrequencySpectrum ParseFrequencySpectrum(BriteMex.Plugin.Oae.Common.Types.FrequencySpectrum frequencySpectrum)
        {
            return new FrequencySpectrum(
                frequencySpectrum.Resolution,
                frequencySpectrum.Amplitudes,
                frequencySpectrum.NoOfBins,
                frequencySpectrum.StartFrequency);
        }

        /// <summary>
        /// Any point status not listed becomes Undefined.
        /// </summary>
        private static DpPointStatus ParseDpPointStatus(BriteMex.Plugin.Oae.Common.Types.DpPointStatus dpPointStatus)
        {
            switch (dpPointStatus)
            {
                case BriteMex.Plugin.Oae.Common.Types.DpPointStatus.Undefined: return DpPointStatus.Undefined;
                case BriteMex.Plugin.Oae.Common.Types.DpPointStatus.Valid: return DpPointStatus.Valid;
                case BriteMex.Plugin.Oae.Common.Types.DpPointStatus.Invalid: return DpPointStatus.Invalid;
                default: return DpPointStatus.Undefined;
            }
        }

        private static DpSubPoint ParseSubPoint(BriteMex.Plugin.Oae.Common.Types.DpSubPoint dpSubPoint)
        {
            return new DpSubPoint(
                dpSubPoint.Dp,
                dpSubPoint.Freq,
                dpSubPoint.Bin,
                dpSubPoint.Snr,
                dpSubPoint.Noise,
                dpSubPoint.NoiseStdDeviation,
                dpSubPoint.NearBins);
        }

        /// <summary>
        /// ParseSubPoints is the only caller of this position-to-enum map. Its loop stops at index
        /// 5, so the throwing default is not reached from there.
        /// </summary>
        private static DpType IxToDpType(int ix)
        {
            switch (ix)
            {
                case 0: return DpType.DP1;
                case 1: return DpType.DP2;
                case 2: return DpType.DP3;
                case 3: return DpType.DP4;
                case 4: return DpType.DP5;
                case 5: return DpType.DP6;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Undefined stays Undefined, but any value not listed falls back to NoCorrection rather
        /// than Undefined.
        /// </summary>
        internal static DpStimulusCorrection ParseStimulusCorrection(
            BriteMex.Plugin.Oae.Common.Types.StimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case BriteMex.Plugin.Oae.Common.Types.StimulusCorrection.Undefined:
                    return DpStimulusCorrection.Undefined;
                case BriteMex.Plugin.Oae.Common.Types.StimulusCorrection.ClosedCorrection:
                    return DpStimulusCorrection.ClosedCorrection;
                case BriteMex.Plugin.Oae.Common.Types.StimulusCorrection.OpenCorrection:
                    return DpStimulusCorrection.OpenCorrection;
                case BriteMex.Plugin.Oae.Common.Types.StimulusCorrection.BothCorrection:
                    return DpStimulusCorrection.BothCorrection;
                case BriteMex.Plugin.Oae.Common.Types.StimulusCorrection.NoCorrection:
                    return DpStimulusCorrection.NoCorrection;
                default:
                    return DpStimulusCorrection.NoCorrection;
            }
        }

        /// <summary>
        /// Only UpSweep and DownSweep have cases. Every other value becomes Alternating.
        /// </summary>
        internal static SweepDirection ParseSweepDirection(
            BriteMex.Plugin.Oae.Common.Types.SweepDirection sweepDirection)
        {
            switch (sweepDirection)
            {
                case BriteMex.Plugin.Oae.Common.Types.SweepDirection.UpSweep:
                    return SweepDirection.UpSweep;
                case BriteMex.Plugin.Oae.Common.Types.SweepDirection.DownSweep:
                    return SweepDirection.DownSweep;
                default:
                    return SweepDirection.Alternating;
            }
        }
    }
}
