using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.AudioTrailFinder;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    /// <summary>
    /// One result per speech test of a route's requirement: measured when the test ear has a
    /// measurement of that type with points. A measurement the trail holds no stored speech point
    /// for (of that type, on that ear) was entered by hand.
    /// </summary>
    public class SpeechTestValidator
    {
        public IEnumerable<SpeechTestPointResult> Validate(List<SpeechMeasurement> testEarMeasurements,
                                                           List<SpeechMeasurement> nonTestEarMeasurements,
                                                           ToneAudiogramData acLeft,
                                                           ToneAudiogramData acRight,
                                                           SpeechEvaluation configuration,
                                                           double? pta,
                                                           ITrail trail,
                                                           IPtaDetails ptaDetails,
                                                           RightLeft ear,
                                                           bool isAc,
                                                           bool isAbGapDependentChecked)
        {
            var results = new List<SpeechTestPointResult>();
            if (configuration?.SpeechTest == null)
                return results;

            var marks = trail?.Marks ?? new List<ITrailMark>();
            Routing routing = TrailWalker.ToRouting(ear);

            foreach (var test in configuration.SpeechTest)
            {
                if (!test.Supported || !test.Selected)
                {
                    results.Add(new SpeechTestPointResult(test.TestType, ThresholdMeasuredStatus.NotSupported));
                    continue;
                }

                var type = AudService.Convert(test.TestType);
                var measurement = testEarMeasurements?.FirstOrDefault(m => m.Type == type && m.Curve != null && m.Curve.Count > 0);
                var result = new SpeechTestPointResult(test.TestType, measurement != null ? ThresholdMeasuredStatus.Measured : ThresholdMeasuredStatus.NotMeasured)
                {
                    MaskingStatus = ThresholdMaskingStatus.NotSupported,
                    TransducerStatus = ThresholdTransducerStatus.Undefined
                };

                if (measurement != null)
                {
                    var trailType = TrailMarkHandler.Convert(type);
                    result.IsEntryManual = configuration.MaxManualEntryPercentage > 0
                                           && !marks.OfType<StoreSpeechPointTrailMark>().Any(m => m.Ear == routing && m.MeasurementType == trailType);
                    result.IsCntDntNrPoint = configuration.MaxCntDntNrPercentage > 0
                                             && measurement.Curve.Any(p => p.Status == TPointStatus.Cant || p.Status == TPointStatus.Dont || p.Status == TPointStatus.Nr);
                }

                results.Add(result);
            }

            return results;
        }
    }

    /// <summary>
    /// Checks the masking of the measured speech tests: masking is needed where the presentation
    /// level less the interaural attenuation (40 dB) reaches the non-test ear's bone threshold;
    /// it is then missing without a masking level, too low below that crossover level and too high
    /// where the masking, less the interaural attenuation, is above the presentation level.
    /// </summary>
    public class EffectiveMaskingValidator
    {
        private const int InterauralAttenuation = 400; // tenths of a dB
        private const short NoValue = -32767;

        public void Validate(IEnumerable<SpeechTestPointResult> results,
                             List<SpeechMeasurement> testEarMeasurements,
                             List<SpeechMeasurement> nonTestEarMeasurements,
                             ToneAudiogramData nonTestEarBone,
                             ToneAudiogramData acRight,
                             ToneAudiogramData acLeft,
                             RightLeft ear)
        {
            if (results == null || testEarMeasurements == null)
                return;

            // the best bone threshold of the non-test ear; without one, 0 dB HL
            var bonePoints = nonTestEarBone == null ? new List<ITonePoint>() : nonTestEarBone.Curve.Values.Cast<ITonePoint>().Where(p => !p.IsUndefined).ToList();
            int boneThreshold = bonePoints.Count == 0 ? 0 : bonePoints.Min(p => (int)p.Intensity1);

            foreach (var result in results.Where(r => r.MeasuredStatus == ThresholdMeasuredStatus.Measured))
            {
                var type = AudService.Convert(result.TestType);
                var measurement = testEarMeasurements.FirstOrDefault(m => m.Type == type);
                if (measurement == null || measurement.Curve == null)
                    continue;

                var status = ThresholdMaskingStatus.Ok;
                foreach (var point in measurement.Curve.Where(p => p.Intensity1 != NoValue))
                {
                    int crossover = point.Intensity1 - InterauralAttenuation;
                    if (crossover < boneThreshold)
                        continue;

                    if (point.Intensity2 == NoValue)
                        status = Worse(status, ThresholdMaskingStatus.Missing);
                    else if (point.Intensity2 < crossover)
                        status = Worse(status, ThresholdMaskingStatus.MaskingLevelTooLow);
                    else if (point.Intensity2 - InterauralAttenuation > point.Intensity1)
                        status = Worse(status, ThresholdMaskingStatus.MaskingLevelTooHigh);
                    else
                        status = Worse(status, ThresholdMaskingStatus.Accepted);
                }
                result.MaskingStatus = status;
            }
        }

        // a fault at one point decides the test; Accepted only replaces Ok (no masking needed)
        private static ThresholdMaskingStatus Worse(ThresholdMaskingStatus current, ThresholdMaskingStatus next)
        {
            if (current == ThresholdMaskingStatus.Ok || current == ThresholdMaskingStatus.Accepted)
                return next == ThresholdMaskingStatus.Ok ? current : next;
            return current;
        }
    }
}
