using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// An interface of read only variables containing the incremental parameters of a measurement setting.
    /// A nullable mean not specified
    /// </summary>
    public interface IDeltaMeasurementSettings
    {
        /// <summary>
        /// Delta MeasCond variables
        /// </summary>
        IDeltaMeasCond MeasCond { get; }
        /// <summary>
        /// Delta TonePoint variables
        /// </summary>
        IDeltaTonePoint TonePoint { get; }
        /// <summary>
        /// Delta SpeechPoint variables
        /// </summary>
        IDeltaSpeechPoint SpeechPoint { get; }
        /// <summary>
        /// Delta SisiPoint variables
        /// </summary>
        IDeltaSisiPoint SisiPoint { get; }
        /// <summary>
        /// Delta DLIPoint variables
        /// </summary>
        IDeltaDLIPoint DLIPoint { get; }
        /// <summary>
        /// Delta MLDPoint variables
        /// </summary>
        IDeltaMldPoint MldPoint { get; }
        /// <summary>
        /// Delta InterCom variables
        /// </summary>
        IDeltaInterCom InterCom { get; }
        /// <summary>
        /// Delta StreamingCond variables
        /// </summary>
        IDeltaStreamingCond StreamingCond { get; }
        /// <summary>
        /// Delta UserDefinedFrequencyRange variables
        /// </summary>
        IDeltaUserDefinedFrequencyRange UserDefinedFrequencyRange { get; }
        /// <summary>
        /// ResetScoreOnIntensityChange flag; Automatically reset the value of the score when changing intensity
        /// </summary>
        bool? ResetScoreOnIntensityChange { get; }
        /// <summary>
        /// True if using predefined wordlists on SpeechPoint measurement
        /// </summary>
        bool? UsingWordLists { get; }
        /// <summary>
        /// Determines which word playback order algorithm to use
        /// </summary>
        WordListPlayMode? WordListPlayMode { get; }
        /// <summary>
        /// Determines what the count counts, phonemes or words
        /// </summary>
        WordCounterMode? WordCounterMode { get; }
        /// <summary>
        /// List mode, SRT or phonem score evaluation
        /// </summary>
        WordListMode? WordListMode { get; }
        /// <summary>
        /// current number of items in score
        /// </summary>
        short? TotalWordCount { get; }
        /// <summary>
        /// Counterpart of TotalWordCount; null leaves the current count of items already scored
        /// unchanged.
        /// </summary>
        short? CurrentWordCount { get; }
        /// <summary>
        /// Phonemes per list
        /// </summary>
        short? PresentedPhonemes { get; }
        /// <summary>
        /// Indicates whether the channel 1 is on or not
        /// </summary>
        bool? Channel1On { get; }
        /// <summary>
        /// Indicates whether the channel 2 is on or not
        /// </summary>
        bool? Channel2On { get; }
        /// <summary>
        /// Indicates whether the channel1 is reversed or not
        /// </summary>
        bool? Channel1Reverse { get; }
        /// <summary>
        /// Indicates whether the channel 2 is reversed or not
        /// </summary>
        bool? Channel2Reverse { get; }
        /// <summary>
        /// Channel which was last changed
        /// </summary>
        Channel? LastModifiedChannel { get; }
        /// <summary>
        /// State
        /// </summary>
        MeasurementState? State { get; }
        /// <summary>
        /// PlayState
        /// </summary>
        MeasurementState? PlayState { get; }
        /// <summary>
        /// The minimum intensity for the test with channel 1
        /// </summary>
        short? Channel1MinLevel { get; }
        /// <summary>
        /// The maximum intensity for the test with channel 1
        /// </summary>
        short? Channel1MaxLevel { get; }
        /// <summary>
        /// The minimum intensity for the test with channel 2
        /// </summary>
        short? Channel2MinLevel { get; }
        /// <summary>
        /// The maximum intensity for the test with channel 2
        /// </summary>
        short? Channel2MaxLevel { get; }
        /// <summary>
        /// Maximum level of talk forward (+60 or +30 dB attenuation)
        /// </summary>
        short? TalkForwardMaxLevel1 { get; }
        /// <summary>
        /// Maximum level of talk forward (+60 or +30 dB attenuation)
        /// </summary>
        short? TalkForwardMaxLevel2 { get; }
        /// <summary>
        /// The minimum intensity for the User Defined level chart
        /// </summary>
        short? UserDefinedMinLevel { get; }
        /// <summary>
        /// The maximum intensity for the User Defined Level Chart
        /// </summary>
        short? UserDefinedMaxLevel { get; }
        /// <summary>
        /// Incremental level based on click wheel
        /// </summary>
        short? LevelStep { get; }
        /// <summary>
        /// Incremental level for ABLB-procedure
        /// </summary>
        short? LevelStepABLB { get; }
        /// <summary>
        /// Incremental level for MLD-procedure
        /// </summary>
        short? LevelStepMLD { get; }
        /// <summary>
        /// The 5-Up 10-Down in the Tone measurement
        /// </summary>
        bool? FiveUpTenDownTone { get; }
        /// <summary>
        /// The 5-Up 10-Down in the Speech measurement
        /// </summary>
        bool? FiveUpTenDownSpeech { get; }
        /// <summary>
        /// Level Lock button; if lock, level on the two channels will change simultaneously
        /// </summary>
        bool? LevelLock { get; }
        /// <summary>
        /// Stimulus Lock button; if lock, stimuli on the two channels change simultaneously
        /// </summary>
        bool? StimLock { get; }
        /// <summary>
        /// On duration ot pulse for fresh noise (ms)
        /// </summary>
        short? PulseOnDuration { get; }
        /// <summary>
        /// Off duration ot pulse for fresh noise (ms)
        /// </summary>
        short? PulseOffDuration { get; }
        /// <summary>
        /// Stimulus duration
        /// </summary>
        StimulusDurationEnum? StimulusDuration { get; }
        /// <summary>
        /// Determines whether or no to use the soundcard as the presentation media; This flag is ignored if the applications isn't in test mode
        /// </summary>
        bool? SoundcardMode { get; }
        /// <summary>
        /// The minimum frequency for the test; if the device has pre-defined ranges this is prequeried from the device
        /// </summary>
        short? MinFreq { get; }
        /// <summary>
        /// The maximum frequency for the test; if the device has pre-defined ranges this is prequeried from the device
        /// </summary>
        short? MaxFreq { get; }
        /// <summary>
        /// The frequency resolution for the session
        /// </summary>
        FrequencyResolution? FrequencyResolution { get; }
        /// <summary>
        /// The audiometer the hardware is configured as
        /// </summary>
        Audiometers? Audiometer { get; }
    }
}
