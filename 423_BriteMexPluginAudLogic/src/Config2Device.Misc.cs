/*
 * Part of Config2Device: it moves values between the plugin configuration (IConfiguration) and the
 * measurement settings sent to the audiometer. SetDevice* methods copy configuration values, fixed
 * defaults or values chosen by test mode into a MeasurementSettings object. SetConfig* methods run
 * the other way: they read a delta of device settings and write a configuration field only when
 * the helper reports a new value for it. Several methods branch on the active test mode, passed in
 * or read from _activeTm, and TestModeFromTM turns that mode into the device's own mode. Dispose
 * removes the handlers the class has on three option objects of _config and on the device manager.
 */
#region

using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

#endregion

namespace BriteMex.Plugin.Aud.Logic;

internal partial class Config2Device : IDisposable
{
    /// <summary>
    /// Picks the air-conduction transducer in three tiers, checked in order. Manual entry wins over
    /// the audiometer model, so a manual-entry configuration on an AI_12CE returns MEACTransducer,
    /// not T2ACTransducer. It is static and reads nothing but configParam.
    /// </summary>
    private static TransducerSelection GetTransducerForAC(
        IConfiguration configParam)
    {
        // Manual entry is checked first, so the audiometer model below never matters when it is
        // set.
        if (configParam.GeneralMeasurementSettings.ManualEntry)
        {
            return configParam.GeneralMeasurementSettings.MeasurementSelection
                .StimulusChannel.MEACTransducer;
        }

        //Except audiometer 12 and 61B and Mobile and Mobile Ace, always use the transducer selected for the Channel 1.
        if (configParam.RuntimeState.DeviceCapabilities.Audiometer ==
            Audiometers.AI_12CE ||
            configParam.RuntimeState.DeviceCapabilities.Audiometer ==
            Audiometers.AI_61B ||
            configParam.RuntimeState.DeviceCapabilities.Audiometer ==
            Audiometers.Mobile ||
            configParam.RuntimeState.DeviceCapabilities.Audiometer ==
            Audiometers.Mobile_Ace)
        {
            return configParam.GeneralMeasurementSettings.MeasurementSelection
                .StimulusChannel.T2ACTransducer;
        }

        // Reached for every audiometer model not listed above and only when manual entry is off.
        return configParam.GeneralMeasurementSettings.MeasurementSelection
            .Channel1.Transducer;
    }

    /// <summary>
    /// Writes back to the configuration only in PresentationLevelTest and PureToneTest. The other
    /// listed modes return unchanged. Any mode not listed, such as Speech or SISI, reaches the
    /// default branch and throws.
    /// </summary>
    private void SetConfigACTransducer(
        IConfiguration configParam)
    {
        switch (_activeTm)
        {
            case TM.TMOff:
            case TM.MLDTest:
            case TM.UserDefinedLevelTest:
            case TM.ULDTest:
            case TM.DFLTest:
            case TM.ABLTest:
            case TM.HughsonWestlakeTest:
            case TM.ImmittanceMeasurement:
            case TM.OAETest:
            case TM.BekesyTest:
            case TM.HighFreqTest:
            case TM.TDTest:
            case TM.Remote:
                return;
            case TM.PresentationLevelTest:
            case TM.PureToneTest:
                // Channel 1's transducer is read before the manual-entry and model check, and it
                // is what the inner test is run on.
                var transducer =
                    configParam.GeneralMeasurementSettings.MeasurementSelection
                        .Channel1.Transducer;

                if (configParam.GeneralMeasurementSettings.ManualEntry ||
                    configParam.RuntimeState.DeviceCapabilities.Audiometer ==
                    Audiometers.AI_12CE ||
                    configParam.RuntimeState.DeviceCapabilities.Audiometer ==
                    Audiometers.AI_61B ||
                    _config.RuntimeState.DeviceCapabilities.Audiometer ==
                    Audiometers.Mobile ||
                    _config.RuntimeState.DeviceCapabilities.Audiometer ==
                    Audiometers.Mobile_Ace)
                {
                    // Even when the outer condition holds, SetConfigTransducer is called only for
                    // these four transducer selections. For example, in PureToneTest with manual
                    // entry on and a transducer outside this set, nothing is written.
                    if (transducer == TransducerSelection.AIR_SONY ||
                        transducer == TransducerSelection.AIR_HDA ||
                        transducer ==
                        TransducerSelection.SPK_Supra_Aural ||
                        transducer == TransducerSelection.SPK_Insert)
                    {
                        SetConfigTransducer(
                            configParam);
                    }
                }

                return;
            default:
                // A TM value added later must get a case above, or this method will throw for it.
                throw new ArgumentOutOfRangeException(
                    "activeTM");
        }
    }

