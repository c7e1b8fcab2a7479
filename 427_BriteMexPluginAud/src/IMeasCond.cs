/*
 * Describes a measurement condition as read-only properties, plus two query methods and an
 * ordering through IComparable<IMeasCond>, so conditions can be sorted or compared with CompareTo.
 * Many signal settings come in pairs suffixed 1 and 2, while a few, such as
 * SpeakerSelectionTalkOver and the description strings, have a single value. Only WordListName and
 * FileSelection have setters, so every other value is read-only through this interface.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;

namespace BriteMex.Plugin.Aud
{
    /// <summary>MeasCond interface.</summary>
    /// <seealso cref="T:System.IComparable`1"/>
    public interface IMeasCond : IComparable<IMeasCond>
    {
        AudiometerTestMode TestMode { get; }
        ToneMeasurementType ToneMeasurementType { get; }
        SpeechMeasurementType SpeechMeasurementType { get; }
        short SpeechMeasurementSNRinDB { get; }
        SnrMode SpeechMeasurementSnrMode { get; }
        SoundSource SoundSourceSelection { get; }
        SpeechStimulusSource SpeechStimulusSourceSelection { get; }
        bool SeparateSpeechAndNoise { get; }
        bool ContPlayback { get; }
        InteroctaveFreqUsages InteroctaveFrequencies { get; }
        bool IncludeBoneConduction { get; }
        bool MaskingWarningsSupported { get; }
        BoneConductorSelection BoneConductorSelection { get; }
        InsertPhoneSelection InsertPhoneSelection { get; }
        PatientResponderSelection PatientResponderSelection { get; }
        bool Ch1IsAllwaysStimulus { get; }
        LoudnessScalingMethod LsMethod { get; }
        bool UseMultiSpeaker { get; }
        SpeakerSelection SpeakerSelection1 { get; }
        SpeakerSelection SpeakerSelection2 { get; }
        SpeakerSelection SpeakerSelectionTalkOver { get; }
        EarStates MultiSpeakerSaveAs { get; }
        int Index { get; }
        bool UncorrelatedNoise { get; }
        short AMModSize1 { get; }
        short AMModSize2 { get; }
        TAUXParm AUXParm1 { get; }
        TAUXParm AUXParm2 { get; }
        string AUXParmDescr { get; }
        THICondition Condition1 { get; }
        THICondition Condition2 { get; }
        TdBWeighting dBWeighting1 { get; }
        TdBWeighting dBWeighting2 { get; }
        short FMModSize1 { get; }
        short FMModSize2 { get; }
        string HIDescr { get; }
        /// <summary>
        /// The Len members are shorts exposed beside the strings HIDescr, TransDescr, AUXParmDescr
        /// and WordListName; this interface does not compute them from those strings.
        /// </summary>
        short LenAUXParmDescr { get; }
        short LenHIDescr { get; }
        short LenTransDescr { get; }
        short LenWordListName { get; }
        short OffTime1 { get; }
        short OffTime2 { get; }
        short OnTime1 { get; }
        short OnTime2 { get; }
        TPresentType PresentType1 { get; }
        TPresentType PresentType2 { get; }
        short PulseDutyCycle1 { get; }
        short PulseDutyCycle2 { get; }
        short PulseModFreq1 { get; }
        short PulseModFreq2 { get; }
        TSignalOutput SignalOutput1 { get; }
        /// <summary>
        /// Nullable unlike SignalOutput1, so callers must handle a null value before using it; the
        /// same holds for SignalOutput2Uncorrected.
        /// </summary>
        TSignalOutput? SignalOutput1Uncorrected { get; }
        TSignalOutput SignalOutput2 { get; }
        TSignalOutput? SignalOutput2Uncorrected { get; }
        TSignalType SignalType1 { get; }
        TSignalType SignalType2 { get; }
        short SiSiParm1 { get; }
        short SiSiParm2 { get; }
        TSpeechThresholdType SpeechThresType { get; }
        TTransCalStand TransCalStand1 { get; }
        TTransCalStand TransCalStand2 { get; }
        string TransDescr { get; }
        TTransType TransType1 { get; }
        TTransType TransType2 { get; }
        short WarbleModFreq1 { get; }
        short WarbleModFreq2 { get; }
        short WarbleModSize1 { get; }
        short WarbleModSize2 { get; }
        /// <summary>
        /// One of only two members with a setter, so WordListName can be changed through any
        /// IMeasCond reference, including one obtained from IMeasurementSettings.MeasCond.
        /// </summary>
        string WordListName { get; set; }
        /// <summary>
        /// Settable like WordListName; the interface places no constraint on its value.
        /// </summary>
        string FileSelection { get; set; }
        short InputChannelNo1 { get; }
        short InputChannelNo2 { get; }
        bool StoreSeparateNonMaskingCurves { get; }
        bool TurnMaskingOffOnStore { get; }
        bool TurnOffMaskingWhenChangingEar { get; }
        bool ResetLevelOnTransducerChange { get; }
        bool BSAMode { get; }
        bool FrontBackSpeaker { get; }
        /// <summary>
        /// The Is flags are separate booleans here; nothing in the interface forces exactly one of
        /// them to be true.
        /// </summary>
        bool IsSpeech { get; }
        bool IsTone { get; }
        bool IsStenger { get; }
        bool IsSisi { get; }
        bool IsMLD { get; }
        bool IsABLB { get; }
        /// <summary>
        /// A method, whereas IIsEmptyAndMeascond exposes IsEmpty as a property.
        /// </summary>
        bool IsEmpty();
        /// <summary>
        /// Returns an AidedCondition, the same type ISpeechMeasurement.Aiding uses.
        /// </summary>
        AidedCondition GetAided();
    }
}
