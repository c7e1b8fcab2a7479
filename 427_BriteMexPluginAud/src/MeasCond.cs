/*
 * Holds the measurement condition of an audiometer curve as mostly nullable values, so one type
 * serves both as a full condition and as a partial delta in which null means "not set".
 * Constructors either fill every value from the default constants through Initialize or leave
 * everything null. The FromTMeasCond family, Convert and ToTSpeechMeasCond translate to and from
 * the TMeasCond and TSpeechMeasCond records, normalizing signal types, enum values, transducers
 * and outputs on the way. The reflection-based merge, filter and delta methods walk every public
 * read/write property, so null values fall back to another instance. GetHashCode packs condition,
 * first signal output, measurement type, test mode and index into one integer, which Equals uses
 * as a first filter and CompareTo as the sort key. Most explicit IMeasCond members unwrap with
 * Value, so reading an unset value through the interface throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.Text;
using BriteMex.Data.Audiogram;

using HIDescriptorAbbreviation = System.String;
using SpeechDescriptorAbbreviation = System.String;
using UserSpeechDescriptorAbbreviation = System.String;
using AUXParmDescrAbbreviation = System.String;
using TTransDescr = System.String;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using System.Diagnostics;
using System.Reflection;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;
using static BriteMex.Plugin.Aud.MeasCondHelper;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud
// ReSharper disable InconsistentNaming
{
    /// <summary>
    /// By goggling you will be able to find many blogs arguing for amd against whether or not
    /// it is for the class to implement IComparable.
    /// The problem is that it is not possible to implement by deriving from IComparable
    /// or by template methods or the like for C#. This class is used for sorting objects of the class
    /// and consequently it MUST implement IComparable.
    /// </summary>
    [DebuggerDisplay("{DebugString}")]
    public sealed class MeasCond : IComparable<IMeasCond>, IMeasCond, IDeltaMeasCond, ICloneable
    {
        /// <summary>
        /// Initialize applies these defaults, and IsEmpty compares the fields against the same
        /// constants. Changing a default therefore changes both what a fresh instance holds and
        /// which instances count as empty.
        /// </summary>
        private const TdBWeighting dBWeighting1Default = TdBWeighting.dw_NodBWeighting;
        private const TdBWeighting dBWeighting2Default = TdBWeighting.dw_NodBWeighting;
        /// <summary>
        /// Every numeric parameter of the two channels shares the -32767 default. Convert also
        /// writes this same value into the warble fields of the record when a channel's present
        /// type is not WarbleTone.
        /// </summary>
        private const Int16 aMModSize1Default = (System.Int16)(-32767);
        private const Int16 aMModSize2Default = (System.Int16)(-32767);
        private const TAUXParm aUXParm1Default = TAUXParm.ta_NoAUXParm;
        private const TAUXParm aUXParm2Default = TAUXParm.ta_NoAUXParm;
        /// <summary>
        /// The string defaults are empty strings. IsEmpty and PrivateEquals compare them with the
        /// string == operator, so a null string field does not match its empty default.
        /// </summary>
        private const AUXParmDescrAbbreviation aUXParmDescrDefault = "";
        private const THICondition condition1Default = THICondition.hc_NoCondition;
        private const THICondition condition2Default = THICondition.hc_NoCondition;
        private const Int16 fMModSize1Default = (System.Int16)(-32767);
        private const Int16 fMModSize2Default = (System.Int16)(-32767);
        private const HIDescriptorAbbreviation hIDescrDefault = "";
        private const Int16 offTime1Default = (System.Int16)(-32767);
        private const Int16 offTime2Default = (System.Int16)(-32767);
        private const Int16 onTime1Default = (System.Int16)(-32767);
        private const Int16 onTime2Default = (System.Int16)(-32767);
        private const TPresentType presentType1Default = TPresentType.pt_NoPresentType;
        private const TPresentType presentType2Default = TPresentType.pt_NoPresentType;
        private const Int16 pulseDutyCycle1Default = (System.Int16)(-32767);
        private const Int16 pulseDutyCycle2Default = (System.Int16)(-32767);
        private const Int16 pulseModFreq1Default = (System.Int16)(-32767);
        private const Int16 pulseModFreq2Default = (System.Int16)(-32767);
        private const TSignalOutput signalOutput1Default = TSignalOutput.so_NoSignalOutput;
        private const TSignalOutput signalOutput2Default = TSignalOutput.so_NoSignalOutput;
        private const TSignalType signalType1Default = TSignalType.st_NoSignal;
        private const TSignalType signalType2Default = TSignalType.st_NoSignal;
        private const Int16 siSiParm1Default = (System.Int16)(-32767);
        private const Int16 siSiParm2Default = (System.Int16)(-32767);
        private const TSpeechThresholdType speechThresTypeDefault = TSpeechThresholdType.th_Unknown;
        private const TTransCalStand transCalStand1Default = TTransCalStand.tc_NoTransCalStand;
        private const TTransCalStand transCalStand2Default = TTransCalStand.tc_NoTransCalStand;
        private const TTransDescr transDescrDefault = "";
        private const TTransType transType1Default = TTransType.tt_NoTransType;
        private const TTransType transType2Default = TTransType.tt_NoTransType;
        private const Int16 warbleModFreq1Default = (System.Int16)(-32767);
        private const Int16 warbleModFreq2Default = (System.Int16)(-32767);
        private const Int16 warbleModSize1Default = (System.Int16)(-32767);
        private const Int16 warbleModSize2Default = (System.Int16)(-32767);
        private const SpeechDescriptorAbbreviation wordListNameDefault = "";
        /// <summary>
        /// The FromTMeasCond overloads all route to the ten-argument form, which passes
        /// String.Empty for the file selection. Convert never writes FileSelection into the record,
        /// so this value exists only on the MeasCond side.
        /// </summary>
        private const String fileSelectionDefault = "";
        private const AudiometerTestMode testModeDefault = AudiometerTestMode.None;
        private const ToneMeasurementType ToneMeasurementTypeDefault = BriteMex.Plugin.Aud.ToneMeasurementType.Unspecified;
        private const SpeechMeasurementType SpeechMeasurementTypeDefault = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Unspecified;
        /// <summary>
        /// This value doubles as the "no SNR" marker. The indexed FromTMeasCond sets SnrMode.Off
        /// when the incoming SNR equals it, and ToTSpeechMeasCond writes it back whenever the mode
        /// is Off.
        /// </summary>
        private const Int16 SpeechMeasurementSNRinDBDefault = -32767;
        private const SnrMode SpeechMeasurementSnrModeDefault = SnrMode.Off;
        private const SpeechStimulusSource SpeechStimulusSourceSelectionDefault = SpeechStimulusSource.SourceA;
        private const SoundSource SoundSourceSelectionDefault = SoundSource.AudioCD;
        private const bool SeparateSpeechAndNoiseDefault = false;
        private const bool ContPlaybackDefault = true;
        private const bool IncludeBoneConductionDefault = true;
        private const InteroctaveFreqUsages InteroctaveFrequenciesDefault = InteroctaveFreqUsages.UseThemAll;
        /// <summary>
        /// The channel defaults of 1 and 2 equal the channel numbers that the shorter FromTMeasCond
        /// overloads pass to the long overload.
        /// </summary>
        private const Int16 inputChannelNo1Default = 1;
        private const Int16 inputChannelNo2Default = 2;
        /// <summary>
        /// Together with the next two Boolean defaults, these match the false, false, true, false
        /// flags that the shorter FromTMeasCond overloads pass. A converted record with no explicit
        /// flags therefore still counts as default for these four values.
        /// </summary>
        private const Boolean storeSeparateNonMaskingCurvesDefault = false; //  3.12.378
        private const Boolean turnMaskingOffOnStoreDefault = false; // 3.12.378
        private const Boolean ResetLevelOnTransducerChangeDefault = true;
        private const Boolean TurnOffMaskingWhenChangingEarDefault = false;
        private const Boolean bsaModeDefault = false;
        private const Boolean frontBackSpeakerDefault = false;
        private const Boolean maskingWarningsSupportedDefault = false;
        private const BoneConductorSelection boneConductorSelectionDefault = BriteMex.Plugin.Aud.BoneConductorSelection.Mastoid;
        private const InsertPhoneSelection insertPhoneSelectionDefault = BriteMex.Plugin.Aud.InsertPhoneSelection.Binaural;
        private const PatientResponderSelection patientResponserSelectionDefault = BriteMex.Plugin.Aud.PatientResponderSelection.Single;
        private const Boolean ch1IsAllwaysStimulusDefault = false;
        private const LoudnessScalingMethod LsMethodDefault = LoudnessScalingMethod.Adaptive;

        private const Boolean useMultiSpeakerDefault = false;
        private const SpeakerSelection speakerSelection1Default = SpeakerSelection.FrontLeft;
        private const SpeakerSelection speakerSelection2Default = SpeakerSelection.FrontRight;
        /// <summary>
        /// SpeakerSelection values are combined with |, so the talk-over default selects both front
        /// speakers at once. Swap exchanges SpeakerSelection1 and 2 but leaves this combined value
        /// alone.
        /// </summary>
        private const SpeakerSelection speakerSelectionTalkOverDefault = SpeakerSelection.FrontLeft | SpeakerSelection.FrontRight ;
        /// <summary>
        /// Swap flips this value between Left and Right whenever a channel swap happens. Any other
        /// EarStates value stays as it is.
        /// </summary>
        private const EarStates multiSpeakerSaveAsDefault = EarStates.Left;
        private const Int32 indexDefault = 0; // 0 is used when index must be greater than 0.
        /// <summary>
        /// The Index setter throws for any value above this. Negative values are accepted;
        /// GetHashCode maps them to 0 for speech conditions.
        /// </summary>
        private const Int32 indexMax = 500; // Max value for Index - 13.8l:378
        private const Boolean uncorrelatedNoiseDefault = true;

        #region Private Data
        // These fields are set from GraphSettings by GraphAudClient
        private BoneConductorSelection? _boneConductorSelection;
        /// <summary>
        /// Index is the backing field behind the Index property. PrivateEquals compares this field
        /// directly, and GetHashCode reads it for speech conditions after Index has been unwrapped.
        /// </summary>
        private Int32? index;
        private System.Int16? aMModSize1;
        private System.Int16? aMModSize2;
        private TAUXParm? aUXParm1;
        private TAUXParm? aUXParm2;
        /// <summary>
        /// The description strings, wordListName and fileSelection are plain references, so null is
        /// their "not set" state. The reflection-based delta methods write null into them the same
        /// way they do for the nullable value fields.
        /// </summary>
        private AUXParmDescrAbbreviation aUXParmDescr;
        private THICondition? condition1;
        private THICondition? condition2;
        private TdBWeighting? _dBWeighting1;
        private TdBWeighting? _dBWeighting2;
        private System.Int16? fMModSize1;
        private System.Int16? fMModSize2;
        private HIDescriptorAbbreviation hIDescr;
        private Int16? offTime1;
        private Int16? offTime2;
        private Int16? onTime1;
        private Int16? onTime2;
        private TPresentType? presentType1;
        private TPresentType? presentType2;
        private Int16? pulseDutyCycle1;
        private Int16? pulseDutyCycle2;
        private Int16? pulseModFreq1;
        private Int16? pulseModFreq2;
        private TSignalOutput? signalOutput1;
        private TSignalOutput? signalOutput2;
        /// <summary>
        /// CorrectAc2ToAc stores these snapshots before it rewrites AC_CLP outputs. They stay null
        /// until then, and the Uncorrected properties fall back to the current outputs. No
        /// constructor sets them, so the IMeasCond copy constructor starts with them null. Clone
        /// copies them, because MemberwiseClone copies every field.
        /// </summary>
        private TSignalOutput? signalOutput1Uncorrected;
        private TSignalOutput? signalOutput2Uncorrected;
        private TSignalType? signalType1;
        private TSignalType? signalType2;
        private Int16? siSiParm1;
        private Int16? siSiParm2;
        private TSpeechThresholdType? speechThresType;
        private TTransCalStand? transCalStand1;
        private TTransCalStand? transCalStand2;
        private TTransDescr transDescr;
        private TTransType? transType1;
        private TTransType? transType2;
        private Int16? warbleModFreq1;
        private Int16? warbleModFreq2;
        private Int16? warbleModSize1;
        private Int16? warbleModSize2;
        /// <summary>
        /// The word-list name is cleared in ToTSpeechMeasCond for PichelPa2 and WillowTone signals.
        /// Otherwise it is carried one-to-one between MeasCond and the record.
        /// </summary>
        private SpeechDescriptorAbbreviation wordListName;
        private String fileSelection;
        #endregion

        #region Constructor

        /// <summary>
        /// After this constructor every value equals its default, so IsEmpty returns true. Every
        /// IMeasCond getter can also unwrap its value without throwing.
        /// </summary>
        public MeasCond()
        {
            CalledRightAtTheStart();
            Initialize();
        }

        /// <summary>
        /// Passing false leaves every field and property null. CreateDeltaMeasCond and
        /// GetFilteredCloneFrom rely on this, because any value they do not write must read as "not
        /// set". Such an instance throws on Convert, GetHashCode and most IMeasCond getters.
        /// </summary>
        public MeasCond(Boolean initialize)
        {
            CalledRightAtTheStart();

            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Some values are written straight to the private fields and the rest through properties.
        /// The auto-properties have no field of their own here. The property setters only store,
        /// apart from the Index range check and the BoneConductorSelection trace; neither has an
        /// effect at this point, since 0 is within range and the old selection is still null.
        /// </summary>
        private void Initialize()
        {
            _dBWeighting1 = dBWeighting1Default;
            _dBWeighting2 = dBWeighting2Default;
            aMModSize1 = aMModSize1Default;
            aMModSize2 = aMModSize2Default;
            aUXParm1 = aUXParm1Default;
            aUXParm2 = aUXParm2Default;
            aUXParmDescr = aUXParmDescrDefault;
            condition1 = condition1Default;
            condition2 = condition2Default;
            fMModSize1 = fMModSize1Default;
            fMModSize2 = fMModSize2Default;
            hIDescr = hIDescrDefault;
            offTime1 = offTime1Default;
            offTime2 = offTime2Default;
            onTime1 = onTime1Default;
            onTime2 = onTime2Default;
            presentType1 = presentType1Default;
            presentType2 = presentType2Default;
            pulseDutyCycle1 = pulseDutyCycle1Default;
            pulseDutyCycle2 = pulseDutyCycle2Default;
            pulseModFreq1 = pulseModFreq1Default;
            pulseModFreq2 = pulseModFreq2Default;
            // The channel outputs are assigned through SignalOutput1/2 rather than the fields.
            // Both paths end in the same fields, because those setters only store.
            SignalOutput1 = signalOutput1Default;      // in order to get Properties class and the persist mechanisms to work
            SignalOutput2 = signalOutput2Default;
            signalType1 = signalType1Default;
            signalType2 = signalType2Default;
            siSiParm1 = siSiParm1Default;
            siSiParm2 = siSiParm2Default;
            speechThresType = speechThresTypeDefault;
            transCalStand1 = transCalStand1Default;
            transCalStand2 = transCalStand2Default;
            transDescr = transDescrDefault;
            transType1 = transType1Default;
            transType2 = transType2Default;
            warbleModFreq1 = warbleModFreq1Default;
            warbleModFreq2 = warbleModFreq2Default;
            warbleModSize1 = warbleModSize1Default;
            warbleModSize2 = warbleModSize2Default;
            wordListName = wordListNameDefault;
            fileSelection = fileSelectionDefault;

            // Values from here on are auto-properties or properties with logic. Constructors that
            // skip Initialize leave them null unless they copy them explicitly.
            TestMode = testModeDefault;
            ToneMeasurementType = ToneMeasurementTypeDefault;
            SpeechMeasurementType = SpeechMeasurementTypeDefault;
            SpeechMeasurementSNRinDB = SpeechMeasurementSNRinDBDefault;
            SpeechMeasurementSnrMode = SpeechMeasurementSnrModeDefault;
            SpeechStimulusSourceSelection = SpeechStimulusSourceSelectionDefault;
            SoundSourceSelection = SoundSourceSelectionDefault;
            SeparateSpeechAndNoise = SeparateSpeechAndNoiseDefault;
            ContPlayback = ContPlaybackDefault;
            IncludeBoneConduction = IncludeBoneConductionDefault;
            InteroctaveFrequencies = InteroctaveFrequenciesDefault;
            InputChannelNo1 = inputChannelNo1Default;
            InputChannelNo2 = inputChannelNo2Default;
            StoreSeparateNonMaskingCurves = storeSeparateNonMaskingCurvesDefault;
            TurnMaskingOffOnStore = turnMaskingOffOnStoreDefault;
            ResetLevelOnTransducerChange = ResetLevelOnTransducerChangeDefault;
            TurnOffMaskingWhenChangingEar = TurnOffMaskingWhenChangingEarDefault;
            BSAMode = bsaModeDefault;
            FrontBackSpeaker = frontBackSpeakerDefault;
            MaskingWarningsSupported = maskingWarningsSupportedDefault;
            BoneConductorSelection = boneConductorSelectionDefault;
            InsertPhoneSelection = insertPhoneSelectionDefault;
            PatientResponderSelection = patientResponserSelectionDefault;
            Ch1IsAllwaysStimulus = ch1IsAllwaysStimulusDefault;
            LsMethod = LsMethodDefault;

            UseMultiSpeaker = useMultiSpeakerDefault;
            SpeakerSelection1 = speakerSelection1Default;
            SpeakerSelection2 = speakerSelection2Default;
            SpeakerSelectionTalkOver = speakerSelectionTalkOverDefault;
            MultiSpeakerSaveAs = multiSpeakerSaveAsDefault;

            // Index goes through its setter, so the 500 cap is applied even to the default. A
            // default of 0 passes trivially.
            Index = indexDefault;
            UncorrelatedNoise = uncorrelatedNoiseDefault;
            TurnOffMaskingWhenChangingEar = TurnOffMaskingWhenChangingEarDefault;
        }

        #region C-tor for SiSi, PA2, other

        /// <summary>
        /// Initialize runs first, so every value missing from the parameter list keeps its default.
        /// Examples are SoundSourceSelection, the speaker selections, Index and the SNR settings.
        /// The arguments then overwrite the rest. FromTMeasCond uses this constructor as its main
        /// conversion path and passes String.Empty for fileSelection.
        /// </summary>
        public MeasCond(AudiometerTestMode testMode,
                        ToneMeasurementType toneMeasurementType,
                        SpeechMeasurementType speechMeasurementType,
                        TdBWeighting dBWeighting1,
                        TdBWeighting dBWeighting2,
                        Int16 aMModSize1,
                        Int16 aMModSize2,
                        TAUXParm aUXParm1,
                        TAUXParm aUXParm2,
                        AUXParmDescrAbbreviation aUXParmDescr,
                        THICondition condition1,
                        THICondition condition2,
                        Int16 fMModSize1,
                        Int16 fMModSize2,
                        HIDescriptorAbbreviation hIDescr,
                        Int16 offTime1,
                        Int16 offTime2,
                        Int16 onTime1,
                        Int16 onTime2,
                        TPresentType presentType1,
                        TPresentType presentType2,
                        Int16 pulseDutyCycle1,
                        Int16 pulseDutyCycle2,
                        Int16 pulseModFreq1,
                        Int16 pulseModFreq2,
                        TSignalOutput signalOutput1,
                        TSignalOutput signalOutput2,
                        TSignalType signalType1,
                        TSignalType signalType2,
                        Int16 siSiParm1,
                        Int16 siSiParm2,
                        TSpeechThresholdType speechThresType,
                        TTransCalStand transCalStand1,
                        TTransCalStand transCalStand2,
                        TTransDescr transDescr,
                        TTransType transType1,
                        TTransType transType2,
                        Int16 warbleModFreq1,
                        Int16 warbleModFreq2,
                        Int16 warbleModSize1,
                        Int16 warbleModSize2,
                        SpeechDescriptorAbbreviation wordListName,
                        String fileSelection,
                        Int16 inputChannelNo1,
                        Int16 inputChannelNo2,
                        Boolean storeSeparateNonMaskingCurves,
                        Boolean turnMaskingOffOnStore,
                        Boolean resetLevelOnTransducerChange,
                        Boolean bsaMode
                        )
        {
            CalledRightAtTheStart();
            Initialize();

            // Call new public interface to avoid having to set IsSet in MeasCond
            InputChannelNo1 = inputChannelNo1;
            InputChannelNo2 = inputChannelNo2;

            StoreSeparateNonMaskingCurves = storeSeparateNonMaskingCurves; //  3.12.378
            TurnMaskingOffOnStore = turnMaskingOffOnStore; // 3.12.378
            ResetLevelOnTransducerChange = resetLevelOnTransducerChange;
            // The dBWeighting values and the channel parameters below are written straight to the
            // fields. SignalOutput1/2 go through their properties instead, which store the same
            // way.
            BSAMode = bsaMode;

            TestMode = testMode;
            ToneMeasurementType = toneMeasurementType;
            SpeechMeasurementType = speechMeasurementType;
            _dBWeighting1 = dBWeighting1;
            _dBWeighting2 = dBWeighting2;
            this.aMModSize1 = aMModSize1;
            this.aMModSize2 = aMModSize2;
            this.aUXParm1 = aUXParm1;
            this.aUXParm2 = aUXParm2;
            this.aUXParmDescr = aUXParmDescr;
            this.condition1 = condition1;
            this.condition2 = condition2;
            this.fMModSize1 = fMModSize1;
            this.fMModSize2 = fMModSize2;
            this.hIDescr = hIDescr;
            this.offTime1 = offTime1;
            this.offTime2 = offTime2;
            this.onTime1 = onTime1;
            this.onTime2 = onTime2;
            this.presentType1 = presentType1;
            this.presentType2 = presentType2;
            this.pulseDutyCycle1 = pulseDutyCycle1;
            this.pulseDutyCycle2 = pulseDutyCycle2;
            this.pulseModFreq1 = pulseModFreq1;
            this.pulseModFreq2 = pulseModFreq2;
            SignalOutput1 = signalOutput1;
            SignalOutput2 = signalOutput2;
            this.signalType1 = signalType1;
            this.signalType2 = signalType2;
            this.siSiParm1 = siSiParm1;
            this.siSiParm2 = siSiParm2;
            this.speechThresType = speechThresType;
            this.transCalStand1 = transCalStand1;
            this.transCalStand2 = transCalStand2;
            this.transDescr = transDescr;
            this.transType1 = transType1;
            this.transType2 = transType2;
            this.warbleModFreq1 = warbleModFreq1;
            this.warbleModFreq2 = warbleModFreq2;
            this.warbleModSize1 = warbleModSize1;
            this.warbleModSize2 = warbleModSize2;
            this.wordListName = wordListName;
            this.fileSelection = fileSelection;
        }

        /// <summary>
        /// Constructs a MeasCond from any IMeasCond implementation.
        /// </summary>
        /// <param name="iMeasCond">Source of the property values.</param>
        public MeasCond(IMeasCond iMeasCond)
        {
            CalledRightAtTheStart();

            InputChannelNo1 = iMeasCond.InputChannelNo1;
            InputChannelNo2 = iMeasCond.InputChannelNo2;

            StoreSeparateNonMaskingCurves = iMeasCond.StoreSeparateNonMaskingCurves; //  3.12.378
            TurnMaskingOffOnStore = iMeasCond.TurnMaskingOffOnStore; // 3.12.378
            TurnOffMaskingWhenChangingEar = iMeasCond.TurnOffMaskingWhenChangingEar;

            ResetLevelOnTransducerChange = iMeasCond.ResetLevelOnTransducerChange;

            BSAMode = iMeasCond.BSAMode;
            FrontBackSpeaker = iMeasCond.FrontBackSpeaker;

            // TestMode and the measurement types copied here decide the GetHashCode layout of the
            // copy. The copy therefore sorts and compares like its source, as long as the source
            // hashes the same way.
            TestMode = iMeasCond.TestMode;
            ToneMeasurementType = iMeasCond.ToneMeasurementType;
            SpeechMeasurementType = iMeasCond.SpeechMeasurementType;
            SpeechMeasurementSNRinDB = iMeasCond.SpeechMeasurementSNRinDB;
            SpeechMeasurementSnrMode = iMeasCond.SpeechMeasurementSnrMode;
            SoundSourceSelection = iMeasCond.SoundSourceSelection;
            SpeechStimulusSourceSelection = iMeasCond.SpeechStimulusSourceSelection;
            // Copied from the source like the other settings.
            SeparateSpeechAndNoise = iMeasCond.SeparateSpeechAndNoise;
            ContPlayback = iMeasCond.ContPlayback;
            IncludeBoneConduction = iMeasCond.IncludeBoneConduction;
            InteroctaveFrequencies = iMeasCond.InteroctaveFrequencies;
            // Both weighting values are copied into the fields without going through
            // Enum.IsDefined. Out-of-range values are only replaced with None later, when Convert
            // builds a record.
            _dBWeighting1 = iMeasCond.dBWeighting1;
            _dBWeighting2 = iMeasCond.dBWeighting2;
            aMModSize1 = iMeasCond.AMModSize1;
            aMModSize2 = iMeasCond.AMModSize2;
            aUXParm1 = iMeasCond.AUXParm1;
            aUXParm2 = iMeasCond.AUXParm2;
            aUXParmDescr = iMeasCond.AUXParmDescr;
            condition1 = iMeasCond.Condition1;
            condition2 = iMeasCond.Condition2;
            fMModSize1 = iMeasCond.FMModSize1;
            fMModSize2 = iMeasCond.FMModSize2;
            hIDescr = iMeasCond.HIDescr;
            offTime1 = iMeasCond.OffTime1;
            offTime2 = iMeasCond.OffTime2;
            onTime1 = iMeasCond.OnTime1;
            onTime2 = iMeasCond.OnTime2;
            presentType1 = iMeasCond.PresentType1;
            presentType2 = iMeasCond.PresentType2;
            pulseDutyCycle1 = iMeasCond.PulseDutyCycle1;
            pulseDutyCycle2 = iMeasCond.PulseDutyCycle2;
            pulseModFreq1 = iMeasCond.PulseModFreq1;
            pulseModFreq2 = iMeasCond.PulseModFreq2;
            SignalOutput1 = iMeasCond.SignalOutput1;
            SignalOutput2 = iMeasCond.SignalOutput2;
            signalType1 = iMeasCond.SignalType1;
            signalType2 = iMeasCond.SignalType2;
            siSiParm1 = iMeasCond.SiSiParm1;
            siSiParm2 = iMeasCond.SiSiParm2;
            speechThresType = iMeasCond.SpeechThresType;
            transCalStand1 = iMeasCond.TransCalStand1;
            transCalStand2 = iMeasCond.TransCalStand2;
            transDescr = iMeasCond.TransDescr;
            transType1 = iMeasCond.TransType1;
            transType2 = iMeasCond.TransType2;
            warbleModFreq1 = iMeasCond.WarbleModFreq1;
            warbleModFreq2 = iMeasCond.WarbleModFreq2;
            warbleModSize1 = iMeasCond.WarbleModSize1;
            warbleModSize2 = iMeasCond.WarbleModSize2;
            wordListName = iMeasCond.WordListName;
            fileSelection = iMeasCond.FileSelection;
            MaskingWarningsSupported = iMeasCond.MaskingWarningsSupported;
            BoneConductorSelection = iMeasCond.BoneConductorSelection;
            InsertPhoneSelection = iMeasCond.InsertPhoneSelection;
            PatientResponderSelection = iMeasCond.PatientResponderSelection;
            Ch1IsAllwaysStimulus = iMeasCond.Ch1IsAllwaysStimulus;
            LsMethod = iMeasCond.LsMethod;

            UseMultiSpeaker = iMeasCond.UseMultiSpeaker;
            SpeakerSelection1 = iMeasCond.SpeakerSelection1;
            SpeakerSelection2 = iMeasCond.SpeakerSelection2;
            SpeakerSelectionTalkOver = iMeasCond.SpeakerSelectionTalkOver;
            MultiSpeakerSaveAs = iMeasCond.MultiSpeakerSaveAs;

            // Index is copied through its setter, so a source index above 500 throws
            // ArgumentOutOfRangeException while the copy is built.
            Index = iMeasCond.Index;

            UncorrelatedNoise = iMeasCond.UncorrelatedNoise;
        }
        #endregion

        #region C-tor for Unit tests (to be used by other metodes as well)

        /// <summary>
        /// Starts from the Initialize defaults and then sets only the values that GetHashCode and
        /// the conversions use most: the test mode, both measurement types, both outputs, signal
        /// and transducer types, and the input channels. The description strings are set to
        /// String.Empty again after Initialize has already done so.
        /// </summary>
        public MeasCond(
            AudiometerTestMode testMode,
            ToneMeasurementType toneMeasurementType,
            SpeechMeasurementType speechMeasurementType,
            TSignalOutput signalOutput1,
            TSignalOutput signalOutput2,
            TSignalType signalType1,
            TSignalType signalType2,
            TTransType transType1,
            TTransType transType2,
            Int16 inputChannelNo1,
            Int16 inputChannelNo2
             )
        {
            CalledRightAtTheStart();
            Initialize();

            TestMode = testMode;
            ToneMeasurementType = toneMeasurementType;
            SpeechMeasurementType = speechMeasurementType;
            SignalOutput1 = signalOutput1;
            SignalOutput2 = signalOutput2;
            this.signalType1 = signalType1;
            this.signalType2 = signalType2;
            this.transType1 = transType1;
            this.transType2 = transType2;
            InputChannelNo1 = inputChannelNo1;
            InputChannelNo2 = inputChannelNo2;

            aUXParmDescr = String.Empty;
            hIDescr = String.Empty;
            transDescr = String.Empty;
            wordListName = String.Empty;
            fileSelection = String.Empty;
        }
        #endregion

        #region Tone
        /// <summary>
        /// Fixes the test mode to ManualThreshold and sets only channel 1's output. GetHashCode
        /// therefore uses the tone measurement type and the shared threshold test-mode term for
        /// this condition.
        /// </summary>
        public MeasCond(ToneMeasurementType toneMeasurementType, TSignalOutput signalOutput1)
        {
            CalledRightAtTheStart();
            Initialize();

            TestMode = AudiometerTestMode.ManualThreshold;
            ToneMeasurementType = toneMeasurementType;
            SignalOutput1 = signalOutput1;

            aUXParmDescr = String.Empty;
            hIDescr = String.Empty;
            transDescr = String.Empty;
            wordListName = String.Empty;
            fileSelection = String.Empty;
        }
        #endregion

        #region Speech
        /// <summary>
        /// Fixes the test mode to Speech. Index stays 0 and the SNR stays at its default with
        /// SnrMode.Off, so GetHashCode uses the plain speech measurement type with no SNR offset.
        /// </summary>
        public MeasCond(SpeechMeasurementType speechMeasurementType, TSignalOutput signalOutput1)
        {
            CalledRightAtTheStart();
            Initialize();

            TestMode = AudiometerTestMode.Speech;
            SpeechMeasurementType = speechMeasurementType;
            SignalOutput1 = signalOutput1;

            aUXParmDescr = String.Empty;
            hIDescr = String.Empty;
            transDescr = String.Empty;
            wordListName = String.Empty;
            fileSelection = String.Empty;
        }
        #endregion

        /// <summary>
        /// The body is empty. Every constructor calls it before anything else, so code placed here
        /// would run before any value is assigned.
        /// </summary>
        private void CalledRightAtTheStart()
        {
        }

        #endregion

        #region Public Methods

        #region IsEmpty

        /// <summary>
        /// Checks if default values for all properties. THIS METHOD MUST BE UPDATED IF ANY NEW PROPERTIES ARE ADDED
        /// </summary>
        /// <returns></returns>
        public Boolean IsEmpty()
        {
            // Each nested level compares one group of values with its default constant, and the
            // first mismatch falls through to the final false. The comparisons on nullable fields
            // are lifted, so a null value never equals its default. An instance built with
            // MeasCond(false) is therefore not empty.
            if (_dBWeighting1 == dBWeighting1Default && _dBWeighting2 == dBWeighting2Default)
            {
                if (aMModSize1 == aMModSize1Default && aMModSize2 == aMModSize2Default)
                {
                    if (aUXParm1 == aUXParm1Default && aUXParm2 == aUXParm2Default && aUXParmDescr == aUXParmDescrDefault)
                    {
                        if (condition1 == condition1Default && condition2 == condition2Default)
                        {
                            if (fMModSize1 == fMModSize1Default && fMModSize2 == fMModSize2Default && hIDescr == hIDescrDefault)
                            {
                                if (offTime1 == offTime1Default && offTime2 == offTime2Default)
                                {
                                    if (onTime1 == onTime1Default && onTime2 == onTime2Default)
                                    {
                                        if (presentType1 == presentType1Default && presentType2 == presentType2Default)
                                        {
                                            if (pulseDutyCycle1 == pulseDutyCycle1Default && pulseDutyCycle2 == pulseDutyCycle2Default)
                                            {
                                                if (pulseModFreq1 == pulseModFreq1Default && pulseModFreq2 == pulseModFreq2Default)
                                                {
                                                    // The outputs are read through the SignalOutput1/2
                                                    // properties, which return the same fields compared
                                                    // directly elsewhere in this chain.
                                                    if (SignalOutput1 == signalOutput1Default && SignalOutput2 == signalOutput2Default)
                                                    {
                                                        if (signalType1 == signalType1Default && signalType2 == signalType2Default)
                                                        {
                                                            if (siSiParm1 == siSiParm1Default && siSiParm2 == siSiParm2Default)
                                                            {
                                                                if (speechThresType == speechThresTypeDefault)
                                                                {
                                                                    if (transCalStand1 == transCalStand1Default && transCalStand2 == transCalStand2Default && transDescr == transDescrDefault)
                                                                    {
                                                                        if (transType1 == transType1Default && transType2 == transType2Default)
                                                                        {
                                                                            if (warbleModFreq1 == warbleModFreq1Default && warbleModFreq2 == warbleModFreq2Default)
                                                                            {
                                                                                if (warbleModSize1 == warbleModSize1Default && warbleModSize2 == warbleModSize2Default)
                                                                                {
                                                                                    if (wordListName == wordListNameDefault && fileSelection == fileSelectionDefault)
                                                                                    {
                                                                                        if (TestMode == testModeDefault)
                                                                                        {
                                                                                            if (ToneMeasurementType == ToneMeasurementTypeDefault)
                                                                                            {
                                                                                                if (SpeechMeasurementType == SpeechMeasurementTypeDefault)
                                                                                                {
                                                                                                    // SpeechMeasurementSNRinDB is compared with the
                                                                                                    // -32767 default regardless of the SNR mode. An
                                                                                                    // instance with the mode Off but a stored SNR such
                                                                                                    // as 10 is therefore not empty.
                                                                                                    if (SpeechMeasurementSNRinDB == SpeechMeasurementSNRinDBDefault)
                                                                                                    {
                                                                                                        if (SpeechMeasurementSnrMode == SpeechMeasurementSnrModeDefault)
                                                                                                        {
                                                                                                            // The channel numbers must equal 1 and 2
                                                                                                            // respectively. An instance whose channels were
                                                                                                            // swapped by Swap therefore stops counting as empty.
                                                                                                            if (InputChannelNo1 == inputChannelNo1Default)
                                                                                                            {
                                                                                                                if (InputChannelNo2 == inputChannelNo2Default)
                                                                                                                {
                                                                                                                    if (StoreSeparateNonMaskingCurves == storeSeparateNonMaskingCurvesDefault) //  3.12.378
                                                                                                                    {
                                                                                                                        if (TurnMaskingOffOnStore == turnMaskingOffOnStoreDefault) // 3.12.378
                                                                                                                        {
                                                                                                                            if (ResetLevelOnTransducerChange == ResetLevelOnTransducerChangeDefault)
                                                                                                                            {
                                                                                                                                if (BSAMode == bsaModeDefault)
                                                                                                                                {
                                                                                                                                    if (FrontBackSpeaker == frontBackSpeakerDefault)
                                                                                                                                    {
                                                                                                                                        if (MaskingWarningsSupported == maskingWarningsSupportedDefault)
                                                                                                                                        {
                                                                                                                                            if (BoneConductorSelection == boneConductorSelectionDefault)
                                                                                                                                            {
                                                                                                                                                if(InsertPhoneSelection == insertPhoneSelectionDefault)
                                                                                                                                                {
                                                                                                                                                    if (PatientResponderSelection == patientResponserSelectionDefault)
                                                                                                                                                    {
                                                                                                                                                        if (Ch1IsAllwaysStimulus == ch1IsAllwaysStimulusDefault)
                                                                                                                                                        {
                                                                                                                                                            if (LsMethod == LsMethodDefault)
                                                                                                                                                            {
                                                                                                                                                                if (UseMultiSpeaker == useMultiSpeakerDefault)
                                                                                                                                                                {
                                                                                                                                                                    if (SpeakerSelection1 == speakerSelection1Default)
                                                                                                                                                                    {
                                                                                                                                                                        if (SpeakerSelection2 == speakerSelection2Default)
                                                                                                                                                                        {
                                                                                                                                                                            if (SpeakerSelectionTalkOver == speakerSelectionTalkOverDefault)
                                                                                                                                                                            {
                                                                                                                                                                                if (MultiSpeakerSaveAs == multiSpeakerSaveAsDefault)
                                                                                                                                                                                {
                                                                                                                                                                                    // Index must be exactly 0. Any converted speech
                                                                                                                                                                                    // condition with a positive index fails here.
                                                                                                                                                                                    if (Index == indexDefault)
                                                                                                                                                                                    {
                                                                                                                                                                                        if (UncorrelatedNoise == uncorrelatedNoiseDefault)
                                                                                                                                                                                        {
                                                                                                                                                                                            // True is returned only when every listed check has
                                                                                                                                                                                            // matched.
                                                                                                                                                                                            return true;
                                                                                                                                                                                        }
                                                                                                                                                                                    }
                                                                                                                                                                                }
                                                                                                                                                                            }
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Any mismatch at any level, including a null value, ends here.
            return false;
        }

        /// <summary>
        /// Converts the base record through the indexed FromTMeasCond with Speech test mode, the
        /// record's index and its SNR. It then replaces the normalized signal types with the
        /// record's extended types, because speech stimuli can come from sources that the standard
        /// types would remap.
        /// </summary>
        public static MeasCond FromTSpeechMeasCond(TSpeechMeasCond speechMeasCond)
        {
            MeasCond measCond = FromTMeasCond(speechMeasCond, AudiometerTestMode.Speech, BriteMex.Plugin.Aud.ToneMeasurementType.Unspecified, speechMeasCond.SpeechMeasurementType, speechMeasCond.Index, speechMeasCond.SNR);

            // Here we use short type tones and word list because speech stumulus source also could be signal generator and microphone.
            measCond.signalType1 = speechMeasCond.SignalType1Ext;
            measCond.signalType2 = speechMeasCond.SignalType2Ext;

            // For these four first-channel types, a second type of PichelPa2TrCh1 or
            // PichelPa2TrCh2 encodes an input channel rather than a real signal. For example,
            // WillowTone with PichelPa2TrCh2 yields input channels 2 and 2, and both signal types
            // become WillowTone. ToTSpeechMeasCond performs the reverse encoding.
            if (speechMeasCond.SignalType1Ext == TSignalType.WillowTone || speechMeasCond.SignalType1Ext == TSignalType.LongWillowTone || speechMeasCond.SignalType1Ext == TSignalType.PichelPa2 || speechMeasCond.SignalType1Ext == TSignalType.PichelPa2Tr)
            {
                if (speechMeasCond.SignalType2Ext == TSignalType.PichelPa2TrCh1)
                {
                    // The chained assignment puts both inputs on channel 1. The second signal type
                    // then copies the first, so the marker value never stays in the MeasCond.
                    measCond.InputChannelNo1 = measCond.InputChannelNo2 = 1;
                    measCond.signalType2 = speechMeasCond.SignalType1Ext;
                }

                if (speechMeasCond.SignalType2Ext == TSignalType.PichelPa2TrCh2)
                {
                    measCond.InputChannelNo2 = measCond.InputChannelNo1 = 2;
                    measCond.signalType2 = speechMeasCond.SignalType1Ext;
                }
            }

            // Any second type other than the two channel markers is kept as the record's extended
            // type.
            return measCond;
        }

        /// <summary>
        /// TSpeechMeasCond extends TMeasCond. If measCond is a TSpeechMeasCond the values for index and snr must be passed in the optional parameters.
        /// </summary>
        /// <param name="measCond"></param>
        /// <param name="testMode"></param>
        /// <param name="measType"></param>
        /// <param name="index"></param>
        /// <param name="snr"></param>
        /// <returns>Resulting MeasCond</returns>
        public static MeasCond FromTMeasCond(TMeasCond measCond, AudiometerTestMode testMode, ToneMeasurementType measType, SpeechMeasurementType speechMeasType, Int32 index, Int16? snr = SpeechMeasurementSNRinDBDefault)
        {
            // The channel and flag arguments are the same as the short overload's, so only Index
            // and the SNR settings differ between the two overloads.
            MeasCond rv = FromTMeasCond(measCond, testMode, measType, speechMeasType, 1, 2, false, false, true, false);
            // Index goes through the setter, so a record index above 500 throws here.
            rv.Index = index;
            rv.SpeechMeasurementSNRinDB = snr;
            // The mode is derived only from the SNR value. For example, -32767 yields SnrMode.Off
            // and 10 yields SnrMode.On. The SNR itself is stored either way, so GetHashCode and
            // ToTSpeechMeasCond look at the mode to decide whether it counts.
            rv.SpeechMeasurementSnrMode = snr == SpeechMeasurementSNRinDBDefault ? SnrMode.Off : SnrMode.On;
            return rv;
        }

        /// <summary>
        /// Constructs a MeasCond object from a TMeasCond object. (Used when retrieving data from the old core)
        /// </summary>
        /// <param name="measCond"></param>
        /// <returns></returns>
        public static MeasCond FromTMeasCond(TMeasCond measCond, AudiometerTestMode testMode, ToneMeasurementType measType, SpeechMeasurementType speechMeasType)
        {
            // The flags false, false, true, false match the Initialize defaults for storing
            // separate non-masking curves, turning masking off on store, resetting the level on
            // transducer change, and that mode flag.
            return FromTMeasCond(measCond, testMode, measType, speechMeasType, 1, 2, false, false, true, false);
        }

        /// <summary>
        /// This method extracts flags that are not in TMeasCond that are necessary and converts it to a MeasCond object. The rest
        /// of the parameters are used to attain the missing delta info or are provided by the GraphSettings object. (Used when retrieving data from the old core)
        /// </summary>
        /// <param name="measCond"></param>
        /// <param name="testMode"></param>
        /// <param name="toneMeasType"></param>
        /// <param name="speechMeasType"></param>
        /// <param name="inputChannelNo1"></param>
        /// <param name="inputChannelNo2"></param>
        /// <param name="storeSeparateNonMaskingCurves"></param>
        /// <param name="turnMaskingOffOnStore"></param>
        /// <param name="resetLevelOnTransducerChange"></param>
        /// <param name="bsaMode"></param>
        /// <returns></returns>
        public static MeasCond FromTMeasCond(TMeasCond measCond, AudiometerTestMode testMode, ToneMeasurementType toneMeasType, SpeechMeasurementType speechMeasType, Int16 inputChannelNo1, Int16 inputChannelNo2, Boolean storeSeparateNonMaskingCurves, Boolean turnMaskingOffOnStore, Boolean resetLevelOnTransducerChange, Boolean bsaMode)
        {
            // All record fields pass through the big constructor, which also fills the values that
            // TMeasCond lacks from their defaults. The later steps then correct the result in
            // place.
            MeasCond rv = new MeasCond(testMode, toneMeasType, speechMeasType, measCond.dBWeighting1, measCond.dBWeighting2, measCond.AMModSize1, measCond.AMModSize2,
                measCond.AUXParm1, measCond.AUXParm2, measCond.AUXParmDescr, measCond.Condition1, measCond.Condition2, measCond.FMModSize1, measCond.FMModSize2, measCond.HIDescr,
                measCond.OffTime1, measCond.OffTime2, measCond.OnTime1, measCond.OnTime2, measCond.PresentType1, measCond.PresentType2, measCond.PulseDutyCycle1, measCond.PulseDutyCycle2,
                measCond.PulseModFreq1, measCond.PulseModFreq2, measCond.SignalOutput1, measCond.SignalOutput2, measCond.SignalType1,
                measCond.SignalType2, measCond.SiSiParm1, measCond.SiSiParm2, measCond.SpeechThresType, measCond.TransCalStand1, measCond.TransCalStand2, measCond.TransDescr, measCond.TransType1,
                measCond.TransType2, measCond.WarbleModFreq1, measCond.WarbleModFreq2, measCond.WarbleModSize1, measCond.WarbleModSize2, measCond.WordListName, String.Empty, inputChannelNo1, inputChannelNo2, 
                storeSeparateNonMaskingCurves, turnMaskingOffOnStore, resetLevelOnTransducerChange, bsaMode
                );

            // Signal types that VerifyStandardValue does not accept are replaced. MasterHearingAid
            // becomes Microphone, the playback-style sources become NBN, and anything else becomes
            // None.
            rv.SignalType1 = EnsureStandardValue(rv.SignalType1);
            rv.SignalType2 = EnsureStandardValue(rv.SignalType2);

            // Correct settings we know the value are insensible coming from database / old core
            // as we introduced the new transducers
            Tuple<TTransType, TTransType> extTransTypes = TTransTypeHelper.GetExtTransTypes(measCond);
            rv.TransType1 = extTransTypes.Item1;
            rv.TransType2 = extTransTypes.Item2;

            // This step must follow the transducer replacement because it reads the new TransType
            // values. For each channel whose transducer TTransTypeHelper.IsInsert accepts, AC
            // outputs become IP outputs and a User1 transducer becomes AirConduction.
            rv.SubstituteACWithIP();

            return rv;
        }

        /// <summary>
        /// Maps User1 to AirConduction and leaves every other type unchanged. This is the inbound
        /// counterpart of EnsureInsertTransDucer, which writes User1 for IP outputs whose
        /// transducer is not an insert type.
        /// </summary>
        private static TTransType EnsureNoUser1TransDucer(TTransType transType)
        {
            return transType == TTransType.User1 ? TTransType.AirConduction : transType;
        }

        /// <summary>
        /// Only the plain left, right and both AC outputs are mapped to their IP counterparts.
        /// AC_CLP outputs and every other value pass through unchanged.
        /// </summary>
        private static TSignalOutput ACToInsert(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.AC_L:
                    return TSignalOutput.IP_L;
                case TSignalOutput.AC_R:
                    return TSignalOutput.IP_R;
                case TSignalOutput.AC_B:
                    return TSignalOutput.IP_B;
                default:
                    return signalOutput;
            }
        }

        #endregion

        #region Explicit and Convert
        /// <summary>
        /// The cast carries the same rules as Convert. It throws when a required value is unset,
        /// and it loses every value that TMeasCond does not hold.
        /// </summary>
        public static explicit operator TMeasCond(MeasCond measCond)
        {
            return Convert(measCond);
        }

        /// <summary>
        /// Each nullable field is unwrapped with Value, so converting a delta or a MeasCond(false)
        /// instance throws InvalidOperationException. Values without a TMeasCond counterpart are
        /// not carried over: test mode, measurement types, input channels, index, SNR, file
        /// selection and the speaker settings. Enum values are checked against their declared
        /// members, and signal types are normalized before the record is returned.
        /// </summary>
        public static TMeasCond Convert(MeasCond measCond)
        {
            TMeasCond m = new TMeasCond();

            m.AMModSize1 = measCond.aMModSize1.Value;
            m.AMModSize2 = measCond.aMModSize2.Value;

            m.AUXParmDescr = measCond.aUXParmDescr;

            m.Condition1 = measCond.condition1.Value;
            m.Condition2 = measCond.condition2.Value;

            m.FMModSize1 = measCond.fMModSize1.Value;
            m.FMModSize2 = measCond.fMModSize2.Value;
            m.HIDescr = measCond.hIDescr;

            m.OffTime1 = measCond.offTime1.Value;
            m.OffTime2 = measCond.offTime2.Value;

            m.OnTime1 = measCond.onTime1.Value;
            m.OnTime2 = measCond.onTime2.Value;

            m.PulseDutyCycle1 = measCond.pulseDutyCycle1.Value;
            m.PulseDutyCycle2 = measCond.pulseDutyCycle2.Value;

            m.PulseModFreq1 = measCond.pulseModFreq1.Value;
            m.PulseModFreq2 = measCond.pulseModFreq2.Value;

            m.SiSiParm1 = measCond.siSiParm1.Value;
            m.SiSiParm2 = measCond.siSiParm2.Value;

            m.SpeechThresType = measCond.speechThresType.Value;

            // This reads through the TransDescr property while the other strings are read from
            // fields. Both return the same stored string.
            m.TransDescr = measCond.TransDescr;

            m.TransType1 = measCond.transType1.Value;
            m.TransType2 = measCond.transType2.Value;

            m.WarbleModFreq1 = measCond.warbleModFreq1.Value;
            m.WarbleModFreq2 = measCond.warbleModFreq2.Value;

            m.WarbleModSize1 = measCond.warbleModSize1.Value;
            m.WarbleModSize2 = measCond.warbleModSize2.Value;

            m.WordListName = measCond.wordListName;

            // Signal types are normalized again here, because they may have been set through the
            // properties after FromTMeasCond already cleaned them.
            TSignalType signalType1 = EnsureStandardValue(measCond.SignalType1.Value);
            TSignalType signalType2 = EnsureStandardValue(measCond.SignalType2.Value);

            m.SignalType1 = signalType1;
            m.SignalType2 = signalType2;
            // Enum.IsDefined accepts only values that are exactly a declared member. Any other
            // number, including a combination of members, is written as None.
            m.dBWeighting1 = EnsuredBWeighting(measCond._dBWeighting1.Value);
            m.dBWeighting2 = EnsuredBWeighting(measCond._dBWeighting2.Value);
            m.AUXParm1 = EnsureAUXParm(measCond.aUXParm1.Value);
            m.AUXParm2 = EnsureAUXParm(measCond.aUXParm2.Value);
            m.PresentType1 = EnsurePresentType(measCond.presentType1.Value);
            m.PresentType2 = EnsurePresentType(measCond.presentType2.Value);
            m.SignalOutput1 = EnsureSignalOutput(measCond.signalOutput1.Value);
            m.SignalOutput2 = EnsureSignalOutput(measCond.signalOutput2.Value);
            m.TransCalStand1 = EnsureTransCalStand(measCond.transCalStand1.Value);
            m.TransCalStand2 = EnsureTransCalStand(measCond.transCalStand2.Value);

            // The warble parameters only survive on a WarbleTone channel. For example, a channel
            // with another present type and WarbleModFreq1 of 1000 is written with -32767 for both
            // warble values. The check uses the already-validated present type on the record.
            if (m.PresentType1 != TPresentType.WarbleTone)
            {
                m.WarbleModFreq1 = -32767;
                m.WarbleModSize1 = -32767;
            }

            if (m.PresentType2 != TPresentType.WarbleTone)
            {
                m.WarbleModFreq2 = -32767;
                m.WarbleModSize2 = -32767;
            }

            // This runs after the outputs are final. An IP output whose transducer is not Insert
            // or InsertAndRotatableMicrophone is given User1.
            // TTransTypeHelper.EnsureStandardTransTypes then adjusts the transducer types on the
            // record.
            EnsureInsertTransDucer(m);
            TTransTypeHelper.EnsureStandardTransTypes(m);
            return m;
        }

        /// <summary>
        /// Convert a MeasCond object into a TSpeechMeasCond object. (This is a SiSi pair/ReversedMD/AC).
        /// </summary>
        /// <param name="measCond"></param>
        /// <returns></returns>
        public static TSpeechMeasCond ToTSpeechMeasCond(MeasCond measCond, String description)
        {
            // The base fields come from Convert with all of its normalizations, and only the
            // speech-specific values are added afterwards. A MeasCond that Convert rejects is
            // rejected here too.
            TSpeechMeasCond t = TSpeechMeasCond.FromTMeasCond(Convert(measCond));
            t.Description = description;
            // The index is narrowed to Int16. The setter's cap of 500 keeps positive indices
            // within range.
            t.Index = (Int16)(measCond.Index.Value);
            t.SpeechMeasurementType = measCond.SpeechMeasurementType.Value;

            // With SnrMode.Off, the -32767 marker is written instead of the stored value. For
            // example, an Off condition holding SNR 10 still writes -32767. With the mode On, the
            // stored SNR is unwrapped and must be set.
            t.SNR = measCond.SpeechMeasurementSnrMode == SnrMode.Off ? SpeechMeasurementSNRinDBDefault : measCond.SpeechMeasurementSNRinDB.Value;

            // The extended types are taken unnormalized from the MeasCond when they are set.
            // Otherwise they stay as TSpeechMeasCond.FromTMeasCond produced them from the
            // converted record.
            if(measCond.SignalType1.HasValue)
            {
                t.SignalType1Ext = measCond.SignalType1.Value;
            }

            if (measCond.SignalType2.HasValue)
            {
                t.SignalType2Ext = measCond.SignalType2.Value;
            }

            // The word-list name is cleared when either channel uses PichelPa2 or WillowTone. It
            // is written through the record's TMeasCond view.
            if (t.SignalType1Ext == TSignalType.PichelPa2 || t.SignalType1Ext == TSignalType.WillowTone || t.SignalType2Ext == TSignalType.PichelPa2 || t.SignalType2Ext == TSignalType.WillowTone)
            {
                ((TMeasCond)t).WordListName = "";
            }

            // This reverses the channel encoding read by FromTSpeechMeasCond. When both extended
            // types are equal, one of the four listed types, and both input channels are the same,
            // the second type becomes a channel marker. For example, WillowTone on both channels
            // with inputs 2 and 2 writes PichelPa2TrCh2. Channels other than 1 or 2 leave the type
            // unchanged.
            if (t.SignalType1Ext == t.SignalType2Ext)
            {
                if(measCond.InputChannelNo1.HasValue && measCond.InputChannelNo2 != null && measCond.InputChannelNo1.Value == measCond.InputChannelNo2.Value)
                {
                    if (t.SignalType1Ext == TSignalType.PichelPa2 || t.SignalType1Ext == TSignalType.WillowTone || t.SignalType1Ext == TSignalType.LongWillowTone || t.SignalType1Ext == TSignalType.PichelPa2Tr)
                    {
                        if (measCond.InputChannelNo1.Value == 1)
                        {
                            t.SignalType2Ext = TSignalType.PichelPa2TrCh1;
                        }

                        if (measCond.InputChannelNo1.Value == 2)
                        {
                            t.SignalType2Ext = TSignalType.PichelPa2TrCh2;
                        }
                    }
                }
            }

            return t;
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Each channel is checked against its own output, so one channel can be forced to User1
        /// while the other keeps its transducer.
        /// </summary>
        private static void EnsureInsertTransDucer(TMeasCond m)
        {
            if (IsInsert(m.SignalOutput1))
            {
                m.TransType1 = EnsureInsertTransDucer(m.TransType1);
            }

            if (IsInsert(m.SignalOutput2))
            {
                m.TransType2 = EnsureInsertTransDucer(m.TransType2);
            }
        }

        /// <summary>
        /// Only the three IP outputs count as insert outputs. AC_CLP and all other outputs do not.
        /// </summary>
        private static Boolean IsInsert(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.IP_L:
                case TSignalOutput.IP_R:
                case TSignalOutput.IP_B:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The two insert types pass through. Every other transducer on an insert output is
        /// replaced with User1.
        /// </summary>
        private static TTransType EnsureInsertTransDucer(TTransType transType)
        {
            switch (transType)
            {
                case TTransType.Insert:
                case TTransType.InsertAndRotatableMicrophone:
                    return transType;

                default:
                    return TTransType.User1;
            }
        }

        /// <summary>
        /// A null signal type maps to None. Otherwise the value gets the same normalization as the
        /// non-nullable overload.
        /// </summary>
        private static TSignalType EnsureStandardValue(TSignalType? st)
        {
            if (st != null)
            {
                return EnsureStandardValue((TSignalType)st);
            }
            return TSignalType.None;
        }

        /// <summary>
        /// A value accepted by VerifyStandardValue.IsStandard is returned unchanged. Only
        /// non-standard values reach the switch.
        /// </summary>
        private static TSignalType EnsureStandardValue(TSignalType st)
        {
            if (!VerifyStandardValue.IsStandard(st))
            {
                switch (st)
                {
                    case TSignalType.MasterHearingAid:
                        return TSignalType.Microphone;

                    case TSignalType.AudioCD:
                    case TSignalType.PlayBack:
                    case TSignalType.Ext_WAVFile_1:
                    case TSignalType.Ext_WAVFile_2:
                    case TSignalType.SpeechStimuliGenerator:
                        return TSignalType.NBN;

                    default:
                        return TSignalType.None;
                }
            }
            return st;
        }

        /// <summary>
        /// The same pattern repeats for the output, present type, calibration standard and
        /// weighting enums below: a declared member passes through and any other number becomes
        /// None.
        /// </summary>
        private static TAUXParm EnsureAUXParm(TAUXParm ap)
        {
            if(Enum.IsDefined(typeof(TAUXParm), ap))
            {
                return ap;
            }

            return TAUXParm.None;
        }

        private static TSignalOutput EnsureSignalOutput(TSignalOutput so)
        {
            if (Enum.IsDefined(typeof(TSignalOutput), so))
            {
                return so;
            }

            return TSignalOutput.None;
        }

        private static TPresentType EnsurePresentType(TPresentType pt)
        {
            if (Enum.IsDefined(typeof(TPresentType), pt))
            {
                return pt;
            }

            return TPresentType.None;
        }

         private static TTransCalStand EnsureTransCalStand(TTransCalStand tcs)
        {
            if (Enum.IsDefined(typeof(TTransCalStand), tcs))
            {
                return tcs;
            }

            return TTransCalStand.None;
        }

         private static TdBWeighting EnsuredBWeighting(TdBWeighting dw)
         {
             if (Enum.IsDefined(typeof(TdBWeighting), dw))
             {
                 return dw;
             }

             return TdBWeighting.None;
         }
        #endregion

        #endregion

        #region Public Properties

        #region from ProcEnv/Properties

        #region IO
        /// <summary>
        /// The settings from here on are auto-properties with no backing field of their own. Null
        /// means "not set" for the delta methods, and Initialize or the copy constructor give them
        /// values. IsEmpty checks the two channel numbers against 1 and 2.
        /// </summary>
        public System.Int16? InputChannelNo1 { get; set; }

        public System.Int16? InputChannelNo2 { get; set; }

        public System.Boolean? StoreSeparateNonMaskingCurves { get; set; } //  3.12.378

        public System.Boolean? TurnMaskingOffOnStore { get; set; }         // 3.12.378
        #endregion

        #region Back-end to ProcEnv

        /// <summary>
        /// These flags are not part of TMeasCond. Only the long FromTMeasCond overload and the
        /// constructors can set them, and Convert drops them.
        /// </summary>
        public System.Boolean? ResetLevelOnTransducerChange { get; set; }

        /// <summary>
        /// Will a change in the EAR selection automatically set the masking to off?
        /// </summary>
        public System.Boolean? TurnOffMaskingWhenChangingEar { get; set; }

        public System.Boolean? BSAMode { get; set; }

        /// <summary>
        /// Selects if we should have front/back speaker settings for stimulus and/or talk-over/masking
        /// </summary>
        public System.Boolean? FrontBackSpeaker { get; set; }

        #endregion

        #region Speech and others
        
        /// <summary>
        /// The test mode drives IsSpeech, IsTone and the other test-mode checks, as well as
        /// ToString and the GetHashCode layout. When it is null, GetHashCode throws and ToString
        /// returns "Unknown TestMode".
        /// </summary>
        public System.Nullable<AudiometerTestMode> TestMode { get; set; }

        /// <summary>
        /// The SNR counts only together with SpeechMeasurementSnrMode. GetHashCode and
        /// ToTSpeechMeasCond both decide from the mode whether the stored number matters.
        /// </summary>
        public System.Nullable<System.Int16> SpeechMeasurementSNRinDB { get; set; }

        public System.Nullable<SnrMode> SpeechMeasurementSnrMode { get; set; }

        /// <summary>
        /// The sound-source settings and the playback and bone-conduction flags are copied by the
        /// copy constructor and the delta methods. GetHashCode and PrivateEquals do not use them.
        /// </summary>
        public System.Nullable<SoundSource> SoundSourceSelection { get; set; }

        public System.Nullable<SpeechStimulusSource> SpeechStimulusSourceSelection { get; set; }

        public System.Nullable<Boolean> SeparateSpeechAndNoise { get; set; }

        public System.Nullable<Boolean> ContPlayback { get; set; }

        public System.Nullable<System.Boolean> IncludeBoneConduction { get; set; }

        public System.Nullable<InteroctaveFreqUsages> InteroctaveFrequencies { get; set; }

        /// <summary>
        /// Specifies whether speech measurement is going to be a RD, MD or a rMD.
        /// Speech measurement should really be described by a flag for ReverseMeasures with a value from SoundDirectionCode.
        /// This doesn't work that way in the ProcEnv thank's to the "megaword" SpeechMeasurementType which has sound direction
        /// baked into it.
        /// </summary>
        public System.Nullable<SpeechMeasurementType> SpeechMeasurementType { get; set; }

        /// <summary>
        /// Specifies whether tone measurement is going to be a AC, BC or a MASK.
        /// Tone measurements should really be described without the real_ear combined into ToneMeasurementType.
        /// However - in the ProcEnv there is this megaword flag SLogoObjectType that has everything baked into it,
        /// so this is a tribute to that.
        /// </summary>
        public System.Nullable<ToneMeasurementType> ToneMeasurementType { get; set; }
        #endregion

        #region Own
        
        public System.Nullable<System.Boolean> MaskingWarningsSupported { get; set; } // GraphSetting.MeasModeTone.Mask_Restricted_to_Speech_FE/MCL >= HTL

        /// <summary>
        /// The setter stores any value, including null. When both the old and the new value are
        /// non-null and differ, it first writes a verbose trace with the complete call stack
        /// through OdsTrace. Merges and deltas that set this property through reflection pass
        /// through the same setter.
        /// </summary>
        public System.Nullable<BoneConductorSelection> BoneConductorSelection
        {
            get
            {
                return _boneConductorSelection;
            }
            set
            {
                if (_boneConductorSelection != null && value != null)
                {
                    //these should only be different in debug/develop when switching die BC selection
                    if (_boneConductorSelection != value) 
                    {
                        OdsTrace.Instance.WriteVerboseWithCompleteStack($"[New BC selection in MeasCond: {value}, old BC selection: {_boneConductorSelection}]");
                    }
                }

                _boneConductorSelection = value;
            }
        }

        public System.Nullable<InsertPhoneSelection> InsertPhoneSelection { get; set; }

        public System.Nullable<PatientResponderSelection> PatientResponderSelection { get; set; }

        /// <summary>
        /// The IMeasCond view of this flag unwraps it with Value, so it must be set before the
        /// condition is used through the interface.
        /// </summary>
        public System.Nullable<Boolean> Ch1IsAllwaysStimulus { get; set; }
        #endregion

        #endregion


        #region from GraphSettings
        #region LoudnessScaling - Used by GraphAudClient
        /// <summary>
        /// The loudness-scaling method defaults to Adaptive. It is a GraphSettings value that
        /// TMeasCond does not carry.
        /// </summary>
        public System.Nullable<LoudnessScalingMethod> LsMethod { get; set; }
        #endregion

        #region Multi Speaker/Transducer
        
        /// <summary>
        /// Swap exchanges SpeakerSelection1 and SpeakerSelection2 and flips MultiSpeakerSaveAs
        /// between Left and Right. UseMultiSpeaker and SpeakerSelectionTalkOver are not changed by
        /// a swap.
        /// </summary>
        public System.Nullable<System.Boolean> UseMultiSpeaker { get; set; }

        public System.Nullable<SpeakerSelection> SpeakerSelection1 { get; set; }

        public System.Nullable<SpeakerSelection> SpeakerSelection2 { get; set; }

        public System.Nullable<SpeakerSelection> SpeakerSelectionTalkOver { get; set; }

        public System.Nullable<EarStates> MultiSpeakerSaveAs { get; set; }
        #endregion

        #endregion



        #region from GraphSettings/TMeasCond

        /// <summary>
        /// The cap check uses a lifted comparison, so null passes and is stored. The delta and
        /// filter methods need this when they write null through reflection. For example, 500 is
        /// stored and 501 throws ArgumentOutOfRangeException without changing the field.
        /// </summary>
        public System.Nullable<Int32> Index
        {
            get
            {
                return index;
            }
            set
            {
                if (value > indexMax)
                {
                    throw new System.ArgumentOutOfRangeException("Index > MaxValue");
                }
                else
                {
                    index = value;
                }
            }
        }

        /// <summary>
        /// Noise is uncorrelated by default. Merges and deltas carry this flag, but Convert does
        /// not write it into the record.
        /// </summary>
        public System.Nullable<System.Boolean> UncorrelatedNoise { get; set; }


        /// <summary>
        /// The wrappers around the private fields carry DebuggerStepThrough, so stepping in the
        /// debugger skips them. Because they are public and read/write, the reflection-based merge,
        /// filter and delta methods include every one of them.
        /// </summary>
        public System.Int16? AMModSize1
        {
            [DebuggerStepThrough]
            get { return aMModSize1; }
            [DebuggerStepThrough]
            set { aMModSize1 = value; }
        }

        public System.Int16? AMModSize2
        {
            [DebuggerStepThrough]
            get { return aMModSize2; }
            [DebuggerStepThrough]
            set { aMModSize2 = value; }
        }

        public System.Nullable<TAUXParm> AUXParm1
        {
            [DebuggerStepThrough]
            get { return aUXParm1; }
            [DebuggerStepThrough]
            set { aUXParm1 = value; }
        }

        public System.Nullable<TAUXParm> AUXParm2
        {
            [DebuggerStepThrough]
            get { return aUXParm2; }
            [DebuggerStepThrough]
            set { aUXParm2 = value; }
        }

        public AUXParmDescrAbbreviation AUXParmDescr
        {
            [DebuggerStepThrough]
            get { return aUXParmDescr; }
            [DebuggerStepThrough]
            set { aUXParmDescr = value; }
        }

        public System.Nullable<THICondition> Condition1
        {
            [DebuggerStepThrough]
            get { return condition1; }
            [DebuggerStepThrough]
            set { condition1 = value; }
        }

        public System.Nullable<THICondition> Condition2
        {
            [DebuggerStepThrough]
            get { return condition2; }
            [DebuggerStepThrough]
            set { condition2 = value; }
        }

        public System.Nullable<TdBWeighting> dBWeighting1
        {
            [DebuggerStepThrough]
            get { return _dBWeighting1; }
            [DebuggerStepThrough]
            set { _dBWeighting1 = value; }
        }

        public System.Nullable<TdBWeighting> dBWeighting2
        {
            [DebuggerStepThrough]
            get { return _dBWeighting2; }
            [DebuggerStepThrough]
            set { _dBWeighting2 = value; }
        }

        public System.Int16? FMModSize1
        {
            [DebuggerStepThrough]
            get { return fMModSize1; }
            [DebuggerStepThrough]
            set { fMModSize1 = value; }
        }

        public System.Int16? FMModSize2
        {
            [DebuggerStepThrough]
            get { return fMModSize2; }
            [DebuggerStepThrough]
            set { fMModSize2 = value; }
        }

        public HIDescriptorAbbreviation HIDescr
        {
            [DebuggerStepThrough]
            get { return hIDescr; }
            [DebuggerStepThrough]
            set { hIDescr = value; }
        }

        /* GetKey massage can now be done directly from the properties containing the lengths of the strings so these are basicly obsoloted */
        public short LenAUXParmDescr
        {
            [DebuggerStepThrough]
            get
            {
                return (short)((AUXParmDescr != null) ? AUXParmDescr.Length : 0);
            }
        }

        public short LenHIDescr
        {
            [DebuggerStepThrough]
            get
            {
                return (short)((HIDescr != null) ? HIDescr.Length : 0);
            }
        }

        public short LenTransDescr
        {
            [DebuggerStepThrough]
            get
            {
                return (short)((TransDescr != null) ? TransDescr.Length : 0);
            }
        }

        public short LenWordListName
        {
            [DebuggerStepThrough]
            get
            {
                return (short)((WordListName != null) ? WordListName.Length : 0);
            }
        }
        /* end Obsoloted getKey properties */

        /* TestMode properties */
        public bool IsSpeech
        {
            get
            {
                return TestMode != null && TestMode == AudiometerTestMode.Speech;
            }
        }

        public bool IsSisi
        {
            get
            {
                return TestMode != null && TestMode == AudiometerTestMode.Sisi;
            }
        }

        public bool IsMLD
        {
            get
            {
                return TestMode != null && TestMode == AudiometerTestMode.Mld;
            }
        }

        public bool IsABLB
        {
            get
            {
                return TestMode != null && TestMode == AudiometerTestMode.Ablb;
            }
        }

        /// <summary>
        /// Five modes count as tone: the three threshold modes plus ToneUcl and ToneMcl.
        /// GetHashCode groups only the three threshold modes under one test-mode term. A null
        /// TestMode matches no case and yields false.
        /// </summary>
        public bool IsTone
        {
            get
            {
                switch (TestMode)
                {
                    case AudiometerTestMode.ManualThreshold:
                    case AudiometerTestMode.AutoThreshold:
                    case AudiometerTestMode.AutoScreening:
                    case AudiometerTestMode.ToneUcl:
                    case AudiometerTestMode.ToneMcl:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public Boolean IsStenger
        {
            get
            {
                return TestMode != null && TestMode == AudiometerTestMode.Stenger;
            }
        }

        public System.Int16? OffTime1
        {
            [DebuggerStepThrough]
            get { return offTime1; }
            [DebuggerStepThrough]
            set { offTime1 = value; }
        }

        public System.Int16? OffTime2
        {
            [DebuggerStepThrough]
            get { return offTime2; }
            [DebuggerStepThrough]
            set { offTime2 = value; }
        }

        public System.Int16? OnTime1
        {
            [DebuggerStepThrough]
            get { return onTime1; }
            [DebuggerStepThrough]
            set { onTime1 = value; }
        }

        public System.Int16? OnTime2
        {
            [DebuggerStepThrough]
            get { return onTime2; }
            [DebuggerStepThrough]
            set { onTime2 = value; }
        }

        public System.Nullable<TPresentType> PresentType1
        {
            [DebuggerStepThrough]
            get { return presentType1; }
            [DebuggerStepThrough]
            set { presentType1 = value; }
        }

        public System.Nullable<TPresentType> PresentType2
        {
            [DebuggerStepThrough]
            get { return presentType2; }
            [DebuggerStepThrough]
            set { presentType2 = value; }
        }

        public System.Int16? PulseDutyCycle1
        {
            [DebuggerStepThrough]
            get { return pulseDutyCycle1; }
            [DebuggerStepThrough]
            set { pulseDutyCycle1 = value; }
        }

        public System.Int16? PulseDutyCycle2
        {
            [DebuggerStepThrough]
            get { return pulseDutyCycle2; }
            [DebuggerStepThrough]
            set { pulseDutyCycle2 = value; }
        }

        public System.Int16? PulseModFreq1
        {
            [DebuggerStepThrough]
            get { return pulseModFreq1; }
            [DebuggerStepThrough]
            set { pulseModFreq1 = value; }
        }

        public System.Int16? PulseModFreq2
        {
            [DebuggerStepThrough]
            get { return pulseModFreq2; }
            [DebuggerStepThrough]
            set { pulseModFreq2 = value; }
        }

        /// <summary>
        /// Only channel 1's output takes part in GetHashCode, after ValueOfSignalOutput has folded
        /// it. The channel 2 output matters only for PrivateEquals and the conversions.
        /// </summary>
        public System.Nullable<TSignalOutput> SignalOutput1 
        {
            [DebuggerStepThrough]
            get { return signalOutput1; }
            [DebuggerStepThrough]
            set { signalOutput1 = value; }
        }

        public System.Nullable<TSignalOutput> SignalOutput2 
        {
            [DebuggerStepThrough]
            get { return signalOutput2; }
            [DebuggerStepThrough]
            set { signalOutput2 = value; }
        }

        /// <summary>
        /// This returns the output as it was before the last CorrectAc2ToAc call, or the current
        /// output if that method never ran. Both Uncorrected properties are read-only, so the
        /// reflection-based delta methods skip them.
        /// </summary>
        public System.Nullable<TSignalOutput> SignalOutput1Uncorrected
        {
            get { return signalOutput1Uncorrected ?? SignalOutput1; }
        }

        public System.Nullable<TSignalOutput> SignalOutput2Uncorrected
        {
            get { return signalOutput2Uncorrected ?? SignalOutput2; }
        }

        public System.Nullable<TSignalType> SignalType1 
        {
            [DebuggerStepThrough]
            get { return signalType1; }
            [DebuggerStepThrough]
            set { signalType1 = value; }
        }

        public System.Nullable<TSignalType> SignalType2 
        {
            [DebuggerStepThrough]
            get { return signalType2; }
            [DebuggerStepThrough]
            set { signalType2 = value; }
        }

        public System.Int16? SiSiParm1 
        {
            [DebuggerStepThrough]
            get { return siSiParm1; }
            [DebuggerStepThrough]
            set { siSiParm1 = value; }
        }

        public System.Int16? SiSiParm2 
        {
            [DebuggerStepThrough]
            get { return siSiParm2; }
            [DebuggerStepThrough]
            set { siSiParm2 = value; }
        }

        public System.Nullable<TSpeechThresholdType> SpeechThresType 
        {
            [DebuggerStepThrough]
            get { return speechThresType; }
            [DebuggerStepThrough]
            set { speechThresType = value; }
        }

        public System.Nullable<TTransCalStand> TransCalStand1 
        {
            [DebuggerStepThrough]
            get { return transCalStand1; }
            [DebuggerStepThrough]
            set { transCalStand1 = value; }
        }

        public System.Nullable<TTransCalStand> TransCalStand2 
        {
            [DebuggerStepThrough]
            get { return transCalStand2; }
            [DebuggerStepThrough]
            set { transCalStand2 = value; }
        }

        /// <summary>
        /// The transducer description is a plain string, so null is stored as given. LenTransDescr
        /// reports 0 for it.
        /// </summary>
        public string TransDescr
        {
            [DebuggerStepThrough]
            get { return transDescr; }
            [DebuggerStepThrough]
            set { transDescr = value; }
        }

        public System.Nullable<TTransType> TransType1 
        {
            [DebuggerStepThrough]
            get { return transType1; }
            [DebuggerStepThrough]
            set { transType1 = value; }
        }

        public System.Nullable<TTransType> TransType2 
        {
            [DebuggerStepThrough]
            get { return transType2; }
            [DebuggerStepThrough]
            set { transType2 = value; }
        }

        public System.Int16? WarbleModFreq1 
        {
            [DebuggerStepThrough]
            get { return warbleModFreq1; }
            [DebuggerStepThrough]
            set { warbleModFreq1 = value; }
        }

        public System.Int16? WarbleModFreq2 
        {
            [DebuggerStepThrough]
            get { return warbleModFreq2; }
            [DebuggerStepThrough]
            set { warbleModFreq2 = value; }
        }

        public System.Int16? WarbleModSize1 
        {
            [DebuggerStepThrough]
            get { return warbleModSize1; }
            [DebuggerStepThrough]
            set { warbleModSize1 = value; }
        }

        public System.Int16? WarbleModSize2 
        {
            [DebuggerStepThrough]
            get { return warbleModSize2; }
            [DebuggerStepThrough]
            set { warbleModSize2 = value; }
        }

        public SpeechDescriptorAbbreviation WordListName
        {
            [DebuggerStepThrough]
            get { return wordListName; }
            [DebuggerStepThrough]
            set { wordListName = value; }
        }

        /// <summary>
        /// The file selection does not exist in TMeasCond. FromTMeasCond always sets it to an empty
        /// string, and Convert never reads it.
        /// </summary>
        public string FileSelection
        {
            [DebuggerStepThrough]
            get { return fileSelection; }
            [DebuggerStepThrough]
            set { fileSelection = value; }
        }
        #endregion
        
        #endregion

        #region Icloneable
        /// <summary>
        /// MemberwiseClone copies every field, including the uncorrected-output snapshots and the
        /// auto-property values. All fields are value types or strings, so changing the clone's
        /// settings does not change the original.
        /// </summary>
        public object Clone()
        {
            return (this.MemberwiseClone());
        }
        #endregion
        #region IComparable
        // used for sorting according to the order needed by the application code
        private const int IndexRange = 501;
        private const int ConditionMultiplier = 1; // always 1, it is the starting point.

        /// <summary>
        /// Enum.GetValues returns members ordered by their underlying values read as unsigned
        /// numbers. Element 0 is therefore the smallest value when no member is negative. The cast
        /// to int needs an underlying type that converts to int.
        /// </summary>
        private static int MinValueOfEnum(Type type)
        {
            // make sure the members of the enum have values that are sorted in ascending order.
            return (int) Enum.GetValues(type).GetValue(0);
        }

        /// <summary>
        /// The range is last minus first, which is one less than the number of values spanned. For
        /// example, members numbered 0 to 5 give 5.
        /// </summary>
        private static int RangeOfEnum(Type type)
        {
            int max = (int)Enum.GetValues(type).GetValue(Enum.GetValues(type).Length - 1);
            int min = MinValueOfEnum(type);
            return max - min;
        }

        /// <summary>
        /// Adds one so that the result counts the values spanned. For example, members 0 to 5 give
        /// 6.
        /// </summary>
        private static int RangeOfSpeechMeasurementType()
        {
            return RangeOfEnum(typeof(SpeechMeasurementType)) + 1;
        }

        private static readonly int AudiometerTestModeMinValue = MinValueOfEnum(typeof(AudiometerTestMode));
        private static readonly int AudiometerTestModeRange = RangeOfEnum(typeof (AudiometerTestMode));

        private static readonly int ToneMeasurementTypeMinValue = MinValueOfEnum(typeof(ToneMeasurementType));
        private static readonly int ToneMeasurementTypeRange = RangeOfEnum(typeof (ToneMeasurementType));

        private static readonly int SpeechMeasurementTypeMinValue = MinValueOfEnum(typeof(SpeechMeasurementType));
        private static readonly int SpeechMeasurementTypeRange = RangeOfEnum(typeof(SpeechMeasurementType));

        /// <summary>
        /// The tone and speech measurement types share the same slot in the packed hash, so the
        /// slot must be wide enough for the larger of the two.
        /// </summary>
        private static readonly int MeasurementTypeRange = Math.Max(ToneMeasurementTypeRange,
                                                                    SpeechMeasurementTypeRange);

        private static readonly int SignalOutMinValue = MinValueOfEnum(typeof(TSignalOutput));
        private static readonly int SignalOutRange = RangeOfEnum(typeof(TSignalOutput));

       
        private static readonly int ConditionMinValue = MinValueOfEnum(typeof(THICondition));
        // only two (aided/unaided )values has meaning, this initial index is changed for a few SignalOutput values. see ValueOfThiCondition
        private static readonly int ConditionRange = RangeOfEnum(typeof(THICondition)); 


        /// <summary>
        /// The multipliers form a mixed-radix number: condition, then output, measurement type,
        /// test mode and index. For example, if the condition range were 4, the output range 10,
        /// the measurement range 6 and the test-mode range 12, the multipliers would be 1, 4, 40,
        /// 240 and 2880.
        /// </summary>
        private static readonly int SignaloutMultiplier = ConditionRange; // condition always 1 => the smallest signalOut value must start with higher integer value than 1.

        private static readonly int MeasurementTypeMultiplier = SignaloutMultiplier*SignalOutRange;
        private static readonly int AudiometerTestModeMultiplier = MeasurementTypeMultiplier*MeasurementTypeRange;

        private static readonly int IndexMultiplier = AudiometerTestModeMultiplier*AudiometerTestModeRange;

        /// <summary>
        /// Both insert conditions take AidedSound's value, so they occupy the same hash position as
        /// AidedSound. The other conditions keep their own values.
        /// </summary>
        private static int ValueOfThiCondition(THICondition condition)
        {
            switch (condition)
            {
                case THICondition.UnaidedInsert:
                    return (int)THICondition.AidedSound;

                case THICondition.AidedInsert:
                    return (int)THICondition.AidedSound;

                default:
                    {
                        return (int)condition;
                    }
            }
        }

        /// <summary>
        /// Only ReversedMD depends on the SNR flag. With SNR on it is shifted up by one, so it
        /// hashes and sorts directly after the same type without SNR. Every other type returns its
        /// plain value whatever the flag.
        /// </summary>
        private static int ValueOfSpeechMeasurementType(SpeechMeasurementType smt, Boolean snr)
        {
            // make sure that curves with SNR will be displayed after the curves without SNR
            if (smt == BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.ReversedMD) // need a value larger and and 0 range when snr is false or 1 when snr is true
            {
                return (int) smt + (snr ? 1 : 0); // ReversedMD + 0/1
            }
    
            return (int)smt;

        }

        /// <summary>
        /// The result packs several values into one integer, and CompareTo uses it for sorting.
        /// TestMode, condition1 and SignalOutput1 must be set. A speech condition also needs
        /// SpeechMeasurementType, SpeechMeasurementSnrMode and Index, and a threshold condition
        /// needs ToneMeasurementType. Values that are null throw.
        /// </summary>
        public override int GetHashCode()
        {
            #region
            // NOTICE: To check if any members is missing us the following regexp. search for .*?Default.*?=.*
            // (the "snr"(SpeechMeasurementSnrMode) detail might cause some curves/symbol to be mixed up.)
            #endregion

            var i2 = (int)TestMode - AudiometerTestModeMinValue;
            int iMeasType;
            int iIndex;

            switch (TestMode)
            {
                case AudiometerTestMode.Speech:
                    iMeasType = ValueOfSpeechMeasurementType(SpeechMeasurementType.Value, SpeechMeasurementSnrMode.Value != SnrMode.Off) - SpeechMeasurementTypeMinValue;
                    // A negative index contributes 0, the same as index 0.
                    iIndex = Index.Value < 0 ? 0 : index.Value;
                    break;
                case AudiometerTestMode.ManualThreshold: // Properties needed for Target
                case AudiometerTestMode.AutoThreshold:
                case AudiometerTestMode.AutoScreening:
                    iMeasType = (int)ToneMeasurementType.Value - ToneMeasurementTypeMinValue;
                    iIndex = 0;
                    // All three threshold modes get the same test-mode term. A manual and an
                    // automatic threshold curve with otherwise equal inputs therefore hash alike
                    // and sort together.
                    i2 = 7 - AudiometerTestModeMinValue; // tests MonitoringSetupDialog for this test mode  
                    break;
                default:
                    // For every other test mode only the condition, the folded output and the test
                    // mode itself shape the result.
                    iMeasType = 0;
                    iIndex = 0;
                    break;
            }
            // IP and AC_CLP outputs fold onto the plain AC values, so their curves take the same
            // hash position as the matching AC curve.
            var i1 = ValueOfSignalOutput(SignalOutput1.Value) - SignalOutMinValue;

            // The multipliers are compatible, because AudiometerTestMode and Index are mutually exclusive
            return 
                (ValueOfThiCondition(condition1.Value) - ConditionMinValue)
                + i1 * SignaloutMultiplier
                + iMeasType * MeasurementTypeMultiplier
                + i2 * AudiometerTestModeMultiplier 
                + iIndex * IndexMultiplier;
        }

        /// <summary>
        /// Order of signal outputs to pretend AC_L AC_R AC_B IP_L IP_R IP_B AC_CLP_L AC_CLP_R AC_CLP_B etc
        /// </summary>
        /// <param name="signalOutput1"></param>
        /// <returns></returns>
        private static int ValueOfSignalOutput(TSignalOutput? signalOutput1)
        {
            if (signalOutput1 == TSignalOutput.IP_L)
            {
                return (int)TSignalOutput.AC_L;
            }
            else if (signalOutput1 == TSignalOutput.IP_R)
            {
                return (int)TSignalOutput.AC_R;
            }
            else if (signalOutput1 == TSignalOutput.IP_B)
            {
                return (int)TSignalOutput.AC_B;
            }
            else if (signalOutput1 == TSignalOutput.AC_CLP_L)
            {
                return (int)TSignalOutput.AC_L;
            }
            else if (signalOutput1 == TSignalOutput.AC_CLP_R)
            {
                return (int)TSignalOutput.AC_R;
            }
            else if (signalOutput1 == TSignalOutput.AC_CLP_B)
            {
                return (int)TSignalOutput.AC_B;
            }
            else 
            {
                return (int)signalOutput1.Value;
            }
        }
        #endregion

        /// <summary>
        /// Tone and speech modes add the measurement type and the channel 1 output to the text. The
        /// other modes return a fixed name, and a null or unlisted TestMode returns "Unknown
        /// TestMode".
        /// </summary>
        public override string ToString()
        {
            switch (TestMode)
            {
                case AudiometerTestMode.Ablb:
                    return "ABLB";

                case AudiometerTestMode.ManualThreshold:
                case AudiometerTestMode.AutoThreshold:
                case AudiometerTestMode.AutoScreening:
                case AudiometerTestMode.ToneUcl:
                case AudiometerTestMode.ToneMcl:
                    return "Tone, " +  ToneMeasurementType + ", " + signalOutput1;

                case AudiometerTestMode.MhaHis:
                    return "MhaHis";

                case AudiometerTestMode.None:
                    return "None";

                case AudiometerTestMode.Sisi:
                    return "SiSi";

                case AudiometerTestMode.Dli:
                    return "DLI";

                case AudiometerTestMode.Speech:
                    return "Speech, " + SpeechMeasurementType + ", " + signalOutput1;

                case AudiometerTestMode.Stenger:
                    return "Stenger";

                default:
                    return "Unknown TestMode";
            }
        }

        #region Equals and HashCode

        /// <summary>
        /// Tests for equality between objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any object that is not a MeasCond, including null, is unequal.
            MeasCond objBuddy = obj as MeasCond;

            if (objBuddy == null)
            {
                return false;
            }

            // The hash contributes the test mode, the measurement type and the SNR mode, which
            // PrivateEquals does not compare. Both steps must agree for a true result. Computing
            // the hash throws if either instance lacks the values GetHashCode unwraps.
            if (GetHashCode() != objBuddy.GetHashCode())
            {
                return false;
            }

            return PrivateEquals(objBuddy);
        }

        /// <summary>
        /// Compares field by field to check that the content is the same. Don't call this method unless the hashcode matches
        /// </summary>
        /// <returns></returns>
        private bool PrivateEquals(MeasCond m)
        {
            if(m._dBWeighting1 == _dBWeighting1
                && m._dBWeighting2 == _dBWeighting2)
            {
                if(m.aMModSize1 == aMModSize1
                    && m.aMModSize2 == aMModSize2)
                {
                    if(m.aUXParm1 == aUXParm1
                        && m.aUXParm2 == aUXParm2
                        && m.aUXParmDescr == aUXParmDescr)
                    {
                        if(m.condition1 == condition1
                            && m.condition2 == condition2)
                        {
                            if(m.fMModSize1 == fMModSize1
                                && m.fMModSize2 == fMModSize2
                                && m.hIDescr == hIDescr)
                            {
                                if(m.offTime1 == offTime1
                                    && m.offTime2 == offTime2)
                                {
                                    if(m.onTime1 == onTime1
                                        && m.onTime2 == onTime2)
                                    {
                                        if(m.presentType1 == presentType1
                                            && m.presentType2 == presentType2)
                                        {
                                            if(m.pulseDutyCycle1 == pulseDutyCycle1
                                                && m.pulseDutyCycle2 == pulseDutyCycle2)
                                            {
                                                if(m.pulseModFreq1 == pulseModFreq1
                                                    && m.pulseModFreq2 == pulseModFreq2)
                                                {
                                                    if(m.signalOutput1 == signalOutput1
                                                        && m.signalOutput2 == signalOutput2)
                                                    {
                                                        if(m.signalType1 == signalType1
                                                            && m.signalType2 == signalType2)
                                                        {
                                                            if(m.siSiParm1 == siSiParm1
                                                                && m.siSiParm2 == siSiParm2)
                                                            {
                                                                if(m.speechThresType == speechThresType)
                                                                {
                                                                    if(m.transCalStand1 == transCalStand1
                                                                        && m.transCalStand2 == transCalStand2
                                                                        && m.transDescr == transDescr)
                                                                    {
                                                                        if(m.transType1 == transType1
                                                                            && m.transType2 == transType2)
                                                                        {
                                                                            if(m.warbleModFreq1 == warbleModFreq1
                                                                                && m.warbleModFreq2 == warbleModFreq2)
                                                                            {
                                                                                if(m.warbleModSize1 == warbleModSize1
                                                                                    && m.warbleModSize2 == warbleModSize2)
                                                                                {
                                                                                    if(m.wordListName == wordListName
                                                                                        && m.fileSelection == fileSelection)
                                                                                    {
                                                                                        // Index is compared through the raw field, so two
                                                                                        // negative indices differ here even though the hash
                                                                                        // maps both to 0.
                                                                                        if(m.index == index)
                                                                                        {
                                                                                           return true;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #region IComparable<IMeasCond> Members

        /// <summary>
        /// Compares measurement index based on the hashcodes. See GetHashCode.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(IMeasCond other)
        {
            int hash1 = GetHashCode();
            int hash2 = other.GetHashCode();

            if (hash1 < hash2)
            {
                return -1;
            }
            else if (hash1 > hash2)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// The explicit IMeasCond members unwrap each nullable with Value. Reading an unset value
        /// through the interface throws InvalidOperationException, while the public nullable
        /// properties report null.
        /// </summary>
        AudiometerTestMode IMeasCond.TestMode
        {
            get { return TestMode.Value; }
        }

        ToneMeasurementType IMeasCond.ToneMeasurementType
        {
            get { return this.ToneMeasurementType.Value; }
        }

        SpeechMeasurementType IMeasCond.SpeechMeasurementType
        {
            get { return SpeechMeasurementType.Value; }
        }

        Int16 IMeasCond.SpeechMeasurementSNRinDB
        {
            get { return SpeechMeasurementSNRinDB.Value; }
        }

        SnrMode IMeasCond.SpeechMeasurementSnrMode
        {
            get { return SpeechMeasurementSnrMode.Value; }
        }

        SoundSource IMeasCond.SoundSourceSelection
        {
            get { return SoundSourceSelection.Value; }
        }

        SpeechStimulusSource IMeasCond.SpeechStimulusSourceSelection
        {
            get { return SpeechStimulusSourceSelection.Value; }
        }

        Boolean IMeasCond.SeparateSpeechAndNoise
        {
            get { return SeparateSpeechAndNoise.Value; }
        }

        Boolean IMeasCond.ContPlayback
        {
            get { return ContPlayback.Value; }
        }

        Boolean IMeasCond.IncludeBoneConduction
        {
            get { return IncludeBoneConduction.Value; }
        }

        InteroctaveFreqUsages IMeasCond.InteroctaveFrequencies
        {
            get { return InteroctaveFrequencies.Value; }
        }

        Boolean IMeasCond.MaskingWarningsSupported
        {
            get { return MaskingWarningsSupported.Value; }
        }

        BoneConductorSelection IMeasCond.BoneConductorSelection
        {
            get { return this.BoneConductorSelection.Value; }
        }

        InsertPhoneSelection IMeasCond.InsertPhoneSelection
        {
            get { return this.InsertPhoneSelection.Value; }
        }

        PatientResponderSelection IMeasCond.PatientResponderSelection
        {
            get { return this.PatientResponderSelection.Value; }
        }

        Boolean IMeasCond.Ch1IsAllwaysStimulus
        {
            get { return Ch1IsAllwaysStimulus.Value; }
        }

        LoudnessScalingMethod IMeasCond.LsMethod
        {
            get { return LsMethod.Value; }
        }

        Boolean IMeasCond.UseMultiSpeaker
        {
            get { return UseMultiSpeaker.Value; }
        }

        SpeakerSelection IMeasCond.SpeakerSelection1
        {
            get { return SpeakerSelection1.Value; }
        }

        SpeakerSelection IMeasCond.SpeakerSelection2
        {
            get { return SpeakerSelection2.Value; }
        }

        SpeakerSelection IMeasCond.SpeakerSelectionTalkOver
        {
            get { return SpeakerSelectionTalkOver.Value; }
        }

        EarStates IMeasCond.MultiSpeakerSaveAs
        {
            get { return MultiSpeakerSaveAs.Value; }
        }

        /// <summary>
        /// The interface index is unwrapped as is, so a negative stored index is reported unchanged
        /// even though GetHashCode treats it as 0.
        /// </summary>
        int IMeasCond.Index
        {
            get { return Index.Value; }
        }

        Boolean IMeasCond.UncorrelatedNoise
        {
            get { return UncorrelatedNoise.Value; }
        }

        Int16 IMeasCond.AMModSize1
        {
            get { return AMModSize1.Value; }
        }

        Int16 IMeasCond.AMModSize2
        {
            get { return AMModSize2.Value; }
        }

        /// <summary>
        /// The two AUX parameters are the only interface members that map null to a value, here
        /// None, instead of throwing.
        /// </summary>
        TAUXParm IMeasCond.AUXParm1
        {
            get { return AUXParm1 == null ? TAUXParm.None : AUXParm1.Value; }
        }

        TAUXParm IMeasCond.AUXParm2
        {
            get { return AUXParm2 == null ? TAUXParm.None : AUXParm2.Value; }
        }

        THICondition IMeasCond.Condition1
        {
            get { return Condition1.Value; }
        }

        THICondition IMeasCond.Condition2
        {
            get { return Condition2.Value; }
        }

        TdBWeighting IMeasCond.dBWeighting1
        {
            get { return dBWeighting1.Value; }
        }

        TdBWeighting IMeasCond.dBWeighting2
        {
            get { return dBWeighting2.Value; }
        }

        Int16 IMeasCond.FMModSize1
        {
            get { return FMModSize1.Value; }
        }

        Int16 IMeasCond.FMModSize2
        {
            get { return FMModSize2.Value; }
        }

        Int16 IMeasCond.OffTime1
        {
            get { return OffTime1.Value; }
        }

        Int16 IMeasCond.OffTime2
        {
            get { return OffTime2.Value; }
        }

        Int16 IMeasCond.OnTime1
        {
            get { return OnTime1.Value; }
        }

        Int16 IMeasCond.OnTime2
        {
            get { return OnTime2.Value; }
        }

        TPresentType IMeasCond.PresentType1
        {
            get { return PresentType1.Value; }
        }

        TPresentType IMeasCond.PresentType2
        {
            get { return PresentType2.Value; }
        }

        Int16 IMeasCond.PulseDutyCycle1
        {
            get { return PulseDutyCycle1.Value; }
        }

        Int16 IMeasCond.PulseDutyCycle2
        {
            get { return PulseDutyCycle2.Value; }
        }

        Int16 IMeasCond.PulseModFreq1
        {
            get { return PulseModFreq1.Value; }
        }

        Int16 IMeasCond.PulseModFreq2
        {
            get { return PulseModFreq2.Value; }
        }

        TSignalOutput IMeasCond.SignalOutput1
        {
            get { return SignalOutput1.Value; }
        }

        TSignalOutput IMeasCond.SignalOutput2
        {
            get { return SignalOutput2.Value; }
        }

        TSignalType IMeasCond.SignalType1
        {
            get { return SignalType1.Value; }
        }

        TSignalType IMeasCond.SignalType2
        {
            get { return SignalType2.Value; }
        }

        Int16 IMeasCond.SiSiParm1
        {
            get { return SiSiParm1.Value; }
        }

        Int16 IMeasCond.SiSiParm2
        {
            get { return SiSiParm2.Value; }
        }

        TSpeechThresholdType IMeasCond.SpeechThresType
        {
            get { return SpeechThresType.Value; }
        }

        TTransCalStand IMeasCond.TransCalStand1
        {
            get { return TransCalStand1.Value; }
        }

        TTransCalStand IMeasCond.TransCalStand2
        {
            get { return TransCalStand2.Value; }
        }

        TTransType IMeasCond.TransType1
        {
            get { return TransType1.Value; }
        }

        TTransType IMeasCond.TransType2
        {
            get { return TransType2.Value; }
        }

        Int16 IMeasCond.WarbleModFreq1
        {
            get { return WarbleModFreq1.Value; }
        }

        Int16 IMeasCond.WarbleModFreq2
        {
            get { return WarbleModFreq2.Value; }
        }

        Int16 IMeasCond.WarbleModSize1
        {
            get { return WarbleModSize1.Value; }
        }

        Int16 IMeasCond.WarbleModSize2
        {
            get { return WarbleModSize2.Value; }
        }

        /// <summary>
        /// The channel numbers have no backing field. They are unwrapped from the auto-properties,
        /// which Initialize sets to 1 and 2.
        /// </summary>
        Int16 IMeasCond.InputChannelNo1
        {
            get { return InputChannelNo1.Value; }
        }

        Int16 IMeasCond.InputChannelNo2
        {
            get { return InputChannelNo2.Value; }
        }

        Boolean IMeasCond.StoreSeparateNonMaskingCurves
        {
            get { return StoreSeparateNonMaskingCurves.Value; }
        }

        Boolean IMeasCond.TurnMaskingOffOnStore
        {
            get { return TurnMaskingOffOnStore.Value; }
        }

        Boolean IMeasCond.ResetLevelOnTransducerChange
        {
            get { return ResetLevelOnTransducerChange.Value; }
        }

        Boolean IMeasCond.TurnOffMaskingWhenChangingEar
        {
            get { return TurnOffMaskingWhenChangingEar.Value; }
        }
        Boolean IMeasCond.BSAMode
        {
            get { return BSAMode.Value; }
        }

        Boolean IMeasCond.FrontBackSpeaker
        {
            get { return FrontBackSpeaker.Value; }
        }
        #region IDeltaMeasCond Methods
        /// <summary>
        /// The result starts from the defaults, but the merge then overwrites every public
        /// read/write property. Where both inputs are null, the result holds null rather than the
        /// default.
        /// </summary>
        public static MeasCond CreateMergedMeasCond(MeasCond orgCond, MeasCond deltaCond)
        {
            MeasCond tmpMeasCond = new MeasCond();
            MergeDeltaMeasCond(tmpMeasCond, orgCond, deltaCond);
            return tmpMeasCond;
        }

        public static void MergeDeltaMeasCond(MeasCond newCond, MeasCond orgCond, MeasCond deltaCond)
        {
            
            // GetProperties returns only public instance properties. The explicit IMeasCond
            // members are private and are skipped, as are the read-only Len, Is, Uncorrected and
            // DebugString properties, which fail the CanWrite check.
            var properties = typeof(MeasCond).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach(PropertyInfo property in properties)
            {
                // This check flags properties that have getter and setter (but there is a chance a potential failing factory 
                //method (ex. to create the ProcEnv) will go silent.
                if(property.CanRead && property.CanWrite)
                {
                    // The delta value wins when it is non-null. For example, a null delta
                    // SignalOutput1 with an original AC_L yields AC_L, and a delta IP_R yields
                    // IP_R. The original is read only when the delta is null, so a null orgCond
                    // throws TargetException at that point.
                    object propValue = property.GetValue(deltaCond, null) ?? property.GetValue(orgCond, null);
                    
                    // The value goes through the property setter, so Index's cap and the
                    // BoneConductorSelection trace apply during merges.
                    property.SetValue(newCond, propValue, null);
                }
            }
        }

        /// <summary>
        /// Null arguments are allowed through to the typed overload. Any other IMeasCond
        /// implementation is rejected with ArgumentException, because the merge reads values
        /// through MeasCond's own properties.
        /// </summary>
        public static void MergeDeltaMeasCond(MeasCond newCond, IMeasCond orgCondInterface, IMeasCond deltaCondInterface)
        {
            MeasCond orgCond = orgCondInterface as MeasCond;

            if(orgCondInterface != null && orgCond == null)
            {
                throw new ArgumentException("MergeDeltaMeasCond says: Unknown IMeasCond implementation (orgCond): " + orgCondInterface.GetType());
            }

            MeasCond deltaCond = deltaCondInterface as MeasCond;

            if(deltaCondInterface != null && deltaCond == null)
            {
                throw new ArgumentException("MergeDeltaMeasCond says: Unknown IMeasCond implementation (deltaCond): " + deltaCondInterface.GetType());
            }

            MergeDeltaMeasCond(newCond, orgCond, deltaCond);
        }

        // removes the properties from orgCond that is not present in filter, 
        public static MeasCond GetFilteredCloneFrom(IMeasCond orgCond, IMeasCond filter)
        {
            // Starts from an all-null instance. Each public read/write property takes orgCond's
            // value only where filter holds a non-null value; filter's own values are never
            // copied. Both arguments must be MeasCond instances, since the PropertyInfo objects
            // belong to MeasCond and reflection rejects other targets.
            MeasCond filteredCond = new MeasCond(false);

            var properties = typeof(MeasCond).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
            {
                if (property.CanRead && property.CanWrite)
                {
                    if(property.GetValue(filter, null) != null)
                    {
                        object prop = property.GetValue(orgCond, null);
                        property.SetValue(filteredCond, prop, null);
                    }
                }
            }

            return filteredCond;
        }

        public static MeasCond CreateDeltaMeasCond(MeasCond newCond, MeasCond oldCond)
        {
            // An all-null start keeps every unchanged property null, so the result can be passed
            // to MergeDeltaMeasCond as the delta.
            MeasCond deltaMeasCond = new MeasCond(false);
            ExtractDeltaMeasCond(deltaMeasCond, newCond, oldCond);

            return deltaMeasCond;
        }

        /// <summary>
        /// Properties with no setter are skipped, as in the merge. Each delta property holds the
        /// new value only where it differs from the old one.
        /// </summary>
        public static void ExtractDeltaMeasCond(MeasCond deltaCond, MeasCond newCond, MeasCond oldCond)
        {
            var properties = typeof(MeasCond).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach(PropertyInfo property in properties)
            {
                if(property.CanRead && property.CanWrite)
                {
                    object valueNew = property.GetValue(newCond, null);
                    object valueOld = property.GetValue(oldCond, null);
                    // Values are compared after boxing, so nullable enums and numbers compare by
                    // value and strings by content. For example, an old IP_L and a new IP_L give
                    // null, while an old IP_L and a new AC_R give AC_R. A value that changed to
                    // null is also recorded as null.
                    property.SetValue(deltaCond, valueNew == null || valueNew.Equals(valueOld) ? null : valueNew, null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Only one channel is written. When useChannel1 is true, signalOutputTwo is ignored, and
        /// otherwise signalOutputOne is.
        /// </summary>
        public void SetSignalOutput(Boolean useChannel1, TSignalOutput signalOutputOne, TSignalOutput signalOutputTwo)
        {
            if (useChannel1)
            {
                SignalOutput1 = signalOutputOne;
    
            }
            else
            {
                SignalOutput2 = signalOutputTwo;
            }
        }
        /// <summary>
        /// Both outputs must be set. The snapshot is taken before any rewrite, so for example
        /// AC_CLP_L becomes AC_L while SignalOutput1Uncorrected still reports AC_CLP_L. A second
        /// call overwrites the snapshot with the already corrected values.
        /// </summary>
        public void CorrectAc2ToAc()
        {
            signalOutput1Uncorrected = SignalOutput1.Value;
            signalOutput2Uncorrected = SignalOutput2.Value;
            // The checks run in sequence, and a rewritten value is a plain AC output that matches
            // none of the later checks. At most one rewrite happens per channel.
            if (SignalOutput1.Value == TSignalOutput.AC_CLP_B)
            {
                SignalOutput1 = TSignalOutput.AC_B;
            }

            if (SignalOutput1.Value == TSignalOutput.AC_CLP_L)
            {
                SignalOutput1 = TSignalOutput.AC_L;
            }

            if (SignalOutput1.Value == TSignalOutput.AC_CLP_R)
            {
                SignalOutput1 = TSignalOutput.AC_R;
            }

            if (SignalOutput2.Value == TSignalOutput.AC_CLP_B)
            {
                SignalOutput2 = TSignalOutput.AC_B;
            }

            if (SignalOutput2.Value == TSignalOutput.AC_CLP_L)
            {
                SignalOutput2 = TSignalOutput.AC_L;
            }

            if (SignalOutput2.Value == TSignalOutput.AC_CLP_R)
            {
                SignalOutput2 = TSignalOutput.AC_R;
            }
        }

        public void Swap()
        {
            #region
            //NOTICE: To check if any members is missing us the following regexp. search for .*?Default.*?=.*
            //also MEchaniklCalOnPropChange must be changed
            #endregion

            System.Int16? aMModSize1 = AMModSize1;
            // The locals shadow the private fields of the same names, and every exchange goes
            // through the properties. Values with no channel pair, such as the description
            // strings, the word list, the test mode and SpeakerSelectionTalkOver, stay as they
            // are. The uncorrected-output snapshots are not exchanged either.
            AMModSize1 = AMModSize2;
            AMModSize2 = aMModSize1;

            System.Nullable<TAUXParm> aUXParm1 = AUXParm1;
            AUXParm1 = AUXParm2;
            AUXParm2 = aUXParm1;

            System.Nullable<THICondition> condition1 = Condition1;
            Condition1 = Condition2;
            Condition2 = condition1;

            System.Nullable<TdBWeighting> dBWeightingValue1 = dBWeighting1; 
            dBWeighting1 = dBWeighting2;
            dBWeighting2 = dBWeightingValue1;

            System.Int16? fMModSize1 = FMModSize1;
            FMModSize1 = FMModSize2;
            FMModSize2 = fMModSize1;

            // The input channels are exchanged too. A condition on inputs 1 and 2 becomes inputs 2
            // and 1, which makes IsEmpty return false.
            System.Int16? inputChannelNo1 = InputChannelNo1;
            InputChannelNo1 = InputChannelNo2;
            InputChannelNo2 = inputChannelNo1;

            System.Int16? offTime1 = OffTime1;
            OffTime1 = OffTime2;
            OffTime2 = offTime1;

            System.Int16? onTime1 = OnTime1;
            OnTime1 = OnTime2;
            OnTime2 = onTime1;

            System.Nullable<TPresentType> presentType1 = PresentType1;
            PresentType1 = PresentType2;
            PresentType2 = presentType1;

            System.Int16? pulseDutyCycle1 = PulseDutyCycle1;
            PulseDutyCycle1 = PulseDutyCycle2;
            PulseDutyCycle2 = pulseDutyCycle1;

            System.Int16? pulseModFreq1 = PulseModFreq1;
            PulseModFreq1 = PulseModFreq2;
            PulseModFreq2 = pulseModFreq1;

            System.Nullable<TSignalOutput> signalOutput1 = SignalOutput1;
            SignalOutput1 = SignalOutput2;
            SignalOutput2 = signalOutput1;

            System.Nullable<TSignalType> signalType1 = SignalType1;
            SignalType1 = SignalType2;
            SignalType2 = signalType1;

            System.Int16? siSiParm1 = SiSiParm1;
            SiSiParm1 = SiSiParm2;
            SiSiParm2 = siSiParm1;

            System.Nullable<TTransCalStand> transCalStand1 = TransCalStand1;
            TransCalStand1 = TransCalStand2;
            TransCalStand2 = transCalStand1;

            System.Nullable<TTransType> transType1 = TransType1;
            TransType1 = TransType2;
            TransType2 = transType1;

            System.Int16? warbleModFreq1 = WarbleModFreq1;
            WarbleModFreq1 = WarbleModFreq2;
            WarbleModFreq2 = warbleModFreq1;

            System.Int16? warbleModSize1 = WarbleModSize1;
            WarbleModSize1 = WarbleModSize2;
            WarbleModSize2 = warbleModSize1;

            System.Nullable<SpeakerSelection> speakerSelection1 = SpeakerSelection1;
            SpeakerSelection1 = SpeakerSelection2;
            SpeakerSelection2 = speakerSelection1;

            // Only Left and Right are flipped. Any other value, or null, stays as it is.
            if (MultiSpeakerSaveAs.HasValue)
            {
                if (MultiSpeakerSaveAs.Value == EarStates.Right)
                {
                    MultiSpeakerSaveAs = EarStates.Left;
                }
                else if (MultiSpeakerSaveAs.Value == EarStates.Left)
                {
                    MultiSpeakerSaveAs = EarStates.Right;
                }
            }
        }

        /// <summary>
        /// Both outputs must be set, since they are unwrapped with Value. MeasCondHelper.ChangeSide
        /// gives each output its new side, and nothing else about the condition changes.
        /// </summary>
        public void ChangeRoutingSides()
        {
			SignalOutput1 = MeasCondHelper.ChangeSide(SignalOutput1.Value);
            SignalOutput2 = MeasCondHelper.ChangeSide(SignalOutput2.Value);
        }

        #region Private Helper method

        /// <summary>
        /// FromTMeasCond calls this after the transducer types have been replaced. Both TransType
        /// values must therefore be set when it runs. Each channel is handled on its own.
        /// </summary>
        private void SubstituteACWithIP()
        {
            if(TTransTypeHelper.IsInsert(TransType1.Value))
            {
                SignalOutput1 = ACToInsert(SignalOutput1.Value);
                TransType1 = EnsureNoUser1TransDucer(TransType1.Value);
            }

            if(TTransTypeHelper.IsInsert(TransType2.Value))
            {
                SignalOutput2 = ACToInsert(SignalOutput2.Value);
                TransType2 = EnsureNoUser1TransDucer(TransType2.Value);
            }
        }

        #endregion

        /// <summary>
        /// Only channel 1's condition decides the result, and it must be set. The mapping comes
        /// from EnumUtil.AidedConditionFromTHICondition.
        /// </summary>
        public AidedCondition GetAided()
        {
            return EnumUtil.AidedConditionFromTHICondition(Condition1.Value);
        }

        #region Debug properties for easy to view fancy expression in debugger

        /// <summary>
        /// DebuggerDisplay on the class shows this text. It covers only the two outputs, the two
        /// signal types and the tone measurement type, and line breaks are removed so it stays on
        /// one line in the debugger.
        /// </summary>
        public string DebugString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(String.Format("SignalOutput1/2: [{0},{1}]. ", SignalOutput1,SignalOutput2));
                sb.Append(String.Format("SignalType1/2: [{0},{1}]. ", SignalType1,SignalType2));
                sb.Append(String.Format("ToneMeasurementType: [{0}]. ", ToneMeasurementType));

                return sb.ToString().Replace(Environment.NewLine, "");
            }
        }
        #endregion
    }
}