    /// <summary>
    /// Passes Channel 1's transducer and routing, together with the whole configuration, to
    /// MeasurementSettingsHelper.SetDeviceMaskingTransducerChanged, which works on measSettings.
    /// </summary>
    private void SetDeviceMaskingTransducer(
        MeasurementSettings measSettings,
        IConfiguration configParam)
    {
        MeasurementSettingsHelper
            .SetDeviceMaskingTransducerChanged(
                measSettings,
                configParam.GeneralMeasurementSettings
                    .MeasurementSelection.Channel1.Transducer,
                configParam.GeneralMeasurementSettings
                    .MeasurementSelection.Channel1.Routing, configParam);
    }

    /// <summary>
    /// Sets the masking transducer in the configuration. <paramref name="measSettings"/> can not contain the new value
    /// </summary>
    private void SetConfigMaskingTransducer(
        IMeasurementSettings measSettings,
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // Three guards run in order. First, the delta must carry a new Channel 2 transducer.
        if (!MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings,
                Channel.Ch2))
        {
            return;
        }

        // Second, the delta must hold a masking output other than None. A missing SignalOutput2
        // counts the same as None.
        if (!deltaMeasSettings.MeasCond.SignalOutput2.HasValue ||
            deltaMeasSettings.MeasCond.SignalOutput2.Value ==
            TSignalOutput.None)
        {
            return; // No masking active
        }

