/*
 * Carries the evaluation outcome per point and per ear. Each point class adds its own status
 * fields to the shared manual-entry and could-not/did-not/no-response flags and messages.
 * ToneValidator builds the tone point lists, fills the messages when a usage limit is exceeded,
 * and packs the lists with their four statuses into ToneDataRequirementsResult. Speech results
 * receive their statuses at construction, while tone results get theirs afterwards through
 * setters. AudDataRequirementsResult groups the tone results of both ears by ear.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;

namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface
{
    // The results of evaluating a session against the required measurements (423 validators)

    /// <summary>What every evaluated point tells beside its own status: manual entry and could-not/did-not test/no-response use.</summary>
    public abstract class PointResultBase
    {
        /// <summary>
        /// Set only by derived constructors; SpeechTestPointResult never sets it, so speech results
        /// keep 0.
        /// </summary>
        public int Frequency { get; protected set; }
        /// <summary>
        /// The constructors of derived classes take the starting values of these flags. The usage
        /// checks count only measured points that carry them.
        /// </summary>
        public bool IsEntryManual { get; set; }
        public bool IsCntDntNrPoint { get; set; }
        /// <summary>
        /// Stays null unless a usage check finds the limit exceeded; it then holds the formatted
        /// message for points with the matching flag.
        /// </summary>
        public string ManualEntryExceededMessage { get; set; }
        public string CntDntNrUsageExceededMessage { get; set; }
    }

    /// <summary>A required air or bone threshold at one frequency.</summary>
    public class ThresholdFrequencyPointResult : PointResultBase
    {
        /// <summary>
        /// isEntryManual comes before transducerStatus and isCntDntNrPoint comes last. Positional
        /// calls that swap the two booleans still compile.
        /// </summary>
        public ThresholdFrequencyPointResult(int frequency, ThresholdMeasuredStatus measuredStatus, ThresholdMaskingStatus maskingStatus,
                                             ThresholdHwlStatus hwStatus, bool isEntryManual, ThresholdTransducerStatus transducerStatus,
                                             bool isCntDntNrPoint)
        {
            Frequency = frequency;
            MeasuredStatus = measuredStatus;
            MaskingStatus = maskingStatus;
            HWStatus = hwStatus;
            IsEntryManual = isEntryManual;
            TransducerStatus = transducerStatus;
            IsCntDntNrPoint = isCntDntNrPoint;
        }

        public ThresholdMeasuredStatus MeasuredStatus { get; set; }
        public ThresholdMaskingStatus MaskingStatus { get; set; }
        public ThresholdHwlStatus HWStatus { get; set; }
        /// <summary>
        /// The constructor does not set IsMeasuredDueToSmallABGap, so it stays false until
        /// assigned.
        /// </summary>
        public ThresholdTransducerStatus TransducerStatus { get; set; }
        /// <summary>Bone measured on this ear only because the air-bone gap of the other ear is small.</summary>
        public bool IsMeasuredDueToSmallABGap { get; set; }
    }

    /// <summary>A required discomfort level at one frequency.</summary>
    public class UclFrequencyPointResult : PointResultBase
    {
        /// <summary>
        /// All properties can be changed afterwards. An AssesmentStatus of NotAccepted makes
        /// ToneValidator report the UCL requirements as NotAccepted.
        /// </summary>
        public UclFrequencyPointResult(int frequency, UclMeasuredStatus measuredStatus, PureToneAssesmentStatus assesmentStatus,
                                       UclError error, bool isEntryManual, bool isCntDntNrPoint)
        {
            Frequency = frequency;
            MeasuredStatus = measuredStatus;
            AssesmentStatus = assesmentStatus;
            Error = error;
            IsEntryManual = isEntryManual;
            IsCntDntNrPoint = isCntDntNrPoint;
        }

        public UclMeasuredStatus MeasuredStatus { get; set; }
        public PureToneAssesmentStatus AssesmentStatus { get; set; }
        public UclError Error { get; set; }
    }

    /// <summary>A required most comfortable level at one frequency.</summary>
    public class MclFrequencyPointResult : PointResultBase
    {
        /// <summary>
        /// Whether the point was measured is its only status; ToneValidator creates these with Ok,
        /// Missing or NotSupported.
        /// </summary>
        public MclFrequencyPointResult(int frequency, MclMeasuredStatus measuredStatus, bool isEntryManual, bool isCntDntNrPoint)
        {
            Frequency = frequency;
            MeasuredStatus = measuredStatus;
            IsEntryManual = isEntryManual;
            IsCntDntNrPoint = isCntDntNrPoint;
        }

        public MclMeasuredStatus MeasuredStatus { get; set; }
    }

    /// <summary>A required speech test of one ear and route.</summary>
    public class SpeechTestPointResult : PointResultBase
    {
        /// <summary>
        /// Masking, level, word list and transducer statuses start at their enum defaults and are
        /// set afterwards.
        /// </summary>
        public SpeechTestPointResult(SpeechMeasType testType, ThresholdMeasuredStatus measuredStatus)
        {
            TestType = testType;
            MeasuredStatus = measuredStatus;
        }

        /// <summary>
        /// Fixed at construction, while the measured status can change later.
        /// </summary>
        public SpeechMeasType TestType { get; private set; }
        public ThresholdMeasuredStatus MeasuredStatus { get; set; }
        public ThresholdMaskingStatus MaskingStatus { get; set; }
        public SpeechLevelStatus LevelStatus { get; set; }
        public SpeechWordlistTypeStatus WordlistTypeStatus { get; set; }
        public ThresholdTransducerStatus TransducerStatus { get; set; }

        /// <summary>Measured with masking, level and word list all accepted, or accepted by the user.</summary>
        public bool PointAccepted
        {
            get
            {
                // UserConfirmedAccepted wins whatever the other statuses are. Otherwise all four
                // conditions must hold. For example, Measured with masking NotSupported, level
                // None and word list None is accepted, while the same point with any other level
                // status is not. TransducerStatus plays no part.
                return MeasuredStatus == ThresholdMeasuredStatus.UserConfirmedAccepted
                       || (MeasuredStatus == ThresholdMeasuredStatus.Measured
                           && (MaskingStatus == ThresholdMaskingStatus.Accepted || MaskingStatus == ThresholdMaskingStatus.Ok || MaskingStatus == ThresholdMaskingStatus.NotSupported)
                           && LevelStatus == SpeechLevelStatus.None
                           && WordlistTypeStatus == SpeechWordlistTypeStatus.None);
            }
        }
    }

    /// <summary>The tone requirement results of one ear.</summary>
    public interface IToneDataRequirementsResult
    {
        IList<ThresholdFrequencyPointResult> RequiredAcFrequencies { get; }
        IList<ThresholdFrequencyPointResult> RequiredBcFrequencies { get; }
        IList<MclFrequencyPointResult> RequiredMclFrequencies { get; }
        IList<UclFrequencyPointResult> RequiredUclFrequencies { get; }

        /// <summary>
        /// These can be set, so the validator fills them after the point lists exist.
        /// </summary>
        RequirementStatus AcRequirementsStatus { get; set; }
        RequirementStatus BcRequirementsStatus { get; set; }
        RequirementStatus MclRequirementsStatus { get; set; }
        RequirementStatus UclRequirementsStatus { get; set; }

        /// <summary>
        /// Each pair belongs to one measurement kind; these flags are kept apart from the point
        /// messages, which GetManualEntryStatus and GetCntDntNrStatus write.
        /// </summary>
        bool AcManualEntryUsageExceeded { get; set; }
        bool AcCntDntNrUsageExceeded { get; set; }
        bool BcManualEntryUsageExceeded { get; set; }
        bool BcCntDntNrUsageExceeded { get; set; }
        bool MclManualEntryUsageExceeded { get; set; }
        bool MclCntDntNrUsageExceeded { get; set; }
        bool UclManualEntryUsageExceeded { get; set; }
        bool UclCntDntNrUsageExceeded { get; set; }
    }

    public class ToneDataRequirementsResult : IToneDataRequirementsResult
    {
        public ToneDataRequirementsResult(IList<ThresholdFrequencyPointResult> ac, IList<ThresholdFrequencyPointResult> bc,
                                          IList<MclFrequencyPointResult> mcl, IList<UclFrequencyPointResult> ucl)
        {
            // Null lists become empty ones, so the lists can be enumerated without null checks.
            RequiredAcFrequencies = ac ?? new List<ThresholdFrequencyPointResult>();
            RequiredBcFrequencies = bc ?? new List<ThresholdFrequencyPointResult>();
            RequiredMclFrequencies = mcl ?? new List<MclFrequencyPointResult>();
            RequiredUclFrequencies = ucl ?? new List<UclFrequencyPointResult>();
        }

        public IList<ThresholdFrequencyPointResult> RequiredAcFrequencies { get; private set; }
        public IList<ThresholdFrequencyPointResult> RequiredBcFrequencies { get; private set; }
        public IList<MclFrequencyPointResult> RequiredMclFrequencies { get; private set; }
        public IList<UclFrequencyPointResult> RequiredUclFrequencies { get; private set; }

        /// <summary>
        /// These hold the enum default until assigned; ToneValidator.Validate sets all four through
        /// an object initializer.
        /// </summary>
        public RequirementStatus AcRequirementsStatus { get; set; }
        public RequirementStatus BcRequirementsStatus { get; set; }
        public RequirementStatus MclRequirementsStatus { get; set; }
        public RequirementStatus UclRequirementsStatus { get; set; }

        /// <summary>
        /// Neither the constructor nor ToneValidator.Validate sets these; they stay false unless a
        /// caller assigns them, for example from GetManualEntryStatus.
        /// </summary>
        public bool AcManualEntryUsageExceeded { get; set; }
        public bool AcCntDntNrUsageExceeded { get; set; }
        public bool BcManualEntryUsageExceeded { get; set; }
        public bool BcCntDntNrUsageExceeded { get; set; }
        public bool MclManualEntryUsageExceeded { get; set; }
        public bool MclCntDntNrUsageExceeded { get; set; }
        public bool UclManualEntryUsageExceeded { get; set; }
        public bool UclCntDntNrUsageExceeded { get; set; }
    }

    /// <summary>The speech requirement results of one ear.</summary>
    public interface ISpeechDataRequirementsResult
    {
        IEnumerable<SpeechTestPointResult> RequiredAcTestTypes { get; }
        IEnumerable<SpeechTestPointResult> RequiredSfTestTypes { get; }

        RequirementStatus AcRequirementsStatus { get; }
        RequirementStatus SfRequirementsStatus { get; }

        bool AcManualEntryUsageExceeded { get; set; }
        bool AcCntDntNrUsageExceeded { get; set; }
        bool SfManualEntryUsageExceeded { get; set; }
        bool SfCntDntNrUsageExceeded { get; set; }
    }

    public class SpeechDataRequirementsResult : ISpeechDataRequirementsResult
    {
        public SpeechDataRequirementsResult(IEnumerable<SpeechTestPointResult> ac, RequirementStatus acStatus,
                                            IEnumerable<SpeechTestPointResult> sf, RequirementStatus sfStatus)
        {
            // Null test lists become empty lists. Unlike the tone result, the two statuses are
            // fixed here and cannot be changed later.
            RequiredAcTestTypes = ac ?? new List<SpeechTestPointResult>();
            AcRequirementsStatus = acStatus;
            RequiredSfTestTypes = sf ?? new List<SpeechTestPointResult>();
            SfRequirementsStatus = sfStatus;
        }

        public IEnumerable<SpeechTestPointResult> RequiredAcTestTypes { get; private set; }
        public IEnumerable<SpeechTestPointResult> RequiredSfTestTypes { get; private set; }
        public RequirementStatus AcRequirementsStatus { get; private set; }
        public RequirementStatus SfRequirementsStatus { get; private set; }

        public bool AcManualEntryUsageExceeded { get; set; }
        public bool AcCntDntNrUsageExceeded { get; set; }
        public bool SfManualEntryUsageExceeded { get; set; }
        public bool SfCntDntNrUsageExceeded { get; set; }
    }

    /// <summary>The tone requirement results of both ears, as a whole-session evaluation hands them on.</summary>
    public class AudDataRequirementsResult
    {
        public AudDataRequirementsResult(Dictionary<Ear, IToneDataRequirementsResult> toneResults)
        {
            // Stored as passed, without a null check or copy, so changes to the caller's
            // dictionary show through.
            ToneResults = toneResults;
        }

        public Dictionary<Ear, IToneDataRequirementsResult> ToneResults { get; private set; }
    }
}
