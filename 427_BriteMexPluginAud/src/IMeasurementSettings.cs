using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// MeasurementSettings interface.
    /// </summary>
    public interface IMeasurementSettings : ICloneable
    {
        /// <summary>
        /// Full measurement settings; every member of IDeltaMeasurementSettings has a non-nullable
        /// counterpart here.
        /// </summary>
        IMeasCond MeasCond { get; }
        ITonePoint TonePoint { get; }
        ISpeechPoint SpeechPoint { get; }
        ISisiPoint SisiPoint { get; }
        IDLIPoint DLIPoint { get; }
        IMldPoint MldPoint { get; }
        IInterCom InterCom { get; }
        IStreamingCond StreamingCond { get; }
        IUserDefinedFrequencyRange UserDefinedFrequencyRange { get; }
        /// <summary>
        /// The members from here to BcForeheadMaxLevels have no delta counterpart, so a partial
        /// update cannot change them.
        /// </summary>
        ISignalBandwidths SignalBandwidthsIsts { get; }
        short MaxFrequencyForFresh { get; }
        MaxLevelTable BcMastoidMaxLevels { get; }
        MaxLevelTable BcForeheadMaxLevels { get; }
        /// <summary>
        /// ResetScoreOnIntensityChange flag; Automatically reset the value of the score when changing intensity
        /// </summary>
        bool ResetScoreOnIntensityChange { get; }

        /// <summary>
        /// True if using predefined wordlists on SpeechPoint measurement
        /// </summary>
        bool UsingWordLists { get; }

        /// <summary>
        /// Determines which word playback order algorithm to use
        /// </summary>
        WordListPlayMode WordListPlayMode { get; }

        /// <summary>
        /// Determines what the count counts, phonemes or words
        /// </summary>
        WordCounterMode WordCounterMode { get; }

        /// <summary>
        /// List mode, SRT or phonem score evaluation
        /// </summary>
        WordListMode WordListMode { get; }

        /// <summary>
        /// current number of items in score
        /// </summary>
        short CurrentWordCount { get; }

        /// <summary>
        /// Total number of items in the score; compare CurrentWordCount above.
        /// </summary>
        short TotalWordCount { get; }

        /// <summary>
        /// Phonemes per list
        /// </summary>
        short PresentedPhonemes { get; }

        /// <summary>
        /// Indicates whether the channel 1 is on or not
        /// </summary>
        bool Channel1On { get; }

        /// <summary>
        /// Indicates whether the channel 2 is on or not
        /// </summary>
        bool Channel2On { get; }

        /// <summary>
        /// Indicates whether the channel1 is reversed or not
        /// </summary>
        bool Channel1Reverse { get; }

        /// <summary>
        /// Indicates whether the channel 2 is reversed or not
        /// </summary>
        bool Channel2Reverse { get; }

        /// <summary>
        /// Channel which was last changed
        /// </summary>
        Channel LastModifiedChannel { get; }


        /// <summary>
        /// State
        /// </summary>
        MeasurementState State { get; }

        /// <summary>
        /// PlayState
        /// </summary>
        MeasurementState PlayState { get; }

        /// <summary>
        /// The minimum intensity for the test with channel 1
        /// </summary>
        short Channel1MinLevel { get; }

        /// <summary>
        /// The maximum intensity for the test with channel 1
        /// </summary>
        short Channel1MaxLevel { get; }

        /// <summary>
        /// The minimum intensity for the test with channel 2
        /// </summary>
        short Channel2MinLevel { get; }

        /// <summary>
        /// The maximum intensity for the test with channel 2
        /// </summary>
        short Channel2MaxLevel { get; }

        /// <summary>
        /// Maximum level of talk forward (+60 or +30 dB attenuation)
        /// </summary>
        short TalkForwardMaxLevel1 { get; }

        /// <summary>
        /// Maximum level of talk forward (+60 or +30 dB attenuation)
        /// </summary>
        short TalkForwardMaxLevel2 { get; }

        /// <summary>
        /// The minimum intensity for the User Defined level chart
        /// </summary>
        short UserDefinedMinLevel { get; }

        /// <summary>
        /// The maximum intensity for the User Defined Level Chart
        /// </summary>
        short UserDefinedMaxLevel { get; }

        /// <summary>
        /// Incremental level based on click wheel
        /// </summary>
        short LevelStep { get; }

        /// <summary>
        /// Incremental level for ABLB-procedure
        /// </summary>
        short LevelStepABLB { get; }

        /// <summary>
        /// Incremental level for MLD-procedure
        /// </summary>
        short LevelStepMLD { get; }

        /// <summary>
        /// The 5-Up 10-Down in the Tone measurement
        /// </summary>
        bool FiveUpTenDownTone { get; }

        /// <summary>
        /// The 5-Up 10-Down in the Speech measurement
        /// </summary>
        bool FiveUpTenDownSpeech { get; }

        /// <summary>
        /// Level Lock button; if lock, level on the two channels will change simultaneously
        /// </summary>
        bool LevelLock { get; }

        /// <summary>
        /// Stimulus Lock button; if lock, stimuli on the two channels change simultaneously
        /// </summary>
        bool StimLock { get; }

        /// <summary>
        /// On duration ot pulse for fresh noise (ms)
        /// </summary>
        short PulseOnDuration { get; }

        /// <summary>
        /// Off duration ot pulse for fresh noise (ms)
        /// </summary>
        short PulseOffDuration { get; }

        /// <summary>
        /// Stimulus duration
        /// </summary>
        StimulusDurationEnum StimulusDuration { get; }

        /// <summary>
        /// Determines whether or no to use the soundcard as the presentation media; This flag is ignored if the applications isn't in test mode
        /// </summary>
        bool SoundcardMode { get; }

        /// <summary>
        /// The minimum frequency for the test; if the device has pre-defined ranges this is prequeried from the device
        /// </summary>
        short MinFreq { get; }

        /// <summary>
        /// The maximum frequency for the test; if the device has pre-defined ranges this is prequeried from the device
        /// </summary>
        short MaxFreq { get; }

        /// <summary>
        /// The frequency resolution for the session
        /// </summary>
        FrequencyResolution FrequencyResolution { get; }

        /// <summary>
        /// The audiometer the hardware is configured as
        /// </summary>
        Audiometers Audiometer { get; }

        /// <summary>
        /// Min Frequency dependent on settings
        /// </summary>
        short EffectiveMinFreq { get; }

        /// <summary>
        /// Max frequency dependent on settings
        /// </summary>
        short EffectiveMaxFreq { get; }

        /// <summary>
        /// Get the previous frequency from all valid frequencies based on current audiometer audiometer and resolution.
        /// </summary>
        /// <param name="frequency">The current frequency.</param>
        /// <returns>The previous frequencey</returns>
        short GetPreviousFrequency(short frequency);

        /// <summary>
        /// Get the next frequency from all valid frequencies based on current audiometer audiometer and resolution.
        /// </summary>
        /// <param name="frequency">The current frequency.</param>
        /// <returns>The next frequency</returns>
        short GetNextFrequency(short frequency);

        /// <summary>
        /// Find nearest valid frequency from the frequency scale.
        /// </summary>
        /// <param name="frequency">The current frequency.</param>
        /// <returns>When current frequency exist in the frequency scale current frequency else the nearest frequency.</returns>
        short FindNearestValidFrequency(short frequency);

        /// <summary>
        /// Finds nearest valid level cB. E.g. if audiometer is 20dB (88 cB), function takes 0.889.
        /// </summary>
        /// <param name="lvl_cB">The LVL_c b.</param>
        /// <returns>Nearest valid level cB</returns>
        short FindNearestValidLevel_cB(double lvl_cB);

        /// <summary>
        /// True while a DLI test is in progress.
        /// </summary>
        bool IsDliRunningATest { get; }

        /// <summary>
        /// Incremental level UP based on click wheel
        /// </summary>
        short EffectiveLevelStepUp { get; }

        /// <summary>
        /// Incremental level Down based on click wheel
        /// </summary>
        short EffectiveLevelStepDown { get; }

        /// <summary>
        /// Single-channel forms of Channel1On/Channel2On and the reverse flags below, taking the
        /// channel as an argument.
        /// </summary>
        bool IsChannelOn(Channel channel);
     
        bool IsChannelReverse(Channel channel);
 
        /// <summary>
        /// Tells whether channel 1 is currently acting as the stimulus channel; see
        /// Ch1IsAllwaysStimulus on the condition.
        /// </summary>
        bool IsCh1Stimulus();
 
        bool IsCh2Stimulus();
     

        /// <summary>
        /// SNR actually in use, which can differ from SpeechMeasurementSNRinDB depending on the SNR
        /// mode.
        /// </summary>
        short GetEffectiveSnr();
    }
}
