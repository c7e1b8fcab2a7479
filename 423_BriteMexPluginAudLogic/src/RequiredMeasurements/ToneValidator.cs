/*
 * Rates one ear's tone audiograms against the configured requirements. Validate takes from the
 * audiogram list the air, bone, MCL and UCL curves of that ear and the air curve of the other ear.
 * It passes them, with the trail marks and Hughson-Westlake results, to the threshold and
 * discomfort validators, and builds the MCL results itself. GetStatus then reduces every point
 * list to one RequirementStatus. ToneValidationContraBcStatus is the only state kept between
 * calls. The manual-entry and could-not/did-not/no-response checks are separate public calls that
 * run on the finished point lists.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.AudioTrailFinder;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.HughsonWestlakeValidator;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;
using IxbeVel.RequiredMeasurements.Interface.Aud;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    /// <summary>
    /// Evaluates the tone audiograms of one ear against the tone requirements: air and bone
    /// thresholds (ToneThrValidator), most comfortable levels and discomfort levels
    /// (ToneUclValidator). One validator serves both ears, so it collects the bone frequencies
    /// whose status the other ear decides (ToneValidationContraBcStatus).
    /// </summary>
    public class ToneValidator
    {
        private readonly MaskingAssistantLevels _maskingAssistantLevels;
        private readonly ToneThrValidator _thrValidator = new ToneThrValidator();
        private readonly ToneUclValidator _uclValidator = new ToneUclValidator();

        public ToneValidator(MaskingAssistantLevels maskingAssistantLevels)
        {
            _maskingAssistantLevels = maskingAssistantLevels;
            // Created once and never cleared here. The bone validation of the second ear therefore
            // sees whatever entries the first ear's call left behind, and a fresh ToneValidator
            // starts both ears from scratch.
            ToneValidationContraBcStatus = new Dictionary<int, RightLeft>();
        }

        /// <summary>Bone frequencies measured on one ear only because of a small air-bone gap, with the ear whose result takes the other's status.</summary>
        public Dictionary<int, RightLeft> ToneValidationContraBcStatus { get; private set; }

        public IToneDataRequirementsResult Validate(SortedList<IMeasCond, ToneAudiogramData> audiograms, ITrail trail, ToneDataConfiguration configuration, RightLeft ear)
        {
            // A null trail or null marks give an empty array, so the Hughson-Westlake,
            // manual-entry and other trail checks run on no marks instead of failing.
            ITrailMark[] marks = trail?.Marks?.ToArray() ?? new ITrailMark[0];
            RightLeft otherEar = ear == RightLeft.Left ? RightLeft.Right : RightLeft.Left;

            // Each curve is null when the audiograms list is null or has no audiogram for that
            // output and measurement type, and the validators receive that null as it is.
            var acTestEar = Points(audiograms, CreateKey(Air(ear), ToneMeasurementType.Threshold));
            var acNonTestEar = Points(audiograms, CreateKey(Air(otherEar), ToneMeasurementType.Threshold));
            var bcTestEar = Points(audiograms, CreateKey(Bone(ear), ToneMeasurementType.Threshold));
            var mclTestEar = Points(audiograms, CreateKey(Air(ear), ToneMeasurementType.MCL));
            var uclTestEar = Points(audiograms, CreateKey(Air(ear), ToneMeasurementType.UCL));

            // For air, the test-ear curve is passed both as the measured curve and as the air
            // reference. A new empty dictionary takes the contra bone role, so no cross-ear state
            // reaches the air results.
            var ac = _thrValidator.Validate(ear, acTestEar, acTestEar, acNonTestEar,
                                            HughsonWestlakeTrailValidator.Validate(ear, marks, Transducer.Air),
                                            configuration?.AcConfig, marks, new Dictionary<int, RightLeft>(), Transducer.Air);
            // Bone results are judged against both this ear's and the other ear's air curves. They
            // receive the shared contra dictionary and the masking assistant levels, which no
            // other check here gets.
            var bc = _thrValidator.Validate(ear, bcTestEar, acTestEar, acNonTestEar,
                                            HughsonWestlakeTrailValidator.Validate(ear, marks, Transducer.Bone),
                                            configuration?.BcConfig, marks, ToneValidationContraBcStatus, Transducer.Bone,
                                            maskingAssistantLevels: _maskingAssistantLevels);
            var mcl = ValidateMcl(ear, mclTestEar, configuration?.MclConfig, marks);
            var ucl = _uclValidator.Validate(ear, uclTestEar, acTestEar, mclTestEar, configuration?.UclConfig, marks, Transducer.Air);

            // MCL status never reports NotAccepted because its not-accepted test is always false.
            // UCL reports NotAccepted when a required point's assessment is NotAccepted. The
            // usage-exceeded flags of the result are not set here and stay false.
            return new ToneDataRequirementsResult(ac, bc, mcl, ucl)
            {
                AcRequirementsStatus = GetThresholdRequirementStatus(ac),
                BcRequirementsStatus = GetThresholdRequirementStatus(bc),
                MclRequirementsStatus = GetStatus(mcl, p => p.MeasuredStatus == MclMeasuredStatus.NotSupported, p => p.MeasuredStatus == MclMeasuredStatus.Missing, p => false),
                UclRequirementsStatus = GetStatus(ucl, p => p.MeasuredStatus == UclMeasuredStatus.NotSupported, p => p.MeasuredStatus == UclMeasuredStatus.Missing,
                                                  p => p.AssesmentStatus == PureToneAssesmentStatus.NotAccepted)
            };
        }

        /// <summary>
        /// Nothing required: Accepted. Every required point missing: Missing. A point with aborted
        /// or wrong masking, an invalid or aborted Hughson-Westlake run or a refused transducer:
        /// NotAccepted. Some points missing: NotEnough. Else Accepted.
        /// </summary>
        public RequirementStatus GetThresholdRequirementStatus(IList<ThresholdFrequencyPointResult> points)
        {
            return GetStatus(points,
                             p => p.MeasuredStatus == ThresholdMeasuredStatus.NotSupported,
                             p => p.MeasuredStatus == ThresholdMeasuredStatus.Missing,
                             p => p.MaskingStatus == ThresholdMaskingStatus.Aborted
                                  || p.MaskingStatus == ThresholdMaskingStatus.MaskingLevelTooLow
                                  || p.MaskingStatus == ThresholdMaskingStatus.MaskingLevelTooHigh
                                  || p.HWStatus == ThresholdHwlStatus.Invalid
                                  || p.HWStatus == ThresholdHwlStatus.Aborted
                                  || p.TransducerStatus == ThresholdTransducerStatus.Not_Accepted
                                  || p.TransducerStatus == ThresholdTransducerStatus.Occlusion_Ucl_Exceeded
                                  || p.TransducerStatus == ThresholdTransducerStatus.WrongModel
                                  || p.TransducerStatus == ThresholdTransducerStatus.WrongSerialNo);
        }

        /// <summary>True when more than maxPercentage percent of the measured points were entered by hand; those points get the message.</summary>
        public bool GetManualEntryStatus<T>(double maxPercentage, IEnumerable<T> points) where T : PointResultBase
        {
            // Only points that IsMeasured accepts are counted, so missing or unsupported points
            // neither raise nor lower the share. Example: with 8 measured points and 1 entered by
            // hand the share is 12.5 percent; with a limit of 10 the method returns true and
            // writes 10 and the rounded 13 into that one point's message.
            var counted = points.Where(IsMeasured).ToList();
            double percentage = Percentage(counted.Count(p => p.IsEntryManual), counted.Count);
            // The limit is exclusive: a share exactly equal to maxPercentage returns false, and so
            // does an empty list, whose share is 0. Returning here leaves every message property
            // as it was.
            if (percentage <= maxPercentage)
                return false;
            foreach (var point in counted.Where(p => p.IsEntryManual))
                point.ManualEntryExceededMessage = string.Format(CultureInfo.InvariantCulture, StringResource.ManualEntryExceeded, maxPercentage, System.Math.Round(percentage, System.MidpointRounding.AwayFromZero));
            return true;
        }

        /// <summary>True when more than maxPercentage percent of the measured points are could-not/did-not test or no-response; those points get the message.</summary>
        public bool GetCntDntNrStatus<T>(double maxPercentage, IEnumerable<T> points) where T : PointResultBase
        {
            var counted = points.Where(IsMeasured).ToList();
            // Follows the same rule as the manual-entry check but counts IsCntDntNrPoint: 4 of 10
            // measured points give 40 percent, which exceeds a limit of 30 and tags those 4
            // points.
            double percentage = Percentage(counted.Count(p => p.IsCntDntNrPoint), counted.Count);
            if (percentage <= maxPercentage)
                return false;
            foreach (var point in counted.Where(p => p.IsCntDntNrPoint))
                point.CntDntNrUsageExceededMessage = string.Format(CultureInfo.InvariantCulture, StringResource.CntDntNrLimitExceeded, maxPercentage, System.Math.Round(percentage, System.MidpointRounding.AwayFromZero));
            return true;
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue leaves the out value at its
        /// default. The SortedList finds the entry through its key comparison, so a key from
        /// CreateKey must compare equal to the stored condition.
        /// </summary>
        public static ToneAudiogramData TryGetAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList, IMeasCond key)
        {
            ToneAudiogramData audiogram;
            toneAudList.TryGetValue(key, out audiogram);
            return audiogram;
        }

        public static IMeasCond CreateKey(TSignalOutput signalOutput, ToneMeasurementType toneMeasurementType)
        {
            // The constructor takes the measurement type first and the output second, the reverse
            // of this method's parameters.
            return new MeasCond(toneMeasurementType, signalOutput);
        }

        private IList<MclFrequencyPointResult> ValidateMcl(RightLeft ear, IEnumerable<ITonePoint> mclCurve, MclConfig config, ITrailMark[] marks)
        {
            var result = new List<MclFrequencyPointResult>();
            // Without a configuration or frequency list nothing is required, and the empty list
            // makes the MCL status Accepted.
            if (config?.Frequencies == null)
                return result;

            foreach (var frequencyPoint in config.Frequencies)
            {
                // Frequencies that are unsupported or not selected get a NotSupported result with
                // both flags false. GetStatus skips them and IsMeasured does not count them.
                if (!frequencyPoint.Supported || !frequencyPoint.Selected)
                {
                    result.Add(new MclFrequencyPointResult(frequencyPoint.Frequency, MclMeasuredStatus.NotSupported, false, false));
                    continue;
                }

                var tonePoint = mclCurve?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency);
                bool measured = tonePoint != null && !tonePoint.IsUndefined;
                // The trail is searched only when a manual-entry limit is set and a point exists,
                // so a zero limit leaves every point unflagged. A point that is present but
                // undefined can still be flagged, but as Missing it is not counted by
                // GetManualEntryStatus.
                bool manual = config.MaxManualEntryPercentage > 0 && tonePoint != null
                              && ManualEntryAudioTrailFinder.Validate(ear, marks, frequencyPoint.Frequency, TestMode.Search, Transducer.Air);
                bool cntDntNr = config.MaxCntDntNrPercentage > 0 && tonePoint != null
                                && (tonePoint.Status == TPointStatus.Cant || tonePoint.Status == TPointStatus.Dont || tonePoint.Status == TPointStatus.Nr);
                result.Add(new MclFrequencyPointResult(frequencyPoint.Frequency, measured ? MclMeasuredStatus.Ok : MclMeasuredStatus.Missing, manual, cntDntNr));
            }
            return result;
        }

        private static RequirementStatus GetStatus<T>(IEnumerable<T> points, System.Func<T, bool> notRequired, System.Func<T, bool> missing, System.Func<T, bool> notAccepted)
        {
            // The order of the checks sets the priority. Example: of three required points, one
            // missing and one with aborted masking gives NotAccepted; the same with clean masking
            // gives NotEnough; all three missing gives Missing, even if one also matches the
            // not-accepted test.
            var required = points.Where(p => !notRequired(p)).ToList();
            if (required.Count == 0)
                return RequirementStatus.Accepted;
            if (required.All(missing))
                return RequirementStatus.Missing;
            if (required.Any(notAccepted))
                return RequirementStatus.NotAccepted;
            if (required.Any(missing))
                return RequirementStatus.NotEnough;
            return RequirementStatus.Accepted;
        }

        private static bool IsMeasured(PointResultBase point)
        {
            var thr = point as ThresholdFrequencyPointResult;
            if (thr != null)
                return thr.MeasuredStatus == ThresholdMeasuredStatus.Ok || thr.MeasuredStatus == ThresholdMeasuredStatus.Measured;
            var ucl = point as UclFrequencyPointResult;
            if (ucl != null)
                return ucl.MeasuredStatus == UclMeasuredStatus.Ok || ucl.MeasuredStatus == UclMeasuredStatus.Measured || ucl.MeasuredStatus == UclMeasuredStatus.Inserted;
            var mcl = point as MclFrequencyPointResult;
            if (mcl != null)
                return mcl.MeasuredStatus == MclMeasuredStatus.Ok || mcl.MeasuredStatus == MclMeasuredStatus.Measured || mcl.MeasuredStatus == MclMeasuredStatus.Inserted;
            return false;
        }

        private static double Percentage(int part, int total)
        {
            // A zero total gives 0 percent instead of NaN, so an empty list never exceeds a limit.
            return total == 0 ? 0 : part * 100.0 / total;
        }

        private static IList<ITonePoint> Points(SortedList<IMeasCond, ToneAudiogramData> audiograms, IMeasCond key)
        {
            var audiogram = audiograms == null ? null : TryGetAudiogram(audiograms, key);
            return audiogram == null ? null : audiogram.Curve.Values.Cast<ITonePoint>().ToList();
        }

        private static TSignalOutput Air(RightLeft ear)
        {
            return ear == RightLeft.Left ? TSignalOutput.AirLeft : TSignalOutput.AirRight;
        }

        private static TSignalOutput Bone(RightLeft ear)
        {
            return ear == RightLeft.Left ? TSignalOutput.BoneLeft : TSignalOutput.BoneRight;
        }
    }
}
