/*
 * Describes a set of measurement-condition settings: test mode, measurement types, sound sources,
 * transducers, speakers, per-channel signal parameters and storing options. Each is exposed
 * read-only and nullable, so any member can be left unset. Members ending in 1 or 2 come in pairs,
 * one per channel. The interface keeps no state and requires no call order; meaning comes from its
 * implementations.
 */
using System;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud
{
    public interface IDeltaMeasCond
    {
        /// <summary>
        /// AudiometerTestMode has many aliases sharing one value, so comparing a TestMode cannot
        /// tell them apart: Tone, AudiometerMode, Normal and PureTone all equal ManualThreshold,
        /// which is 1.
        /// </summary>
        AudiometerTestMode? TestMode { get; }
        ToneMeasurementType? ToneMeasurementType { get; }
        /// <summary>
        /// The namespace-qualified type names pin these members to the AudCommon types, whatever
        /// other types with the same short names are in scope.
        /// </summary>
        BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType? SpeechMeasurementType { get; }
        short? SpeechMeasurementSNRinDB { get; }
        SnrMode? SpeechMeasurementSnrMode { get; }
        /// <summary>
        /// SoundSourceSelection and SpeechStimulusSourceSelection are separate members, so one
        /// source kind can be given while the other stays null.
        /// </summary>
        SoundSource? SoundSourceSelection { get; }
        SpeechStimulusSource? SpeechStimulusSourceSelection { get; }
        bool? SeparateSpeechAndNoise { get; }
        bool? ContPlayback { get; }
        bool? IncludeBoneConduction { get; }
        InteroctaveFreqUsages? InteroctaveFrequencies { get; }
        bool? MaskingWarningsSupported { get; }
        BoneConductorSelection? BoneConductorSelection { get; }
        InsertPhoneSelection? InsertPhoneSelection { get; }
        PatientResponderSelection? PatientResponderSelection { get; }
        bool? Ch1IsAllwaysStimulus { get; }
        bool? UseMultiSpeaker { get; }
        SpeakerSelection? SpeakerSelection1 { get; }
        SpeakerSelection? SpeakerSelection2 { get; }
        SpeakerSelection? SpeakerSelectionTalkOver { get; }
        EarStates? MultiSpeakerSaveAs { get; }
        int? Index { get; }
        bool? UncorrelatedNoise { get; }
        /// <summary>
        /// From here on most settings are channel pairs; a null on one side says nothing about the
        /// other.
        /// </summary>
        short? AMModSize1 { get; }
        short? AMModSize2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TAUXParm? AUXParm1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TAUXParm? AUXParm2 { get; }
        BriteMex.Data.Audiogram.AudCommon.THICondition? Condition1 { get; }
        BriteMex.Data.Audiogram.AudCommon.THICondition? Condition2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TdBWeighting? dBWeighting1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TdBWeighting? dBWeighting2 { get; }
        short? FMModSize1 { get; }
        short? FMModSize2 { get; }
        short? OffTime1 { get; }
        short? OffTime2 { get; }
        short? OnTime1 { get; }
        short? OnTime2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TPresentType? PresentType1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TPresentType? PresentType2 { get; }
        short? PulseDutyCycle1 { get; }
        short? PulseDutyCycle2 { get; }
        short? PulseModFreq1 { get; }
        short? PulseModFreq2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TSignalOutput? SignalOutput1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TSignalOutput? SignalOutput2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TSignalType? SignalType1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TSignalType? SignalType2 { get; }
        short? SiSiParm1 { get; }
        short? SiSiParm2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TSpeechThresholdType? SpeechThresType { get; }
        BriteMex.Data.Audiogram.AudCommon.TTransCalStand? TransCalStand1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TTransCalStand? TransCalStand2 { get; }
        BriteMex.Data.Audiogram.AudCommon.TTransType? TransType1 { get; }
        BriteMex.Data.Audiogram.AudCommon.TTransType? TransType2 { get; }
        short? WarbleModFreq1 { get; }
        short? WarbleModFreq2 { get; }
        short? WarbleModSize1 { get; }
        short? WarbleModSize2 { get; }
        short? InputChannelNo1 { get; }
        short? InputChannelNo2 { get; }
        bool? StoreSeparateNonMaskingCurves { get; }
        bool? TurnMaskingOffOnStore { get; }
        bool? ResetLevelOnTransducerChange { get; }
        bool? TurnOffMaskingWhenChangingEar { get; }
        bool? BSAMode { get; }
        bool? FrontBackSpeaker { get; }
        /// <summary>
        /// This type comes from the LoudnessScaling_110_1 namespace, not from AudCommon like the
        /// signal parameters above.
        /// </summary>
        BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod? LsMethod { get; }
        /// <summary>
        /// These two are plain strings, not Nullable wrappers, so an implementation can leave them
        /// unset only by returning null.
        /// </summary>
        string WordListName { get; }
        string FileSelection { get; }
    }
}
