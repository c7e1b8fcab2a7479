/*
 * Checks one ear's speech audiometry against the configured requirements, separately for air and
 * free-field measurements. Validate picks that ear's unaided, non-binaural speech measurements and
 * the matching ones from the opposite side, and looks up the tone audiograms they need. It passes
 * them to the speech test validator and, when the configuration asks for it, to the effective
 * masking check. It then reduces each per-point result list to one requirement status. The two
 * public helpers work on such lists afterwards: they compare the share of manual-entry or CntDntNr
 * points with a configured maximum and put a message on those points when the maximum is exceeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;
using IxbeVel.RequiredMeasurements.Interface.Aud;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    public class SpeechValidator
    {
        /// <summary>
        /// Builds the per-point speech results for one transducer path.
        /// </summary>
        private readonly SpeechTestValidator _speechTestValidator;
        private readonly MaskingAssistantLevels _maskingAssistantLevels;
        /// <summary>
        /// Runs a follow-up masking check on results that already exist.
        /// </summary>
        private readonly EffectiveMaskingValidator _effectiveMaskingValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechValidator"/> class.
        /// </summary>
        /// <param name="maskingAssistantLevels">The masking assistant levels.</param>
        public SpeechValidator(MaskingAssistantLevels maskingAssistantLevels)
        {
            _maskingAssistantLevels = maskingAssistantLevels;
            _speechTestValidator = new SpeechTestValidator();
            _effectiveMaskingValidator = new EffectiveMaskingValidator();
        }

        /// <summary>
        /// Validates the specified speech measurements.
        /// </summary>
        /// <param name="speechMeasurements">The speech measurements.</param>
        /// <param name="ear">The ear (right 0 or left 1).</param>
        /// <param name="speechDataConfiguration">The speech data configuration.</param>
        /// <param name="toneAudList">Tone measurements.</param>
        /// <param name="ptaInfo">The PTA information.</param>
        /// <returns><see cref="SpeechDataRequirementsResult"/></returns>
        public SpeechDataRequirementsResult Validate(IList<SpeechMeasurement> speechMeasurements, SortedList<IMeasCond, ToneAudiogramData> toneAudList,
            SpeechDataConfiguration speechDataConfiguration, RightLeft ear, PtaInfo ptaInfo, ITrail trail, IPtaDetails ptaDetails, bool isAbGapDependentChecked = false)
        {
            IEnumerable<SpeechTestPointResult> resultAc = new List<SpeechTestPointResult>();
            IEnumerable<SpeechTestPointResult> resultSf = new List<SpeechTestPointResult>();
            // All three audiograms are null when toneAudList is null. acSignalRight always holds
            // the tested ear's AC audiogram and acSignalLeft the opposite ear's. For example, with
            // ear Left, acSignalLeft is keyed on the Right output and acSignalRight on the Left
            // output.
            var acSignalLeft = toneAudList == null ? null : ToneValidator.TryGetAudiogram(toneAudList, ToneValidator.CreateKey(ear == RightLeft.Left ? TSignalOutput.Right : TSignalOutput.Left, ToneMeasurementType.AC));
            var acSignalRight = toneAudList == null ? null : ToneValidator.TryGetAudiogram(toneAudList, ToneValidator.CreateKey(ear == RightLeft.Left ? TSignalOutput.Left : TSignalOutput.Right, ToneMeasurementType.AC));
            // Looked up with the opposite side's masking output and the AC measurement type.
            var bcThreshold = toneAudList == null ? null : ToneValidator.TryGetAudiogram(toneAudList, ToneValidator.CreateKey(ear == RightLeft.Left ? TSignalOutput.Mask_Right : TSignalOutput.Mask_Left, ToneMeasurementType.AC));

            // Keeps only unaided (Aiding 0), non-true-binaural air measurements on the tested
            // side. A null speechMeasurements leaves all four lists null, which sends both
            // branches below to their no-data calls.
            var speechMeasSameCond = speechMeasurements == null ? null : speechMeasurements.Where(x => !x.MeasCond.IsTrueBinaural() && x.Aiding == 0 && ((ear == RightLeft.Left && x.MeasCond.IsAir() && x.MeasCond.IsLeft()) || (ear == RightLeft.Right && x.MeasCond.IsAir() && x.MeasCond.IsRight()))).ToList();
            // Same filter with the side flipped, giving the opposite side's air measurements.
            var bcMesSameCond = speechMeasurements == null ? null : speechMeasurements.Where(x => !x.MeasCond.IsTrueBinaural() && x.Aiding == 0 && ((ear == RightLeft.Left && x.MeasCond.IsAir() && x.MeasCond.IsRight()) || (ear == RightLeft.Right && x.MeasCond.IsAir() && x.MeasCond.IsLeft()))).ToList();

            // Free-field counterparts of the two air lists, filtered in the same way.
            var speechMeasSameCondSf = speechMeasurements == null ? null : speechMeasurements.Where(x => !x.MeasCond.IsTrueBinaural() && x.Aiding == 0 && ((ear == RightLeft.Left && x.MeasCond.IsFreeField() && x.MeasCond.IsLeft()) || (ear == RightLeft.Right && x.MeasCond.IsFreeField() && x.MeasCond.IsRight()))).ToList();
            var bcMesSameCondSf = speechMeasurements == null ? null : speechMeasurements.Where(x => !x.MeasCond.IsTrueBinaural() && x.Aiding == 0 && ((ear == RightLeft.Left && x.MeasCond.IsFreeField() && x.MeasCond.IsRight()) || (ear == RightLeft.Right && x.MeasCond.IsFreeField() && x.MeasCond.IsLeft()))).ToList();

            if (speechMeasSameCond != null && speechMeasSameCond.Any())
            {
                // The true argument marks the air path. speechDataConfiguration and ptaInfo are
                // dereferenced here without a null check, so both must be non-null.
                resultAc = _speechTestValidator.Validate(speechMeasSameCond, bcMesSameCond, acSignalLeft, acSignalRight,
                    speechDataConfiguration.Ac, ear == RightLeft.Left ? ptaInfo.LeftAc : ptaInfo.RightAc, trail, ptaDetails, ear, true, isAbGapDependentChecked);

                if (speechDataConfiguration.Ac != null && speechDataConfiguration.Ac.EffectiveMaskingSelected)
                {
                    // Runs only after resultAc exists and only when the AC configuration selects
                    // effective masking. Its return value is ignored, so any effect must come
                    // through the result objects passed in.
                    _effectiveMaskingValidator.Validate(resultAc, speechMeasSameCond, bcMesSameCond, bcThreshold, acSignalRight, acSignalLeft, ear);
                }
            }
            else
            {
                // With no air measurement for the ear, the validator is still called with no data.
                // This way the AC result comes from the configured requirements instead of staying
                // an empty list.
                resultAc = _speechTestValidator.Validate(null, null, null, null,
                   speechDataConfiguration.Ac, ear == RightLeft.Left ? ptaInfo.LeftAc : ptaInfo.RightAc, trail, ptaDetails, ear, true, isAbGapDependentChecked);
            }

            if (speechMeasSameCondSf != null && speechMeasSameCondSf.Any())
            {
                // Free field uses the same AC PTA value of the ear as the air path, and passes
                // false where the air path passes true.
                resultSf = _speechTestValidator.Validate(speechMeasSameCondSf, bcMesSameCondSf, acSignalLeft, acSignalRight,
                    speechDataConfiguration.Sf, ear == RightLeft.Left ? ptaInfo.LeftAc : ptaInfo.RightAc, trail, ptaDetails, ear, false,  isAbGapDependentChecked);

                if (speechDataConfiguration.Sf != null && speechDataConfiguration.Sf.EffectiveMaskingSelected)
                {
                    _effectiveMaskingValidator.Validate(resultSf, speechMeasSameCondSf, bcMesSameCondSf, bcThreshold, acSignalRight, acSignalLeft, ear);
                }
            }
            else
            {
                resultSf = _speechTestValidator.Validate(null, null, null, null,
                    speechDataConfiguration.Sf, ear == RightLeft.Left ? ptaInfo.LeftAc : ptaInfo.RightAc, trail, ptaDetails, ear, false, isAbGapDependentChecked);
            }

            // Each path's status is derived only from its own point list.
            return new SpeechDataRequirementsResult(resultAc, GetRequirementStatus(resultAc), resultSf, GetRequirementStatus(resultSf));
        }

        /// <summary>
        /// Gets the manual entry exceeded.
        /// </summary>
        /// <param name="speechResult">The speech result.</param>
        /// <param name="speechEvaluation">The speech evaluation.</param>
        /// <returns>Manual entry exceeded</returns>
        public bool GetManualEntryExceeded(IEnumerable<SpeechTestPointResult> speechResult, SpeechEvaluation speechEvaluation)
        {
            // A maximum of zero or below turns the check off, as does a null list or evaluation;
            // in each case the result is false.
            if (speechResult != null && speechEvaluation != null && speechEvaluation.MaxManualEntryPercentage > 0)
            {
                // Manual points are counted over every point whose status is not NotMeasured.
                // Example: 2 manual out of 8 measured gives 25. With no measured points, the
                // double division gives NaN when nothing is manual, so the check is false. It
                // gives infinity when something is manual, so the check is true.
                var percentage = GetPercentage(speechResult.Count(x => x.IsEntryManual), speechResult.Count(x => x.MeasuredStatus != ThresholdMeasuredStatus.NotMeasured));
                // The comparison is strict. With a maximum of 25, exactly 25 percent does not
                // count as exceeded.
                var res = speechEvaluation.MaxManualEntryPercentage < percentage;

                if (res)
                {
                    // Messages are only set, never cleared. A list that is not exceeded keeps any
                    // message it already had.
                    foreach (var resultAc in speechResult)
                    {
                        if (resultAc.IsEntryManual)
                        {
                            // The shown percentage is rounded half away from zero, so 12.5 shows
                            // as 13.
                            resultAc.ManualEntryExceededMessage = string.Format(CultureInfo.InvariantCulture, StringResource.ManualEntryExceeded, speechEvaluation.MaxManualEntryPercentage, Math.Round(percentage, MidpointRounding.AwayFromZero));
                        }
                    }
                }

                return res;
            }

            return false;
        }

        /// <summary> Gets the CntDntNr usage exceeded flag. </summary>
        /// <param name="speechResult"> The speech result. </param>
        /// <param name="speechEvaluation">The speech evaluation.</param>
        /// <returns>True if CntDntNr percentage exceeded a defined threshold, otherwise false.</returns>
        public bool GetCntDntNrUsageExceeded(IEnumerable<SpeechTestPointResult> speechResult, SpeechEvaluation speechEvaluation)
        {
            if (speechResult != null && speechEvaluation != null && speechEvaluation.MaxCntDntNrPercentage > 0)
            {
                // Uses the same measured-point denominator and the same zero-count behaviour as
                // the manual-entry check.
                var percentage = GetPercentage(speechResult.Count(x => x.IsCntDntNrPoint), speechResult.Count(x => x.MeasuredStatus != ThresholdMeasuredStatus.NotMeasured));
                bool res = speechEvaluation.MaxCntDntNrPercentage < percentage;

                if (res)
                {
                    foreach (var resultAc in speechResult)
                    {
                        if (resultAc.IsCntDntNrPoint)
                        {
                            resultAc.CntDntNrUsageExceededMessage = string.Format(CultureInfo.InvariantCulture, StringResource.CntDntNrLimitExceeded, speechEvaluation.MaxCntDntNrPercentage, Math.Round(percentage, MidpointRounding.AwayFromZero));
                        }
                    }
                }

                return res;
            }

            return false;
        }

        /// <summary>
        /// Returns a percentage, not a fraction: 1 of 4 gives 25.
        /// </summary>
        private double GetPercentage(double manualPoints, double totalPoints) => (manualPoints / totalPoints) * 100;
        private RequirementStatus GetRequirementStatus(IEnumerable<SpeechTestPointResult> speechResult)
        {
            // Exceeded wins over every other status, so it is checked first. A measured point
            // counts here if its transducer has the wrong model or serial number. It also counts
            // if it has the combination of masking too low or too high together with a non-None
            // level status and a non-None word-list status.
            if (speechResult.Any(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && (((y.MaskingStatus == ThresholdMaskingStatus.MaskingLevelTooLow || y.MaskingStatus == ThresholdMaskingStatus.MaskingLevelTooHigh) && y.LevelStatus != SpeechLevelStatus.None && y.WordlistTypeStatus != SpeechWordlistTypeStatus.None) || y.TransducerStatus == ThresholdTransducerStatus.WrongModel || y.TransducerStatus == ThresholdTransducerStatus.WrongSerialNo)))
            {
                return RequirementStatus.Exceeded;
            }

            // All returns true on an empty list, so a path with no points is reported as Ok.
            if (speechResult.All(x => x.PointAccepted))
            {
                return RequirementStatus.Ok;
            }

            // Reached only when some point is not accepted. If every point is either unmeasured or
            // confirmed by the user, the path counts as not measured.
            if (speechResult.All(y => y.MeasuredStatus == ThresholdMeasuredStatus.NotMeasured || y.MeasuredStatus == ThresholdMeasuredStatus.UserConfirmedAccepted))
            {
                return RequirementStatus.NotMeasured;
            }

            // Any other mix, such as a measured point that was not accepted, gives NotEnough.
            return RequirementStatus.NotEnough;
        }
    }
}
