/*
 * Builds one ThresholdFrequencyPointResult per configured frequency for one ear's tone threshold
 * curve. ValidateInteroctaveAndCalcRequirements first adjusts the configured frequency list: an
 * unselected inter-octave frequency becomes required when the measured levels at its neighbouring
 * frequencies differ enough. Validate then checks each resulting frequency for a measured point,
 * the masking outcome, the Hughson-Westlake state, manual entries in the audio trail and
 * Cant/Dont/Nr markers. As a side effect, Validate adds or removes entries in the caller's
 * listOfBcPoints dictionary for frequencies that pass the air-bone criterion, so the dictionary's
 * contents carry over from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.RequiredMeasurements.Interface;
using IxbeVel.RequiredMeasurements.Interface.Aud;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.AudioTrailFinder;
using BriteMex.Plugin.Aud.HughsonWestlakeValidator;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    /// <summary>
    /// Holds no fields, so the only state a call changes is the listOfBcPoints dictionary passed to
    /// Validate.
    /// </summary>
    public class ToneThrValidator
    {
        /// <summary>
        /// Returns an empty list when the configuration or its frequency list is null or empty;
        /// otherwise the results keep the order of the adjusted frequency list. A curve point
        /// belongs to a frequency only when its Freq1 equals that frequency exactly, and the first
        /// match is used, so a curve that lacks the frequency yields a null point. transducerStatus
        /// is copied unchanged into every result.
        /// </summary>
        public IList<ThresholdFrequencyPointResult> Validate(RightLeft ear,
                                                             IEnumerable<ITonePoint> toneCurveTestEar,
                                                             IEnumerable<ITonePoint> acCurveTestEar,
                                                             IEnumerable<ITonePoint> acCurveNonTestEar,
                                                             IEnumerable<ITonePointWithHwlState> hwlPoints,
                                                             AcBcConfig configAcBc,
                                                             Audiotrail.Interface.ITrailMark[] trail,
                                                             Dictionary<int, RightLeft> listOfBcPoints,
                                                             Audiotrail.Interface.Transducer trailTransducer,
                                                             ThresholdTransducerStatus transducerStatus
                                                                 = ThresholdTransducerStatus.Undefined,
                                                             Data.Configuration.MaskingAssistantLevels maskingAssistantLevels = null)
        {
            var thrResult = new List<ThresholdFrequencyPointResult>();

            if (configAcBc?.Frequencies == null || !configAcBc.Frequencies.Any())
            {
                return thrResult;
            }

            // Loops over the adjusted list rather than configAcBc.Frequencies, so promoted
            // inter-octave frequencies are evaluated like selected ones.
            foreach (var frequencyPoint in ValidateInteroctaveAndCalcRequirements(toneCurveTestEar, configAcBc.Frequencies).ToList())
            {
                ThresholdMeasuredStatus measureStatePoint;
                ThresholdMaskingStatus maskingStatePoint;
                ThresholdHwlStatus hwlState;
                bool findWarningPoint = false;
                bool cdntrwarningpoint = false;

                bool flagMasking = false;

                if (frequencyPoint.Supported && frequencyPoint.Selected)
                {
                    var tonePoint = toneCurveTestEar?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency);
                    var tonePointAcTE = acCurveTestEar?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency);
                    var tonePointAcNTE = acCurveNonTestEar?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency);

                    measureStatePoint = Validate(tonePoint);

                    // With masking selected, a missing point, an undefined point or a point with a
                    // masking warning gives Aborted, and any other point gives Ok.
                    if (frequencyPoint.MaskingSelected)
                    {
                        maskingStatePoint = tonePoint == null || tonePoint.IsUndefined || tonePoint.MaskingWarning
                                                ? ThresholdMaskingStatus.Aborted
                                                : ThresholdMaskingStatus.Ok;
                    }
                    else
                    {
                        maskingStatePoint = ThresholdMaskingStatus.NotSupported;
                    }

                    if (configAcBc.AirBoneDependentSelected)
                    {
                        // The air-bone step runs only when masking did not abort, which includes
                        // the case where masking is not selected.
                        if (maskingStatePoint == ThresholdMaskingStatus.Ok || maskingStatePoint == ThresholdMaskingStatus.NotSupported)
                        {
                            // Points that already have masking defined are skipped; for the rest,
                            // EvaluateMeasuredStatus must find every level difference within the
                            // air-bone gap.
                            if (!tonePoint.IsMaskingDefined() && EvaluateMeasuredStatus(tonePoint,
                                                                                        tonePointAcTE,
                                                                                        tonePointAcNTE,
                                                                                        maskingAssistantLevels))
                            {
                                // The dictionary acts as a toggle. A frequency that is already
                                // listed is removed. A new frequency is added with the opposite
                                // ear, so testing Right adds it mapped to Left. A second
                                // qualifying call for the same frequency removes it again.
                                if (listOfBcPoints.ContainsKey(frequencyPoint.Frequency))
                                {
                                    listOfBcPoints.Remove(frequencyPoint.Frequency);
                                }
                                else
                                {
                                    listOfBcPoints.Add(frequencyPoint.Frequency,
                                                       ear == RightLeft.Right ? RightLeft.Left : RightLeft.Right);
                                }
                            }
                        }
                    }

                    if (frequencyPoint.HughsonWestlakeSelected)
                    {
                        // With Hughson-Westlake selected, a frequency that has no HWL point gives
                        // NotSelected rather than NotSupported.
                        hwlState = ExctractHwlState(hwlPoints?.FirstOrDefault(x => x.Frequency == frequencyPoint.Frequency));
                    }
                    else
                    {
                        hwlState = ThresholdHwlStatus.NotSupported;
                    }

                    // The trail search runs only when the manual-entry limit is enabled and a
                    // point exists. It uses Search mode and trailTransducer, and its result is
                    // stored as flagMasking.
                    if (configAcBc.MaxManualEntryPercentage > 0 && tonePoint != null)
                    {
                        flagMasking =
                            ManualEntryAudioTrailFinder.Validate(ear,
                                                                 trail,
                                                                 frequencyPoint.Frequency,
                                                                 Audiotrail.Interface.TestMode.Search,
                                                                 trailTransducer);
                    }

                    // Sets the warning when the point's status is Cant, Dont or Nr, but only when
                    // that percentage limit is enabled.
                    if (configAcBc.MaxCntDntNrPercentage > 0 && tonePoint != null)

                    {
                        cdntrwarningpoint = (tonePoint.Status == TPointStatus.Cant
                                             || tonePoint.Status == TPointStatus.Dont
                                             || tonePoint.Status == TPointStatus.Nr);
                    }
                }
                else
                {
                    // A frequency that is unsupported or unselected skips every check: all three
                    // statuses are NotSupported and both flags stay false.
                    measureStatePoint = ThresholdMeasuredStatus.NotSupported;
                    maskingStatePoint = ThresholdMaskingStatus.NotSupported;
                    hwlState = ThresholdHwlStatus.NotSupported;
                }

                var result = new ThresholdFrequencyPointResult(frequencyPoint.Frequency,
                                                               measureStatePoint,
                                                               maskingStatePoint,
                                                               hwlState,
                                                               flagMasking,
                                                               transducerStatus,
                                                               cdntrwarningpoint);
                thrResult.Add(result);
            }

            return thrResult;
        }

        /// <summary>
        /// A null point gives NotSelected; any other point is mapped through Convert.
        /// </summary>
        private static ThresholdHwlStatus ExctractHwlState(ITonePointWithHwlState point)
        {
            if (point == null)
            {
                return ThresholdHwlStatus.NotSelected;
            }

            return Convert(point.HughsonWestLakeState);
        }

        /// <summary>
        /// Maps each completed lower or upper outcome to the matching ThresholdHwlStatus value;
        /// NotCompleted and any state not listed both give Invalid.
        /// </summary>
        public static ThresholdHwlStatus Convert(HughsonWestLakeState hughsonWestLakeState)
        {
            switch (hughsonWestLakeState)
            {
                case HughsonWestLakeState.CompletedExtendedLower:
                    return ThresholdHwlStatus.Lower_extended;
                case HughsonWestLakeState.CompletedExtendedUpper:
                    return ThresholdHwlStatus.Upper_extended;
                case HughsonWestLakeState.CompletedMaxLevelLower:
                    return ThresholdHwlStatus.Lower_max_level;
                case HughsonWestLakeState.CompletedMaxLevelUpper:
                    return ThresholdHwlStatus.Upper_max_level;
                case HughsonWestLakeState.CompletedRangeLower:
                    return ThresholdHwlStatus.Lower_range;
                case HughsonWestLakeState.CompletedRangeUpper:
                    return ThresholdHwlStatus.Upper_range;
                case HughsonWestLakeState.Aborted:
                    return ThresholdHwlStatus.Aborted;
                case HughsonWestLakeState.NotCompleted:
                    return ThresholdHwlStatus.Invalid;
                default:
                    return ThresholdHwlStatus.Invalid;
            }
        }

        /// <summary>
        /// Returns Ok only for a point that exists and is not undefined; a null or undefined point
        /// gives Missing.
        /// </summary>
        private ThresholdMeasuredStatus Validate(ITonePoint tonePoint)
        {
            if (tonePoint != null && !tonePoint.IsUndefined)
            {
                return ThresholdMeasuredStatus.Ok;
            }
            return ThresholdMeasuredStatus.Missing;
        }

        /// <summary>
        /// Returns true only when the tone point is defined, both AC points and the masking levels
        /// are present, and the larger absolute difference between the tone level and either AC
        /// level does not exceed the air-bone gap.
        /// </summary>
        private bool EvaluateMeasuredStatus(ITonePoint tonePoint,
                                            ITonePoint acTEPoint,
                                            ITonePoint acNTEPoint,
                                            Data.Configuration.MaskingAssistantLevels maskingAssistantLevels)
        {
            if (tonePoint != null
                && !tonePoint.IsUndefined
                && acTEPoint != null
                && acNTEPoint != null
                && maskingAssistantLevels != null)
            {
                // Example: a criterion of 150 gives a gap of 15. With tone 30, test-ear AC 40 and
                // non-test-ear AC 25, the differences are 10 and 5. The larger one, 10, is within
                // 15, so the method returns true.
                var airBoneGap = maskingAssistantLevels.AirBoneGabMaskingCriterion / 10;

                var differenceAcTeBcToneAcTe = Math.Abs(tonePoint.Intensity1dB - acTEPoint.Intensity1dB);

                var differenceAcTeBcToneAcNte = Math.Abs(tonePoint.Intensity1dB - acNTEPoint.Intensity1dB);

                var diffValue = differenceAcTeBcToneAcTe > differenceAcTeBcToneAcNte
                                    ? differenceAcTeBcToneAcTe
                                    : differenceAcTeBcToneAcNte;

                // The comparison is inclusive, so a difference exactly equal to the gap still
                // returns true.
                if (diffValue <= airBoneGap)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new list in input order. Each unselected entry whose InterOctaveLevel is not
        /// int.MaxValue is replaced by a required entry when the levels measured at its previous
        /// and next configured frequencies differ by at least InterOctaveLevel * 10; every other
        /// entry passes through unchanged.
        /// </summary>
        private IEnumerable<ThresholdFrequencyPointConfiguration> ValidateInteroctaveAndCalcRequirements(
            IEnumerable<ITonePoint> toneCurves,
            IEnumerable<ThresholdFrequencyPointConfiguration> requiredToneConfigurations)
        {
            var requiredTones = new List<ThresholdFrequencyPointConfiguration>();

            foreach (var currentRequiredToneThrConfiguration in requiredToneConfigurations)
            {
                // Entries whose InterOctaveLevel equals int.MaxValue are never promoted.
                if (!currentRequiredToneThrConfiguration.Selected
                    && currentRequiredToneThrConfiguration.InterOctaveLevel != int.MaxValue)
                {
                    // WithContext supplies the entry's Previous and Next neighbours in list order.
                    // Single requires exactly one entry with this frequency and throws otherwise.
                    var innerResult =
                        requiredToneConfigurations.WithContext().Single(i => i.Current.Frequency == currentRequiredToneThrConfiguration.Frequency);

                    // Neighbour levels are read from Intensity1 on the tone curve; if either
                    // neighbour has no point, the entry is kept as configured.
                    var previousTonePoint = toneCurves?.FirstOrDefault(x => x.Freq1 == innerResult.Previous.Frequency);
                    var nextTonePoint = toneCurves?.FirstOrDefault(x => x.Freq1 == innerResult.Next.Frequency);

                    // Example: InterOctaveLevel 2 sets the threshold at 20. Neighbour levels 300
                    // and 330 differ by 30 and promote the entry, while 300 and 310 differ by only
                    // 10 and do not.
                    if (previousTonePoint != null
                        && nextTonePoint != null
                        && Math.Abs(previousTonePoint.Intensity1 - nextTonePoint.Intensity1)
                        >= currentRequiredToneThrConfiguration.InterOctaveLevel * 10)
                    {
                        // The replacement keeps the frequency and InterOctaveLevel, sets two flags
                        // to true, and takes MaskingSelected and HughsonWestlakeSelected from the
                        // previous frequency's entry.
                        var temp = new ThresholdFrequencyPointConfiguration(currentRequiredToneThrConfiguration.Frequency,
                                                                            true,
                                                                            innerResult.Previous.MaskingSelected,
                                                                            innerResult.Previous.HughsonWestlakeSelected,
                                                                            true,
                                                                            currentRequiredToneThrConfiguration.InterOctaveLevel);
                        requiredTones.Add(temp);
                        // The continue prevents the original entry from also being added.
                        continue;
                    }
                }

                requiredTones.Add(currentRequiredToneThrConfiguration);
            }

            return requiredTones;
        }
    }
}