        // The branch is chosen by SignalOutput1 of the full settings, not of the delta. When it is
        // neither free field nor air, neither masking field changes.
        if (MeasCondHelper.IsFreeField(
                measSettings.MeasCond.SignalOutput1))
        {
            // In free field, the single transducer value for Channel 2 is stored.
            configParam.GeneralMeasurementSettings
                    .MeasurementSelection.MaskingChannel
                    .SFMaskingTransducer =
                MeasurementSettingsHelper.GetValueTransducer(
                    measSettings, Channel.Ch2);
        }
        else if (MeasCondHelper.IsAir(
                     measSettings.MeasCond.SignalOutput1))
        {
            // On air, the transducer group for Channel 2 is stored in the AC masking field instead
            // of the single value.
            configParam.GeneralMeasurementSettings
                    .MeasurementSelection.MaskingChannel.ACMaskingTransducer
                =
                MeasurementSettingsHelper
                    .GetValueTransducerGroup(measSettings,
                        Channel.Ch2);
        }
    }

    /// <summary>
    /// Both weighting channels are forced off, whatever the configuration holds.
    /// </summary>
    private void SetDeviceWeight(
        MeasurementSettings measSettings)
    {
        measSettings.MeasCond.dBWeighting1 =
            TdBWeighting.dBWeighting_OFF;
        measSettings.MeasCond.dBWeighting2 =
            TdBWeighting.dBWeighting_OFF;
    }

    /// <summary>
    /// The SISI hit count is set to zero each time this runs.
    /// </summary>
    private void SetDeviceNoOfHits(
        MeasurementSettings measSettings)
    {
        measSettings.SisiPoint.NoOfHits = 0;
    }

    /// <summary>
    /// The SISI increment count is likewise set to zero.
    /// </summary>
    private void SetDeviceNoOfIncrements(
        MeasurementSettings measSettings)
    {
        measSettings.SisiPoint.NoOfIncrements = 0;
    }

    /// <summary>
    /// Writes the general warble rate and depth to one channel. When frequency-specific warble is
    /// on, it writes nothing; SetDeviceWarbleParams is the method that reads the per-frequency
    /// table.
    /// </summary>
    private void SetDeviceGeneralWarbleParams(
        MeasurementSettings measSettings,
        IConfiguration configParam, Channel channel)
    {
        if (configParam.PluginConfiguration.FrequencySpecificWarble
                .UseFreqSpecificWarble)
        {
            return;
        }

        // Both channels take the same general rate and depth. A channel other than Ch1 or Ch2
        // writes nothing.
        if (channel == Channel.Ch1)
        {
            measSettings.MeasCond.WarbleModFreq1 =
                MeasurementSettingsHelper.THertz10(
                    configParam.GeneralMeasurementSettings.Warble
                        .WarbleRate);
            measSettings.MeasCond.WarbleModSize1 =
                MeasurementSettingsHelper.TPct100(configParam
                    .GeneralMeasurementSettings.Warble
                    .WarbleDepth);
        }

        if (channel == Channel.Ch2)
        {
            measSettings.MeasCond.WarbleModFreq2 =
                MeasurementSettingsHelper.THertz10(
                    configParam.GeneralMeasurementSettings.Warble
                        .WarbleRate);
            measSettings.MeasCond.WarbleModSize2 =
                MeasurementSettingsHelper.TPct100(configParam
                    .GeneralMeasurementSettings.Warble
                    .WarbleDepth);
        }
    }

    /// <summary>
    /// Looks up depth and rate for the given frequency and falls back to the general warble
    /// settings when the lookup returns null. This method does not test UseFreqSpecificWarble
    /// itself.
    /// </summary>
    private void SetDeviceWarbleParams(
        MeasurementSettings measSettings,
        IConfiguration configParam,
        int frequency,
        Channel channel)
    {
        var warbleParams =
            configParam.PluginConfiguration.FrequencySpecificWarble
                .GetDepthAndRate(
                    frequency);
        short? warbleModSize;
        short? warbleModFreq;
        // A null lookup result means this frequency has no entry of its own, so the general
        // WarbleDepth and WarbleRate are used.
        if (warbleParams == null)
        {
            warbleModSize =
                MeasurementSettingsHelper.TPct100(configParam
                    .GeneralMeasurementSettings.Warble.WarbleDepth);
            warbleModFreq =
                MeasurementSettingsHelper.THertz10(
                    configParam.GeneralMeasurementSettings.Warble
                        .WarbleRate);
        }
        else
        {
            // Int1 is taken as the depth, through TPct100, and Int2 as the rate, through THertz10.
            // Swapping them would put the rate into the size field.
            warbleModSize =
                MeasurementSettingsHelper.TPct100(warbleParams.Int1);
            warbleModFreq =
                MeasurementSettingsHelper.THertz10(warbleParams.Int2);
        }

        // Only the pair of fields for the given channel is set. The other channel keeps its
        // earlier values.
        if (channel == Channel.Ch1)
        {
            measSettings.MeasCond.WarbleModSize1 = warbleModSize;
            measSettings.MeasCond.WarbleModFreq1 = warbleModFreq;
        }

        if (channel == Channel.Ch2)
        {
            measSettings.MeasCond.WarbleModSize2 = warbleModSize;
            measSettings.MeasCond.WarbleModFreq2 = warbleModFreq;
        }
    }

    /// <summary>
    /// Copies warble changes from the device back to the configuration. It does nothing while
    /// frequency-specific warble is on.
    /// </summary>
    private void SetConfigWarbleParams(IDeltaMeasCond measCond,
        IConfiguration configParam)
    {
        if (configParam.PluginConfiguration.FrequencySpecificWarble
                .UseFreqSpecificWarble)
        {
            return;
        }

        // Both channels feed the same WarbleRate and WarbleDepth fields. Channel 2 is checked
        // after Channel 1, so if both report a new rate in one delta, channel 2's value is the one
        // kept.
        if (MeasurementSettingsHelper.NewValue(
                measCond.WarbleModFreq1))
        {
            configParam.GeneralMeasurementSettings.Warble.WarbleRate =
                MeasurementSettingsHelper.FromTHertz10(
                    measCond.WarbleModFreq1.Value);
        }

        if (MeasurementSettingsHelper.NewValue(
                measCond.WarbleModSize1))
        {
            configParam.GeneralMeasurementSettings.Warble.WarbleDepth =
                MeasurementSettingsHelper.FromTPct100(
                    measCond.WarbleModSize1.Value);
        }

        // Channel 2's rate overwrites any rate just taken from channel 1.
        if (MeasurementSettingsHelper.NewValue(
                measCond.WarbleModFreq2))
        {
            configParam.GeneralMeasurementSettings.Warble.WarbleRate =
                MeasurementSettingsHelper.FromTHertz10(
                    measCond.WarbleModFreq2.Value);
        }

        // Channel 2's depth likewise overwrites channel 1's.
        if (MeasurementSettingsHelper.NewValue(
                measCond.WarbleModSize2))
        {
            configParam.GeneralMeasurementSettings.Warble.WarbleDepth =
                MeasurementSettingsHelper.FromTPct100(
                    measCond.WarbleModSize2.Value);
        }
    }

    /// <summary>
    /// Follows the copy-if-new pattern the SetConfig* methods below share. The configuration field
    /// changes only when the helper reports a new value in the delta, so unchanged fields keep what
    /// the user set.
    /// </summary>
    private void SetConfigSoundFileSelection(
        IDeltaMeasurementSettings measSettings,
        IConfiguration configParam)
    {
        // The sound file selection is written back only when the delta reports a change to it.
        if (MeasurementSettingsHelper.NewValueSoundFileSelection(
                measSettings))
        {
            configParam.SpeechMeasurementSettings.FileSelection =
                MeasurementSettingsHelper.GetValueSoundFileSelection(
                    measSettings);
        }
    }

    /// <summary>
    /// Copies the current CD drive to the streaming settings unconditionally.
    /// </summary>
    private void SetDeviceCdDrive(
        MeasurementSettings measSettings,
        IConfiguration configParam)
    {
        measSettings.StreamingCond.CdDrive =
            configParam.SpeechMeasurementSettings.CdSelection
                .CurrentCdDrive;
    }

    /// <summary>
    /// Writes the drive back only when the delta carries a new value for it.
    /// </summary>
    private void SetConfigCdDrive(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        if (MeasurementSettingsHelper.NewValueCdDrive(
                deltaMeasSettings))
        {
            configParam.SpeechMeasurementSettings.CdSelection
                    .CurrentCdDrive
                = MeasurementSettingsHelper.GetValueCdDrive(
                    deltaMeasSettings);
        }
    }

    /// <summary>
    /// Copies the CD track index to the streaming settings unconditionally.
    /// </summary>
    private void SetDeviceCdTrackIndex(
        MeasurementSettings measSettings,
        IConfiguration configParam)
    {
        measSettings.StreamingCond.CdTrackIndex =
            configParam.SpeechMeasurementSettings.CdSelection
                .CdTrackIndex;
    }

    /// <summary>
    /// Writes the track index back only when the delta reports a new value.
    /// </summary>
    private void SetConfigCdTrackIndex(
        IDeltaMeasurementSettings measSettings,
        IConfiguration configParam)
    {
        if (MeasurementSettingsHelper.NewValueCdTrackIndex(measSettings))
        {
            configParam.SpeechMeasurementSettings.CdSelection
                    .CdTrackIndex
                = MeasurementSettingsHelper.GetValueCdTrackIndex(
                    measSettings);
        }
    }

    private void SetConfigResetScoreOnIntensityChange(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // The configuration flag is overwritten only when the delta carries a new value for it.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.ResetScoreOnIntensityChange))
        {
            configParam.SpeechMeasurementSettings
                    .ResetScoreOnIntensityChange
                =
                MeasurementSettingsHelper
                    .GetValueResetScoreOnIntensityChange(
                        deltaMeasSettings);
        }
    }

    private void SetConfigWordListMode(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // Word list mode is kept in the speech settings.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.WordListMode))
        {
            configParam.SpeechMeasurementSettings.WordListMode =
                MeasurementSettingsHelper.GetValueWordListMode(
                    deltaMeasSettings);
        }
    }

    private void SetConfigUsingWordLists(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // Unlike WordListMode, this flag and the play mode below are stored in RuntimeState.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.UsingWordLists))
        {
            configParam.RuntimeState.UsingWordLists =
                MeasurementSettingsHelper.GetValueUsingWordLists(
                    deltaMeasSettings);
        }
    }

    private void SetConfigWordListPlayMode(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // Play mode is also stored in RuntimeState, and only when the delta carries a new value.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.WordListPlayMode))
        {
            configParam.RuntimeState.WordListPlayMode =
                MeasurementSettingsHelper.GetValueWordListPlayMode(
                    deltaMeasSettings);
        }
    }

    /// <summary>
    /// Recomputes the live-voice word-list flag when any of four delta fields is new.
    /// </summary>
    private void SetConfigWordListForLiveVoice(
        IMeasurementSettings measSettings,
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // Any one of these changes is enough to trigger the recompute.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.UsingWordLists) ||
            MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.MeasCond.SoundSourceSelection) ||
            MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.MeasCond.SignalType1) ||
            MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.MeasCond.SignalType2))
        {
            // The value is read from the full measSettings, not from the delta, so the three
            // fields that did not change come from the current state.
            configParam.RuntimeState.WordListForLiveVoice =
                MeasurementSettingsHelper.GetValueWordListForLiveVoice(
                    measSettings);
        }
    }

    private void SetConfigMLDPresentationMode(
        IDeltaMeasurementSettings deltaMeasSettings,
        IConfiguration configParam)
    {
        // The MLD presentation mode is copied back only when the delta carries a new value.
        if (MeasurementSettingsHelper.NewValue(
                deltaMeasSettings.MldPoint.MldPresentationMode))
        {
            configParam.MLDMeasurementSettings.MldPresentationMode
                = MeasurementSettingsHelper.GetValueMLDPresentationMode(
                    deltaMeasSettings);
        }
    }

    #region set device frequency ranges

    /// <summary>
    /// Fills the per-transducer frequency limits, then overrides them for two test modes. All other
    /// modes keep the configured ranges.
    /// </summary>
    private static void SetDeviceFrequencyRanges(
        MeasurementSettings measSettings,
        IConfiguration config,
        TM activeTM)
    {
        var spaces = measSettings.UserDefinedFrequencyRange;
        var freqRanges =
            config.GeneralMeasurementSettings.FrequencyRanges;
        // First, all five transducer ranges (bone, speaker, HF phone, insert phone and phone) are
        // copied from the configuration, so every mode starts from these values.
        spaces.BoneMaxFreq =
            MeasurementSettingsHelper.THertz(freqRanges.Bone.MaxValue);
        spaces.BoneMinFreq =
            MeasurementSettingsHelper.THertz(freqRanges.Bone.MinValue);
        spaces.SpeakerMaxFreq =
            MeasurementSettingsHelper.THertz(
                freqRanges.Speaker.MaxValue);
        spaces.SpeakerMinFreq =
            MeasurementSettingsHelper.THertz(
                freqRanges.Speaker.MinValue);
        spaces.HFPhoneMaxFreq =
            MeasurementSettingsHelper.THertz(freqRanges.HF_Phone.MaxValue);
        spaces.HFPhoneMinFreq =
            MeasurementSettingsHelper.THertz(freqRanges.HF_Phone.MinValue);
        spaces.InsertPhoneMaxFreq =
            MeasurementSettingsHelper.THertz(
                freqRanges.InsertPhone.MaxValue);
        spaces.InsertPhoneMinFreq =
            MeasurementSettingsHelper.THertz(
                freqRanges.InsertPhone.MinValue);
        spaces.PhoneMaxFreq =
            MeasurementSettingsHelper.THertz(freqRanges.Phone.MaxValue);
        spaces.PhoneMinFreq =
            MeasurementSettingsHelper.THertz(freqRanges.Phone.MinValue);

        // In Bekesy, only the three phone types take the Bekesy range. Bone and speaker keep their
        // configured limits.
        if (activeTM == TM.BekesyTest)
        {
            var bControlMin =
                config.BekesyMeasurementSettings.FrequencyRangeSelection
                    .MinValue;
            var bControlMax =
                config.BekesyMeasurementSettings.FrequencyRangeSelection
                    .MaxValue;

            // The chained assignment gives the three minimum fields one shared value.
            spaces.PhoneMinFreq = spaces.InsertPhoneMinFreq =
                spaces.HFPhoneMinFreq =
                    MeasurementSettingsHelper.THertz(bControlMin);
            spaces.PhoneMaxFreq = spaces.InsertPhoneMaxFreq =
                spaces.HFPhoneMaxFreq =
                    MeasurementSettingsHelper.THertz(bControlMax);
        }
        else if (activeTM == TM.UserDefinedLevelTest)
        {
            // In UserDefinedLevelTest, all five transducers share a fixed minimum of 250.
            spaces.SpeakerMinFreq = spaces.BoneMinFreq =
                spaces.HFPhoneMinFreq = spaces.InsertPhoneMinFreq =
                    spaces.PhoneMinFreq =
                        MeasurementSettingsHelper.THertz(250);
            // The shared maximum is 6000 when Enable6kHz is set and 4000 otherwise. For example,
            // with Enable6kHz off, every range here becomes 250 to 4000.
            var maxFreq = config.PluginConfiguration.PediatricConfiguration
                .Enable6kHz
                ? 6000
                : 4000;
            spaces.SpeakerMaxFreq = spaces.BoneMaxFreq =
                spaces.HFPhoneMaxFreq = spaces.InsertPhoneMaxFreq =
                    spaces.PhoneMaxFreq =
                        MeasurementSettingsHelper.THertz(maxFreq);
        }
    }

    #endregion

    #region set device bone maximum levels

    /// <summary>
    /// Initializes the mastoid and forehead maximum-level sets of the settings from the bone
    /// oscillator levels in the configuration.
    /// </summary>
    private static void SetDeviceBoneMaxLevels(
        MeasurementSettings measSettings,
        IConfiguration config)
    {
        measSettings.BcMastiodMaxLevels.Initialize(
            config.PluginConfiguration.BoneOscillatorLevels
                .MastoidMaxlevel);
        measSettings.BcForeheadMaxLevels.Initialize(
            config.PluginConfiguration.BoneOscillatorLevels
                .ForeheadMaxlevel);
    }

    #endregion

    #region user defined

    /// <summary>
    /// Sets fixed level bounds by test mode: 100 to 1100 in UserDefinedLevelTest, and -2000 to 2000
    /// in every other mode. The cast makes the negative literal fit the short field.
    /// </summary>
    private static void SetDeviceUserDefinedLevels(
        MeasurementSettings measSettings,
        TM activeTM)
    {
        if (activeTM == TM.UserDefinedLevelTest)
        {
            measSettings.UserDefinedMinLevel = 100;
            measSettings.UserDefinedMaxLevel = 1100;
        }
        else
        {
            measSettings.UserDefinedMinLevel = (short)-2000;
            measSettings.UserDefinedMaxLevel = 2000;
        }
    }

    #endregion

    private static void SetDeviceFrontBackSpeaker(
        MeasurementSettings measSettings,
        IConfiguration config)
    {
        // Copies the front/back speaker flag from the plugin configuration.
        measSettings.MeasCond.FrontBackSpeaker =
            config.PluginConfiguration.UseFrontBackSpeaker;
    }

    /// <summary>
    /// Sets the loudness scaling method as given; no configuration is read.
    /// </summary>
    private void SetDeviceLsMethod(
        MeasurementSettings measSettings,
        BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
            .LoudnessScalingMethod method)
    {
        measSettings.MeasCond.LsMethod = method;
    }

    /// <summary>
    /// This maps the active test mode to the mode the device runs. Several plugin modes share Tone,
    /// Speech or Incremental, and an unlisted mode throws. The special tests run in the device's
    /// own SISI, ABLB and DLI modes, the speech-based tests in speech mode, as their audiometer
    /// panels expect.
    /// </summary>
    private AudiometerTestMode TestModeFromTM(TM activeTM)
    {
        // The modes this switch accepts differ from those in SetConfigACTransducer. Pediatric,
        // Tinnitus, LoudnessScaling and the speech modes map here, yet that switch has no case for
        // them.
        switch (activeTM)
        {
            case TM.TMOff:
            case TM.PureToneTest:
            case TM.BekesyTest:
            case TM.Pediatric:
            case TM.Tinnitus:
            case TM.LoudnessScaling:
            case TM.UserDefinedLevelTest:
            case TM.ULDTest:
            case TM.OAETest:
            case TM.Remote:
                return AudiometerTestMode.Tone;
            case TM.Speech:
            case TM.QuickSIN:
            case TM.ANL:
            case TM.LipRead:
            case TM.Generic:
                return AudiometerTestMode.Speech;
            case TM.SISI:
                return AudiometerTestMode.Sisi;
            case TM.ABLB:
                return AudiometerTestMode.Ablb;
            case TM.DLI:
                return AudiometerTestMode.Dli;
            case TM.HughsonWestlakeTest:
                return AudiometerTestMode.HughsonWestlake;
            case TM.ImmittanceMeasurement:
            case TM.DFLTest:
            case TM.ABLTest:
            case TM.PresentationLevelTest:
                return AudiometerTestMode.Incremental;
            case TM.MLDTest:
                return AudiometerTestMode.MldTest;
            case TM.HighFreqTest:
                return AudiometerTestMode.HighFreqAutoTracking;
            case TM.TDTest:
                return AudiometerTestMode.TwoTone;
            // Any TM value without a case above throws, so a new mode needs a mapping here.
            default:
                throw new ArgumentOutOfRangeException(
                    nameof(activeTM));
        }
    }

    #region IDisposable Members

    /// <summary>
    /// Removes the four handlers the class has attached. A new delegate with the same target and
    /// method compares equal to the one added earlier, so each -= removes that handler. The casts
    /// reach IdentifiedOptionChanged through IBaseMeasurementOptions.
    /// </summary>
    public void Dispose()
    {
        ((IBaseMeasurementOptions)_config.GeneralMeasurementSettings)
            .IdentifiedOptionChanged -=
            new EventHandler<EventArgs<AudNotificationID>>(
                GeneralMeasurementSettings_IdentifiedOptionChanged);
        ((IBaseMeasurementOptions)_config.ToneMeasurementSettings)
            .IdentifiedOptionChanged -=
            new EventHandler<EventArgs<AudNotificationID>>(
                ToneMeasurementSettings_IdentifiedOptionChanged);
        ((IBaseMeasurementOptions)_config.SpeechMeasurementSettings)
            .IdentifiedOptionChanged -=
            new EventHandler<EventArgs<AudNotificationID>>(
                SpeechMeasurementSettings_IdentifiedOptionChanged);
        // After this line the device manager no longer calls back into this instance when
        // measurement settings change.
        _deviceManager.MeasurementSettingsChanged -=
            new EventHandler<MeasurementSettingsEventArgs>(
                deviceManager_MeasurementSettingsChanged);
    }

    #endregion
}
