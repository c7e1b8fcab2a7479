/*
 * Holds a flat snapshot of audiometer measurement settings as public fields and converts it to and
 * from the measurement condition types. SetFromMeasCond fills the snapshot from an IMeasCond,
 * ToMeasCond builds a new MeasCond from a snapshot, and Clone makes a field-by-field copy. The
 * three methods cover the same settings. VersionNumber and SpeechRowId belong only to the
 * snapshot, and within this class only the constructor and Clone touch them. A new setting must be
 * added to the field list and to all three methods, or one of the copy paths will drop it.
 */
using System;
using System.Linq;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A state container.
    /// Used to persist states in Load/SaveMeasCond methods in AudiometerPersistanceService.
    /// </summary>
    public sealed class PersistedMeasCond : ICloneable
    {
        /// <summary>For future file format changes/updates</summary>
        const int VersionNumberConstant = 2;

        /// <summary>For future file format changes/updates</summary>
        public int VersionNumber;

        /// <summary>Used by DbAdapter</summary>
        public int SpeechRowId;

        /// <summary>
        /// TestMode through FrontBackSpeaker form the shared setting list. Each is copied under the
        /// same name in Clone, ToMeasCond and SetFromMeasCond, except Ch1IsAlwaysStimulus, whose
        /// counterpart is spelled differently.
        /// </summary>
        public AudiometerTestMode TestMode;
        public ToneMeasurementType ToneMeasurementType;
        /// <summary>
        /// This and the other AudCommon settings are typed with fully qualified names, because the
        /// usings at the top of the file do not import BriteMex.Data.Audiogram.AudCommon.
        /// </summary>
        public BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType SpeechMeasurementType;
        /// <summary>
        /// As a short it holds whole values from -32768 to 32767. It is copied straight through,
        /// with no range check anywhere in this class.
        /// </summary>
        public short SpeechMeasurementSNRinDB;

        /// <summary>New as of version 2.0</summary>
        public SnrMode SpeechMeasurementSnrMode;

        /// <summary>
        /// Selection fields are plain assignments in every copy path, so whatever value the source
        /// holds passes through unchanged. Nothing here checks how the selections combine.
        /// </summary>
        public SoundSource SoundSourceSelection;
        public SpeechStimulusSource SpeechStimulusSourceSelection;
        /// <summary>
        /// Boolean switches like this one start as false in a new instance, because the constructor
        /// sets only VersionNumber.
        /// </summary>
        public bool SeparateSpeechAndNoise;
        public bool ContPlayback;
        public bool IncludeBoneConduction;
        public InteroctaveFreqUsages InteroctaveFrequencies;
        public bool MaskingWarningsSupported;
        public BoneConductorSelection BoneConductorSelection;
        public InsertPhoneSelection InsertPhoneSelection;
        public PatientResponderSelection PatientResponderSelection;

        /// <summary>
        /// Named Ch1IsAlwaysStimulus here but mapped to and from the member spelled
        /// Ch1IsAllwaysStimulus on MeasCond and IMeasCond. Renaming either side means updating both
        /// ToMeasCond and SetFromMeasCond.
        /// </summary>
        public bool Ch1IsAlwaysStimulus;

        /// <summary>
        /// This flag and the three speaker selections after it are copied independently. No code in
        /// this class keeps the selections in step with the flag.
        /// </summary>
        public bool UseMultiSpeaker;
        public SpeakerSelection SpeakerSelection1;
        public SpeakerSelection SpeakerSelection2;
        public SpeakerSelection SpeakerSelectionTalkOver;
        public EarStates MultiSpeakerSaveAs;
        /// <summary>
        /// A plain int copied without range checks. Nothing in this class reads it as an index.
        /// </summary>
        public int Index;
        /// <summary>
        /// Like every field from TestMode onward, this one takes part in all three copy paths.
        /// </summary>
        public bool UncorrelatedNoise;

        /// <summary>
        /// From here most settings come in pairs ending in 1 and 2. Each half of a pair is copied
        /// separately, so the two halves may hold different values.
        /// </summary>
        public short AMModSize1;
        public short AMModSize2;
        /// <summary>
        /// String settings start as null in a new instance and are copied by reference. Strings are
        /// immutable, so a clone and its source cannot change each other through them.
        /// </summary>
        public string AUXParmDescr;
        /// <summary>
        /// Assigned directly in Clone. If THICondition is a reference type, the copy and the source
        /// share the same object; if it is a value type, each gets its own.
        /// </summary>
        public BriteMex.Data.Audiogram.AudCommon.THICondition Condition1;
        public BriteMex.Data.Audiogram.AudCommon.THICondition Condition2;
        public BriteMex.Data.Audiogram.AudCommon.TdBWeighting dBWeighting1;
        public BriteMex.Data.Audiogram.AudCommon.TdBWeighting dBWeighting2;
        /// <summary>
        /// The modulation-size pairs are shorts, copied as is like the AM pair above.
        /// </summary>
        public short FMModSize1;
        public short FMModSize2;
        public string HIDescr;
        /// <summary>
        /// The off-time and on-time pairs are independent shorts. No relation between them, such as
        /// one bounding the other, is enforced here.
        /// </summary>
        public short OffTime1;
        public short OffTime2;
        public short OnTime1;
        public short OnTime2;
        public BriteMex.Data.Audiogram.AudCommon.TPresentType PresentType1;
        public BriteMex.Data.Audiogram.AudCommon.TPresentType PresentType2;
        /// <summary>
        /// Copied like the other short pairs, with no check that the value lies in any particular
        /// range.
        /// </summary>
        public short PulseDutyCycle1;
        public short PulseDutyCycle2;
        public BriteMex.Data.Audiogram.AudCommon.TSignalOutput SignalOutput1;
        public BriteMex.Data.Audiogram.AudCommon.TSignalOutput SignalOutput2;
        public BriteMex.Data.Audiogram.AudCommon.TSignalType SignalType1;
        public BriteMex.Data.Audiogram.AudCommon.TSignalType SignalType2;
        public short SiSiParm1;
        public short SiSiParm2;
        /// <summary>
        /// A single setting with no 1/2 pair, placed among the paired ones. It is still copied in
        /// all three methods.
        /// </summary>
        public BriteMex.Data.Audiogram.AudCommon.TSpeechThresholdType SpeechThresType;
        public BriteMex.Data.Audiogram.AudCommon.TTransCalStand TransCalStand1;
        public BriteMex.Data.Audiogram.AudCommon.TTransCalStand TransCalStand2;
        public string TransDescr;
        public BriteMex.Data.Audiogram.AudCommon.TTransType TransType1;
        public BriteMex.Data.Audiogram.AudCommon.TTransType TransType2;
        /// <summary>
        /// Text settings such as this one and FileSelection behave like the other strings: null
        /// until set, and copied by reference.
        /// </summary>
        public string WordListName;
        public string FileSelection;
        /// <summary>
        /// The input channel numbers are shorts copied without validation, so a negative value
        /// passes through all three methods unchanged.
        /// </summary>
        public short InputChannelNo1;
        public short InputChannelNo2;
        /// <summary>
        /// This flag and the three after it are stored and copied here but not read by any logic in
        /// this class.
        /// </summary>
        public bool StoreSeparateNonMaskingCurves;
        public bool TurnMaskingOffOnStore;
        public bool TurnOffMaskingWhenChangingEar;
        public bool ResetLevelOnTransducerChange;
        public bool BSAMode;

        /// <summary>New as of 1.6</summary>
        public bool FrontBackSpeaker;

        /// <summary>
        /// Only VersionNumber gets a value here. Every other field keeps its type's default (false,
        /// zero or null) until it is assigned.
        /// </summary>
        public PersistedMeasCond()
        {
            // New instances are stamped with VersionNumberConstant, which is 2. Clone then
            // overwrites it, because an object initializer runs after the constructor; a copy of
            // an instance holding 1 therefore keeps 1.
            VersionNumber = VersionNumberConstant;
        }

        /// <summary>
        /// Makes a shallow, field-by-field copy and returns it as object to satisfy ICloneable. The
        /// result has to be cast back to PersistedMeasCond.
        /// </summary>
        public object Clone()
        {
            // Unlike the conversion methods, this initializer also copies VersionNumber and
            // SpeechRowId. Right-hand names written without "this", such as
            // ResetLevelOnTransducerChange and BSAMode, still read the source instance, because
            // only the left-hand names refer to the new object.
            return new PersistedMeasCond
            {
                VersionNumber = this.VersionNumber,
                SpeechRowId = this.SpeechRowId,
                TestMode = this.TestMode,
                ToneMeasurementType = this.ToneMeasurementType,
                SpeechMeasurementType = this.SpeechMeasurementType,
                SpeechMeasurementSNRinDB = this.SpeechMeasurementSNRinDB,
                SpeechMeasurementSnrMode = this.SpeechMeasurementSnrMode,
                SoundSourceSelection = this.SoundSourceSelection,
                SpeechStimulusSourceSelection = this.SpeechStimulusSourceSelection,
                SeparateSpeechAndNoise = this.SeparateSpeechAndNoise,
                ContPlayback = this.ContPlayback,
                IncludeBoneConduction = this.IncludeBoneConduction,
                InteroctaveFrequencies = this.InteroctaveFrequencies,
                MaskingWarningsSupported = this.MaskingWarningsSupported,
                BoneConductorSelection = this.BoneConductorSelection,
                InsertPhoneSelection = this.InsertPhoneSelection,
                PatientResponderSelection = this.PatientResponderSelection,
                Ch1IsAlwaysStimulus = this.Ch1IsAlwaysStimulus,
                UseMultiSpeaker = this.UseMultiSpeaker,
                SpeakerSelection1 = this.SpeakerSelection1,
                SpeakerSelection2 = this.SpeakerSelection2,
                SpeakerSelectionTalkOver = this.SpeakerSelectionTalkOver,
                MultiSpeakerSaveAs = this.MultiSpeakerSaveAs,
                Index = this.Index,
                UncorrelatedNoise = this.UncorrelatedNoise,
                AMModSize1 = this.AMModSize1,
                AMModSize2 = this.AMModSize2,
                AUXParmDescr = this.AUXParmDescr,
                Condition1 = this.Condition1,
                Condition2 = this.Condition2,
                dBWeighting1 = this.dBWeighting1,
                dBWeighting2 = this.dBWeighting2,
                FMModSize1 = this.FMModSize1,
                FMModSize2 = this.FMModSize2,
                HIDescr = this.HIDescr,
                OffTime1 = this.OffTime1,
                OffTime2 = this.OffTime2,
                OnTime1 = this.OnTime1,
                OnTime2 = this.OnTime2,
                PresentType1 = this.PresentType1,
                PresentType2 = this.PresentType2,
                PulseDutyCycle1 = this.PulseDutyCycle1,
                PulseDutyCycle2 = this.PulseDutyCycle2,
                SignalOutput1 = this.SignalOutput1,
                SignalOutput2 = this.SignalOutput2,
                SignalType1 = this.SignalType1,
                SignalType2 = this.SignalType2,
                SiSiParm1 = this.SiSiParm1,
                SiSiParm2 = this.SiSiParm2,
                SpeechThresType = this.SpeechThresType,
                TransCalStand1 = this.TransCalStand1,
                TransCalStand2 = this.TransCalStand2,
                TransDescr = this.TransDescr,
                TransType1 = this.TransType1,
                TransType2 = this.TransType2,
                WordListName = this.WordListName,
                FileSelection = this.FileSelection,
                InputChannelNo1 = this.InputChannelNo1,
                InputChannelNo2 = this.InputChannelNo2,
                StoreSeparateNonMaskingCurves = this.StoreSeparateNonMaskingCurves,
                TurnMaskingOffOnStore = this.TurnMaskingOffOnStore,
                TurnOffMaskingWhenChangingEar = this.TurnOffMaskingWhenChangingEar,
                ResetLevelOnTransducerChange = ResetLevelOnTransducerChange,
                BSAMode = BSAMode,
                FrontBackSpeaker = this.FrontBackSpeaker,
            };
        }

        /// <summary>
        /// A static conversion that builds a fresh MeasCond from the snapshot and does not carry
        /// over VersionNumber or SpeechRowId. The argument is read at once, so a null pmc throws
        /// NullReferenceException.
        /// </summary>
        public static MeasCond ToMeasCond(PersistedMeasCond pmc)
        {
            // The initializer runs after MeasCond's constructor, so any value that constructor
            // gives a listed member is replaced by the snapshot's value. Members not listed keep
            // whatever the constructor set.
            return new MeasCond(false)
            {
                TestMode = pmc.TestMode,
                ToneMeasurementType = pmc.ToneMeasurementType,
                SpeechMeasurementType = pmc.SpeechMeasurementType,
                SpeechMeasurementSNRinDB = pmc.SpeechMeasurementSNRinDB,
                SpeechMeasurementSnrMode = pmc.SpeechMeasurementSnrMode,
                SoundSourceSelection = pmc.SoundSourceSelection,
                SpeechStimulusSourceSelection = pmc.SpeechStimulusSourceSelection,
                SeparateSpeechAndNoise = pmc.SeparateSpeechAndNoise,
                ContPlayback = pmc.ContPlayback,
                IncludeBoneConduction = pmc.IncludeBoneConduction,
                InteroctaveFrequencies = pmc.InteroctaveFrequencies,
                MaskingWarningsSupported = pmc.MaskingWarningsSupported,
                BoneConductorSelection = pmc.BoneConductorSelection,
                InsertPhoneSelection = pmc.InsertPhoneSelection,
                PatientResponderSelection = pmc.PatientResponderSelection,
                Ch1IsAllwaysStimulus = pmc.Ch1IsAlwaysStimulus,
                UseMultiSpeaker = pmc.UseMultiSpeaker,
                SpeakerSelection1 = pmc.SpeakerSelection1,
                SpeakerSelection2 = pmc.SpeakerSelection2,
                SpeakerSelectionTalkOver = pmc.SpeakerSelectionTalkOver,
                MultiSpeakerSaveAs = pmc.MultiSpeakerSaveAs,
                Index = pmc.Index,
                UncorrelatedNoise = pmc.UncorrelatedNoise,
                AMModSize1 = pmc.AMModSize1,
                AMModSize2 = pmc.AMModSize2,
                AUXParmDescr = pmc.AUXParmDescr,
                Condition1 = pmc.Condition1,
                Condition2 = pmc.Condition2,
                dBWeighting1 = pmc.dBWeighting1,
                dBWeighting2 = pmc.dBWeighting2,
                FMModSize1 = pmc.FMModSize1,
                FMModSize2 = pmc.FMModSize2,
                HIDescr = pmc.HIDescr,
                OffTime1 = pmc.OffTime1,
                OffTime2 = pmc.OffTime2,
                OnTime1 = pmc.OnTime1,
                OnTime2 = pmc.OnTime2,
                PresentType1 = pmc.PresentType1,
                PresentType2 = pmc.PresentType2,
                PulseDutyCycle1 = pmc.PulseDutyCycle1,
                PulseDutyCycle2 = pmc.PulseDutyCycle2,
                SignalOutput1 = pmc.SignalOutput1,
                SignalOutput2 = pmc.SignalOutput2,
                SignalType1 = pmc.SignalType1,
                SignalType2 = pmc.SignalType2,
                SiSiParm1 = pmc.SiSiParm1,
                SiSiParm2 = pmc.SiSiParm2,
                SpeechThresType = pmc.SpeechThresType,
                TransCalStand1 = pmc.TransCalStand1,
                TransCalStand2 = pmc.TransCalStand2,
                TransDescr = pmc.TransDescr,
                TransType1 = pmc.TransType1,
                TransType2 = pmc.TransType2,
                WordListName = pmc.WordListName,
                FileSelection = pmc.FileSelection,
                InputChannelNo1 = pmc.InputChannelNo1,
                InputChannelNo2 = pmc.InputChannelNo2,
                StoreSeparateNonMaskingCurves = pmc.StoreSeparateNonMaskingCurves,
                TurnMaskingOffOnStore = pmc.TurnMaskingOffOnStore,
                TurnOffMaskingWhenChangingEar = pmc.TurnOffMaskingWhenChangingEar,
                ResetLevelOnTransducerChange = pmc.ResetLevelOnTransducerChange,
                BSAMode = pmc.BSAMode,
                FrontBackSpeaker = pmc.FrontBackSpeaker,
            };
        }

        /// <summary>
        /// Copies values from an IMeasCond
        /// </summary>
        /// <param name="mc">IMeasCond to copy from</param>
        public void SetFromMeasCond(IMeasCond mc)
        {
            // Overwrites this instance in place with every shared setting, leaving VersionNumber
            // and SpeechRowId untouched. For example, a snapshot with SpeechRowId 5 still has 5
            // afterwards. A null mc throws NullReferenceException here, before any field changes.
            this.TestMode = mc.TestMode;
            this.ToneMeasurementType = mc.ToneMeasurementType;
            this.SpeechMeasurementType = mc.SpeechMeasurementType;
            this.SpeechMeasurementSNRinDB = mc.SpeechMeasurementSNRinDB;
            this.SpeechMeasurementSnrMode = mc.SpeechMeasurementSnrMode;
            this.SoundSourceSelection = mc.SoundSourceSelection;
            this.SpeechStimulusSourceSelection = mc.SpeechStimulusSourceSelection;
            this.SeparateSpeechAndNoise = mc.SeparateSpeechAndNoise;
            this.ContPlayback = mc.ContPlayback;
            this.IncludeBoneConduction = mc.IncludeBoneConduction;
            this.InteroctaveFrequencies = mc.InteroctaveFrequencies;
            this.MaskingWarningsSupported = mc.MaskingWarningsSupported;
            this.BoneConductorSelection = mc.BoneConductorSelection;
            this.InsertPhoneSelection = mc.InsertPhoneSelection;
            this.PatientResponderSelection = mc.PatientResponderSelection;
            this.Ch1IsAlwaysStimulus = mc.Ch1IsAllwaysStimulus;
            this.UseMultiSpeaker = mc.UseMultiSpeaker;
            this.SpeakerSelection1 = mc.SpeakerSelection1;
            this.SpeakerSelection2 = mc.SpeakerSelection2;
            this.SpeakerSelectionTalkOver = mc.SpeakerSelectionTalkOver;
            this.MultiSpeakerSaveAs = mc.MultiSpeakerSaveAs;
            this.Index = mc.Index;
            this.UncorrelatedNoise = mc.UncorrelatedNoise;
            this.AMModSize1 = mc.AMModSize1;
            this.AMModSize2 = mc.AMModSize2;
            // A string copied by reference, so the snapshot and mc refer to the same text.
            this.AUXParmDescr = mc.AUXParmDescr;
            this.Condition1 = mc.Condition1;
            this.Condition2 = mc.Condition2;
            this.dBWeighting1 = mc.dBWeighting1;
            this.dBWeighting2 = mc.dBWeighting2;
            this.FMModSize1 = mc.FMModSize1;
            this.FMModSize2 = mc.FMModSize2;
            this.HIDescr = mc.HIDescr;
            this.OffTime1 = mc.OffTime1;
            this.OffTime2 = mc.OffTime2;
            this.OnTime1 = mc.OnTime1;
            this.OnTime2 = mc.OnTime2;
            this.PresentType1 = mc.PresentType1;
            this.PresentType2 = mc.PresentType2;
            this.PulseDutyCycle1 = mc.PulseDutyCycle1;
            this.PulseDutyCycle2 = mc.PulseDutyCycle2;
            this.SignalOutput1 = mc.SignalOutput1;
            this.SignalOutput2 = mc.SignalOutput2;
            this.SignalType1 = mc.SignalType1;
            this.SignalType2 = mc.SignalType2;
            this.SiSiParm1 = mc.SiSiParm1;
            this.SiSiParm2 = mc.SiSiParm2;
            this.SpeechThresType = mc.SpeechThresType;
            this.TransCalStand1 = mc.TransCalStand1;
            this.TransCalStand2 = mc.TransCalStand2;
            this.TransDescr = mc.TransDescr;
            this.TransType1 = mc.TransType1;
            this.TransType2 = mc.TransType2;
            this.WordListName = mc.WordListName;
            this.FileSelection = mc.FileSelection;
            this.InputChannelNo1 = mc.InputChannelNo1;
            this.InputChannelNo2 = mc.InputChannelNo2;
            this.StoreSeparateNonMaskingCurves = mc.StoreSeparateNonMaskingCurves;
            this.TurnMaskingOffOnStore = mc.TurnMaskingOffOnStore;
            this.TurnOffMaskingWhenChangingEar = mc.TurnOffMaskingWhenChangingEar;
            this.ResetLevelOnTransducerChange = mc.ResetLevelOnTransducerChange;
            this.BSAMode = mc.BSAMode;
            // The settings written here are exactly those read back in ToMeasCond, so calling
            // SetFromMeasCond and then ToMeasCond reproduces every listed setting.
            this.FrontBackSpeaker = mc.FrontBackSpeaker;
        }
    }
}
