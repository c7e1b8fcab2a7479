/*
 * Converts plugin configuration into audiometer measurement settings, and folds settings reported
 * back from the device into that configuration. Activate reacts to a change of the active test
 * mode: it deactivates the audiometer, records a mismatch in _notSynced, or builds fresh settings
 * through MeasSettingsFromConfig and sends them through SetMeasurementSettings.
 * MeasSettingsFromConfig fills a MeasurementSettings object in a fixed order of per-setting
 * helpers, then clamps intensities and applies overrides for specific tests. ConfigFromMeasCond
 * runs the other direction, passing a delta of changed values and _config to SetConfig helpers.
 * State shared across the methods is _deviceManager, _config, _activeTm and _notSynced, and
 * SetMeasurementSettings, AudiometerTM and Activate each do nothing device-related when the device
 * is not connected.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    using BriteMex.Plugin.Aud.Data.Configuration;
    using System;

    /// <summary>
    /// contains methods supposed to update the device with new measurement conditions
    /// </summary>
    internal partial class Config2Device : IDisposable
    {
        /// <summary>
        /// Chooses a send path from the device capabilities. A controllable device receives the
        /// whole settings object. A device that can only set the speech measurement type receives
        /// the speech part, and only while _activeTm is Speech. Any other device, or a disconnected
        /// one, receives nothing. So values that MeasSettingsFromConfig fills for other tests never
        /// reach a speech-type-only device.
        /// </summary>
        private void SetMeasurementSettings(MeasurementSettings measSettings)
        {
            if (!_deviceManager.Connected)
            {
                return;
            }

            // CanBeControlled is tested first, so a device with both capabilities always takes the
            // full path and never the speech-only path.
            if (_deviceManager.DeviceCapabilities.CanBeControlled)
            {
                Diagnostics.OdsTrace.Instance.WriteVerbose($"Config2Device.SetMeasurementSettings says (1): activeTm = {_activeTm.ToString()}.");
                _deviceManager.SetMeasurementSettings(measSettings);
            }
            else if (_deviceManager.DeviceCapabilities.CanSetSpeechMeasurementType)
            {
                if (_activeTm == TM.Speech)
                {
                    Diagnostics.OdsTrace.Instance.WriteVerbose($"Config2Device.SetMeasurementSettings says (2): activeTm = {_activeTm.ToString()}.");
                    // Only the speech-type view of the settings is handed over, matching the
                    // narrower capability of this device.
                    _deviceManager.SetSpeechMeasurementType((SpeechTypeMeasurementSettings)measSettings);
                }
            }
        }

        /// <summary>
        /// Maps a test mode reported by the device onto the plugin's TM. Several device modes
        /// collapse into one value: Free and the four HF modes all give AC_A0, and MPS_L1L2 alone
        /// gives BST. A_NU, MPS and MPS_A_NU give AllTests, the value Activate treats as no
        /// specific test.
        /// </summary>
        private static TM AudiometerTM(AudiometerTestMode testMode)
        {
            switch (testMode)
            {
                case AudiometerTestMode.Bone:
                    return TM.Bone;
                case AudiometerTestMode.Free:
                case AudiometerTestMode.HFID:
                case AudiometerTestMode.HFIgnC:
                case AudiometerTestMode.HFU:
                case AudiometerTestMode.HFUgnC:
                    return TM.AC_A0;
                case AudiometerTestMode.A_NU:
                case AudiometerTestMode.MPS:
                case AudiometerTestMode.MPS_A_NU:
                    return TM.AllTests;
                case AudiometerTestMode.MPS_L1L2:
                    return TM.BST;
                case AudiometerTestMode.Speech:
                    return TM.Speech;
                case AudiometerTestMode.MLD:
                    return TM.MLD;
                case AudiometerTestMode.LoudnessScaling:
                    return TM.DL;
                // Any test mode not listed here also yields AllTests instead of throwing.
                default:
                    return TM.AllTests;
            }
        }

        /// <summary>
        /// Asks the device for its current settings and maps their test mode, rather than trusting
        /// _activeTm. A disconnected device reports AllTests, so a caller cannot tell "no device"
        /// from "device in a general mode".
        /// </summary>
        private TM AudiometerTM()
        {
            if (!_deviceManager.Connected)
            {
                return TM.AllTests;
            }

            // Each call fetches the settings from the device manager again. Activate relies on
            // this to compare the device's own mode with _activeTm.
            _deviceManager.GetMeasurementSettings(out IMeasurementSettings currentSettings);

            return AudiometerTM(currentSettings.MeasCond.TestMode);
        }

        /// <summary>
        /// Applies the switch from oldActiveTM to the already updated _activeTm. There are three
        /// outcomes: leaving any test for AllTests, a non-controllable device whose own mode
        /// disagrees, and a full settings push. The push also covers a non-controllable device
        /// whose mode already matches, which then gets settings only through the speech-type path.
        /// </summary>
        private void Activate(TM oldActiveTM)
        {
            if (!_deviceManager.Connected)
            {
                return;
            }

            // AllTests means no specific test. A controllable audiometer is switched off and no
            // settings are sent. A non-controllable one is left alone.
            if (_activeTm == TM.AllTests)
            {
                if (_deviceManager.DeviceCapabilities.CanBeControlled)
                {
                    _deviceManager.DeactivateAudiometer();
                }
            }
            else if (!_deviceManager.DeviceCapabilities.CanBeControlled && _activeTm != AudiometerTM())
            {
                // A device that cannot be controlled cannot be switched by the plugin, so a
                // mismatch is only flagged. For example, _activeTm Speech while the device reports
                // Bone sets _notSynced, and nothing is sent.
                _notSynced = true;
            }
            else
            {
                // Activation is needed only when coming from AllTests, because that is the case in
                // which a controllable audiometer was deactivated by the branch above.
                if (_deviceManager.DeviceCapabilities.CanBeControlled && oldActiveTM == TM.AllTests)
                {
                    // Om inte Audiometern varit ifall från tidigare måste nu ifall göras
                    _deviceManager.ActivateAudiometer();
                }

                // Measurement settings från separat class för att begränsa kommunikationen till audiometern
                var measSettings = new MeasurementSettings(false)
                {
                    PlayState = MeasurementState.Off,
                    State = MeasurementState.Off
                };
                // The new settings start with PlayState and State Off, so sending them does not
                // start a stimulus. TM.Others is configured as AC_A0, giving an unspecified test
                // tone air-conduction settings. Every other mode passes through unchanged.
                MeasSettingsFromConfig(measSettings, _activeTm == TM.Others ? TM.AC_A0 : _activeTm, _deviceManager.DeviceCapabilities);
                SetMeasurementSettings(measSettings);
            }
        }

        /// <summary>
        /// Fills measSettings from _config for activeTM. Order matters, because later helpers
        /// overwrite earlier values. For example, SetDeviceAidedCondition runs in both the Speech
        /// block and the controllable block, and the turn-masking-off value is set twice. A device
        /// that cannot be controlled gets only the intercom microphone limits, the speech fields
        /// below and the source-selection reset.
        /// </summary>
        private void MeasSettingsFromConfig(MeasurementSettings measSettings, TM activeTM, IDeviceCapabilities deviceCapabilities)
        {
            Diagnostics.OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + " says hello");

            // The four listed audiometer types allow a microphone range of -50 to 24. AccuScreen
            // and any other type get -20 to 24.
            switch (deviceCapabilities.Audiometer)
            {
                case Audiometers.Imp:
                case Audiometers.Capella:
                case Audiometers.Infinity:
                case Audiometers.Ultra:
                    measSettings.InterCom.MicLevelMin = -50;
                    measSettings.InterCom.MicLevelMax = 24;
                    break;
                case Audiometers.AccuScreen:
                default:
                    measSettings.InterCom.MicLevelMin = -20;
                    measSettings.InterCom.MicLevelMax = 24;
                    break;
            }

            // FreeSpeech takes only the SNR value and SNR mode. Type, word counter and aided
            // condition are reserved for Speech.
            if (activeTM == TM.FreeSpeech)
            {
                if (deviceCapabilities.CanSetSpeechMeasurementType || deviceCapabilities.CanBeControlled)
                {
                    SetDeviceSpeechMeasurementSNRinDB(measSettings, _config, activeTM);
                    SetDeviceSpeechMeasurementSnrMode(measSettings, _config, activeTM);
                }
            }

            if (activeTM == TM.Speech)
            {
                if (deviceCapabilities.CanSetSpeechMeasurementType || deviceCapabilities.CanBeControlled)
                {
                    SetDeviceSpeechMeasurementType(measSettings, _config);
                    SetDeviceSpeechMeasurementSNRinDB(measSettings, _config, activeTM);
                    SetDeviceSpeechMeasurementSnrMode(measSettings, _config, activeTM);
                    SetDeviceWordCounterMode(measSettings, _config);
                    SetDeviceAidedCondition(measSettings, _config, activeTM);
                    measSettings.SpeechPoint.Score = null; // Empty value => not saved to measurement settings upon Store()
                    measSettings.SpeechPoint.Words = null; // Empty value => not saved to measurement settings upon Store()
                }
            }

            // Every mode other than Speech, AllTests included, resets the speech source selection
            // to Lou1.
            if (activeTM != TM.Speech)
            {
                // 'Source selection' must be reset to default to avoid
                // unwanted signals in next measurement.
                measSettings.MeasCond.SpeechStimulusSourceSelection = SpeechStimulusSource.Lou1;
            }

            // Unlike the block above, no capability check guards these two fields. A device
            // lacking both capabilities never receives them, because SetMeasurementSettings sends
            // it nothing.
            if (activeTM == TM.Speech)
            {
                SetDeviceSpeechSrtMethod(measSettings, _config, activeTM);
                SetDeviceSpeechRequiredResponses(measSettings, _config, activeTM);
            }

            // Everything from here on is built only for fully controllable devices.
            if (deviceCapabilities.CanBeControlled)
            {
                // The test mode written to the device is derived back from activeTM, so a
                // TM.Others activation arrives as the AC_A0 test mode.
                measSettings.MeasCond.TestMode = TestModeFromTM(activeTM);
                measSettings.SignalBandwidthsIsts = _config.PluginConfiguration.SignalBandwidthIsts.Clone() as ISignalBandwidths;
                SetDeviceContinuous(measSettings, _config, activeTM, Channel.Ch1);
                SetDeviceContinuous(measSettings, _config, activeTM, Channel.Ch2);
                // This call, SetDeviceUserDefinedLevels and the OBE check further down read the
                // field _activeTm, while the rest read the activeTM parameter. The two differ when
                // Activate maps Others to AC_A0.
                SetDeviceFrequencyRanges(measSettings, _config, _activeTm);
                SetDeviceBoneMaxLevels(measSettings, _config);
                SetDeviceUserDefinedLevels(measSettings, _activeTm);
                SetDeviceFrontBackSpeaker(measSettings, _config);
                SetDeviceFrequency(measSettings, _config);
                SetDeviceFrequencyResolution(measSettings, _config, activeTM);
                SetDeviceLevel(measSettings, _config, activeTM, Channel.Ch1);
                SetDeviceLevel(measSettings, _config, activeTM, Channel.Ch2);

                // Clamps the levels after SetDeviceLevel. Speech modes cap both speech intensities
                // at 800. Tone modes cap each tone intensity at 800, or at 200 on a channel set to
                // reverse. Example: Channel1Reverse true with Intensity1 500 gives 200, and an
                // unreversed Intensity2 of 900 gives 800. Values already below the cap are kept.
                switch (activeTM)
                {
                    case TM.Ispeech:
                    case TM.FreeSpeech:
                    case TM.Speech:
                        if (measSettings.SpeechPoint.Intensity1 > 800)
                        {
                            measSettings.SpeechPoint.Intensity1 = 800;
                        }

                        if (measSettings.SpeechPoint.Intensity2 > 800)
                        {
                            measSettings.SpeechPoint.Intensity2 = 800;
                        }

                        break;

                    default:
                        short intensity1 = (measSettings.Channel1Reverse == true) ? (short)200 : (short)800;
                        short intensity2 = (measSettings.Channel2Reverse == true) ? (short)200 : (short)800;

                        if (measSettings.TonePoint.Intensity1 > intensity1)
                        {
                            measSettings.TonePoint.Intensity1 = intensity1;
                        }

                        if (measSettings.TonePoint.Intensity2 > intensity2)
                        {
                            measSettings.TonePoint.Intensity2 = intensity2;
                        }

                        break;
                }

                SetDeviceMonitoringOn(Channel.Ch1, activeTM, measSettings, _config);
                SetDeviceMonitoringOn(Channel.Ch2, activeTM, measSettings, _config);
                SetDeviceMonitoringLevel(measSettings, _config, Channel.Ch1, activeTM);
                SetDeviceMonitoringLevel(measSettings, _config, Channel.Ch2, activeTM);
                SetDeviceTalkbackOn(measSettings, _config);
                SetDeviceTalkbackLevel(measSettings, _config);
                SetDeviceTalkForwardLevel(measSettings, _config);
                SetDeviceTalkForwardEnable(measSettings, _config);
                SetDeviceTalkToAssistant(measSettings, _config);
                SetDeviceHeadsetMicrophoneLevel(measSettings, _config);
                SetDeviceDesktopMicrophoneLevel(measSettings, _config);
                SetDeviceSourceALevel(measSettings, _config, activeTM);
                SetDeviceSourceBLevel(measSettings, _config, activeTM);
                SetDeviceLevelSettingAllowStim(measSettings, _config, activeTM);
                SetDevicePatientResponseSignalLevel(measSettings, _config);
                SetDeviceMonitorSpeaker(measSettings, _config);
                SetDeviceToneMeasurementType(measSettings, _config, activeTM);
                SetDeviceMicrophoneSelection(measSettings, _config);
                SetDevicePulsed(measSettings, _config, activeTM);
                SetDevicePulsedDurationOnTime(measSettings, _config);
                SetDevicePulsedDurationOffTime(measSettings, _config);
                // The warble parameters take the tone frequencies as they stand after the earlier
                // helpers, so these calls depend on running after them.
                SetDeviceWarbleParams(measSettings, _config, measSettings.TonePoint.Freq1.Value, Channel.Ch1);
                SetDeviceWarbleParams(measSettings, _config, measSettings.TonePoint.Freq2.Value, Channel.Ch2);
                SetDeviceSignal(measSettings, _config, activeTM, Channel.Ch1);
                SetDeviceSignal(measSettings, _config, activeTM, Channel.Ch2);
                SetDeviceSourceSelection(measSettings, activeTM);
                SetDeviceSpeechStimulusSourceSelection(measSettings, activeTM);
                SetDeviceSeparateSpeechAndNoise(measSettings, activeTM);
                SetDeviceContPlayback(measSettings, activeTM);
                SetDeviceTransducerAndRouting(measSettings, _config, activeTM, Channel.Ch1);
                SetDeviceTransducerAndRouting(measSettings, _config, activeTM, Channel.Ch2);

                // MLD presentation mode comes from the MLD settings and is written only for the
                // MLD test.
                if (activeTM == TM.MLD)
                {
                    SetDeviceMLDPresentationMode(measSettings, _config.MLDMeasurementSettings.MldPresentationMode);
                }

                SetDeviceWeight(measSettings);
                // Stimulus lock and tracking depend on the test and are decided by the two helpers
                // below. Some tests force a fixed value instead of reading _config.
                MeasSettingFromConfig_StimLock(activeTM, measSettings, _config);
                SetDeviceStepSize(measSettings, _config, activeTM);
                MeasSettingFromConfig_Tracking(activeTM, measSettings, _config);
                SetDeviceSpeakerConfiguration(measSettings, _config);
                SetDeviceMultispeakerSaveAs(measSettings, _config);
                SetDeviceBoneConductor(measSettings, _config);
                SetDeviceInsertPhone(measSettings, _config);
                SetDevicePatientResponder(measSettings, _config);
                // The masking-off value set here from the general settings is always overwritten
                // further down. The AC_A0 branch uses the tone setting, and every other mode
                // forces false.
                MeasurementSettingsHelper.SetDeviceResetLevelOnTransducerChange(measSettings, _config.GeneralMeasurementSettings.ResetLevelOnTransducerChange);
                MeasurementSettingsHelper.SetDeviceTurnMaskingOffOnStore(measSettings, _config.GeneralMeasurementSettings.TurnOffMaskingWhenChangingEar);
                SetDeviceAidedCondition(measSettings, _config, activeTM);

                if (activeTM == TM.Speech)
                {
                    SetDeviceCdDrive(measSettings, _config);
                    SetDeviceCdTrackIndex(measSettings, _config);
                    MeasurementSettingsHelper.SetDeviceTotalWordCount(measSettings, _config.SpeechMeasurementSettings.TotalWordCount, _config);
                    MeasurementSettingsHelper.SetDeviceResetScoreOnIntensityChange(measSettings, _config.SpeechMeasurementSettings.ResetScoreOnIntensityChange);
                    MeasurementSettingsHelper.SetDeviceWordCounterModeChange(measSettings, _config.SpeechMeasurementSettings.WordCounterMode);
                    MeasurementSettingsHelper.SetDeviceWordListModeChange(measSettings, _config.SpeechMeasurementSettings.WordListMode);
                    MeasurementSettingsHelper.SetDeviceUsingWordListChange(measSettings, _config.RuntimeState.UsingWordLists);
                    MeasurementSettingsHelper.SetDeviceWordListPlayModeChange(measSettings, _config.RuntimeState.WordListPlayMode);
                    // The word-list fields below follow from the file selection. A selection
                    // inside a word list copies the configured list name and sets UsingWordLists.
                    // Otherwise the name is emptied and UsingWordLists is cleared, even if an
                    // earlier helper set it.
                    measSettings.MeasCond.FileSelection = _config.SpeechMeasurementSettings.FileSelection;

                    if (SpeechMaterialHelper.IsFileSelectionInWordlist(_config.SpeechMeasurementSettings.FileSelection))
                    {
                        measSettings.MeasCond.WordListName = _config.SpeechMeasurementSettings.WordListName;
                        measSettings.UsingWordLists = true;
                    }
                    else
                    {
                        measSettings.MeasCond.WordListName = string.Empty;
                        measSettings.UsingWordLists = false;
                    }
                }

                // Only the AC_A0 tone test keeps separate masked and unmasked storage,
                // masking-off-on-store and a configured stimulus duration. All other modes are
                // reset to false, false and Normal.
                if (activeTM == TM.AC_A0)
                {
                    MeasurementSettingsHelper.SetDeviceStoreModeChange(measSettings, _config.ToneMeasurementSettings.StoreSeparateMaskedAndUnmaskedThresholds);
                    MeasurementSettingsHelper.SetDeviceTurnMaskingOffOnStore(measSettings, _config.ToneMeasurementSettings.TurnMaskingOffOnStore);
                    MeasurementSettingsHelper.SetDeviceStimulusDurationChanged(measSettings, _config); // runtime!
                }
                else
                {
                    MeasurementSettingsHelper.SetDeviceStoreModeChange(measSettings, false);
                    MeasurementSettingsHelper.SetDeviceTurnMaskingOffOnStore(measSettings, false);
                    measSettings.StimulusDuration = StimulusDurationEnum.Normal;
                }

                SetDeviceBSAMode(measSettings, _config);

                // Hit and increment counts are written only for BST.
                if (activeTM == TM.BST)
                {
                    SetDeviceNoOfHits(measSettings);
                    SetDeviceNoOfIncrements(measSettings);
                }

                SetDeviceStepSizeSpecialTest(measSettings, _config, activeTM);

                // Multi-speaker is switched off for these tests and in manual entry. In every
                // other case it stays as the earlier helpers left it. ConfigFromMeasCond skips
                // speaker configuration for the same list.
                if (activeTM == TM.BST || activeTM == TM.Bone || activeTM == TM.MLD || activeTM == TM.DL || activeTM == TM.SDT || activeTM == TM.LDL || _config.GeneralMeasurementSettings.ManualEntry)
                {
                    // Dessa tester skall inte vara multispeaker
                    SetDeviceUseMultiSpeaker(measSettings, false);
                }

                // OBE makes channel 1 always the stimulus and turns channel 2 off and unreversed.
                // With an Nb signal on channel 1, both frequencies become 1000. Other tests
                // release the channel-1 lock. The fresh maximum frequency is 20000 for OBE and
                // 12500 for all other tests.
                if (_activeTm == TM.OBE)
                {
                    measSettings.MeasCond.Ch1IsAllwaysStimulus = true;
                    measSettings.Channel2Reverse = false;
                    measSettings.Channel2On = false;

                    if (measSettings.MeasCond.SignalType1 == BriteMex.Data.Audiogram.AudCommon.TSignalType.Nb)
                    {
                        measSettings.TonePoint.Freq1 = 1000;
                        measSettings.TonePoint.Freq2 = 1000;
                    }

                    measSettings.MaxFrequencyForFresh = 20000;
                }
                else
                {
                    measSettings.MeasCond.Ch1IsAllwaysStimulus = false;
                    measSettings.MaxFrequencyForFresh = 12500;
                }

                // The loudness scaling method is copied only when activeTM is LoudnessScaling.
                if (activeTM == TM.LoudnessScaling)
                {
                    measSettings.MeasCond.LsMethod = _config.LoudnessScalingMeasurementSettings.Method;
                }

                // This trace is written only on the controllable path. For other devices the
                // method ends after the speech and source-selection steps without it.
                Diagnostics.OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + " says goodbye");
            }
        }

        /// <summary>
        /// Tracking is taken from _config for AC_A0 and the speech-type tests, and forced off for
        /// the other listed tests. A TM value in neither list throws ArgumentOutOfRangeException,
        /// so every TM member must appear in one of the two groups.
        /// </summary>
        private void MeasSettingFromConfig_Tracking(TM activeTM, MeasurementSettings measSettings, IConfiguration configParam)
        {
            switch (activeTM)
            {
                case TM.AC_A0:
                case TM.Speech:
                case TM.QuickSIN:
                case TM.ANL:
                case TM.LipRead:
                case TM.Generic:
                case TM.FreeSpeech:
                case TM.Ispeech:
                    SetDeviceTracking(measSettings, configParam);
                    break;
                case TM.Pediatric:
                case TM.SISI:
                case TM.ABLB:
                case TM.DLI:
                case TM.Bekesy:
                case TM.Tinnitus:
                case TM.Bone:
                case TM.SDT:
                case TM.BST:
                case TM.DL:
                case TM.LDL:
                case TM.OBE:
                case TM.MLD:
                case TM.MultitoneMLD:
                case TM.LoudnessScaling:
                case TM.Others:
                case TM.AllTests:
                    MeasurementSettingsHelper.SetDeviceTrackingChanged(measSettings, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeTM));
            }
        }

        /// <summary>
        /// Bone always locks the stimulus, while BST, DL and OBE always unlock it. Others and every
        /// unlisted mode take the lock from _config, so no value throws here.
        /// </summary>
        private void MeasSettingFromConfig_StimLock(TM activeTM, MeasurementSettings measSettings, IConfiguration configParam)
        {
            switch (activeTM)
            {
                // vid dessa tester låsta alltid
                case TM.Bone:
                    MeasurementSettingsHelper.SetDeviceStimLockChanged(measSettings, true);
                    break;
                case TM.BST:
                case TM.DL:
                case TM.OBE:
                    MeasurementSettingsHelper.SetDeviceStimLockChanged(measSettings, false);
                    break;
                case TM.Others:
                default:
                    {
                        SetDeviceStimLock(measSettings, _config);
                    }

                    break;
            }
        }

        /// <summary>
        /// Folds device-side changes into _config, mostly from deltaMeasSettings. A few helpers
        /// also receive the full measSettings for context. The capability gates mirror those of
        /// MeasSettingsFromConfig, and this is the reverse path that keeps the configuration in
        /// step with the device.
        /// </summary>
        private void ConfigFromMeasCond(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings, TM activeTM, IDeviceCapabilities deviceCapabilities)
        {
            Diagnostics.OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + " says hello");

            // Speech and FreeSpeech both take SNR value and mode back. Only Speech also takes
            // type, word counter, aided condition, word-list name and speech source selection.
            if (activeTM == TM.Speech || activeTM == TM.FreeSpeech)
            {
                if (deviceCapabilities.CanSetSpeechMeasurementType || deviceCapabilities.CanBeControlled)
                {
                    SetConfigSpeechMeasurementSNRinDB(deltaMeasSettings, _config, activeTM);
                    SetConfigSpeechMeasurementSnrMode(deltaMeasSettings, _config, activeTM);
                    if (activeTM == TM.Speech)
                    {
                        SetConfigSpeechMeasurementType(deltaMeasSettings, _config);
                        SetConfigWordCounterMode(deltaMeasSettings, _config);
                        SetConfigAidedCondition(deltaMeasSettings, _config, activeTM);
                        SetConfigSpeechMeasurementWordListName(deltaMeasSettings, _config);
                        // The speech source selection is read from the full settings, not the
                        // delta.
                        SetConfigSpeechStimulusSourceSelection(measSettings, _config);
                    }
                }
            }

            // Routing is folded back for every device and mode, outside any capability check.
            SetConfigRouting(deltaMeasSettings, activeTM, _config);

            if (activeTM == TM.Speech)
            {
                SetConfigSpeechSrtMethod(deltaMeasSettings, _config, activeTM);
                SetConfigSpeechRequiredResponses(deltaMeasSettings, _config, activeTM);
            }

            // The remaining values are folded back only from fully controllable devices.
            if (deviceCapabilities.CanBeControlled)
            {
                SetConfigTransducer(measSettings, deltaMeasSettings, activeTM, _config, deviceCapabilities.Audiometer);
                SetConfigStepSizeSpecialTest(deltaMeasSettings, _config, activeTM);
                SetConfigStepSize(deltaMeasSettings, _config, activeTM);
                SetConfigLevel(deltaMeasSettings, _config, activeTM);
                SetConfigMonitoringOn(deltaMeasSettings, _config, activeTM);
                SetConfigMonitoringLevel(deltaMeasSettings, _config, activeTM);
                SetConfigTalkbackOn(deltaMeasSettings, _config);
                SetConfigTalkbackLevel(deltaMeasSettings, _config);
                SetConfigMicrophoneSelection(deltaMeasSettings, _config);
                SetConfigHeadsetMicrophoneLevel(deltaMeasSettings, _config);
                SetConfigDesktopMicrophoneLevel(deltaMeasSettings, _config);
                SetConfigSourceALevel(deltaMeasSettings, measSettings, _config, activeTM);
                SetConfigSourceBLevel(deltaMeasSettings, measSettings, _config, activeTM);
                SetConfigLevelSettingAllowStim(deltaMeasSettings, _config);
                SetConfigTalkForwardLevel(deltaMeasSettings, _config);

                if (!_config.GeneralMeasurementSettings.ManualEntry)
                {
                    // BUG: Evoke does not ack. in manual entry mode
                    SetConfigTalkForwardEnable(deltaMeasSettings, _config);
                }

                SetConfigTalkToAssistant(deltaMeasSettings, _config);
                SetConfigPatientResponseSignalLevel(deltaMeasSettings, _config);
                SetConfigMonitorSpeaker(deltaMeasSettings, _config);
                SetConfigSignal_InputChannelNo(measSettings, deltaMeasSettings, _config, activeTM);
                SetConfigContinuous(deltaMeasSettings, _config, activeTM);

                // Stimulus lock is not read back for BST, DL and Bone.
                // MeasSettingFromConfig_StimLock fixes the lock for these three instead of reading
                // _config.
                switch (activeTM) // vid dessa tester ej låsta
                {
                    case TM.BST:
                    case TM.DL:
                    case TM.Bone:
                        break;

                    default:
                        {
                            SetConfigStimLock(deltaMeasSettings, _config);
                        }

                        break;
                }

                SetConfigTracking(deltaMeasSettings, _config);

                // Speaker configuration is not read back for the tests that MeasSettingsFromConfig
                // forces to single speaker, nor in manual entry.
                if (activeTM != TM.BST
                    && activeTM != TM.Bone
                    && activeTM != TM.MLD
                    && activeTM != TM.DL
                    && activeTM != TM.LDL
                    && activeTM != TM.SDT
                    && !_config.GeneralMeasurementSettings.ManualEntry)
                {
                    SetConfigSpeakerConfiguration(deltaMeasSettings, _config);
                }

                SetConfigMultispeakerSaveAs(deltaMeasSettings, _config);
                SetConfigBoneConductor(deltaMeasSettings, _config);
                SetConfigInsertPhone(deltaMeasSettings, _config);
                SetConfigPatientResponder(deltaMeasSettings, _config);
                SetConfigFrequency(_activeTm, deltaMeasSettings, _config);
                SetConfigFrequencyResolution(deltaMeasSettings, _config, activeTM);
                SetConfigMaskingTransducer(measSettings, deltaMeasSettings, _config);
                SetConfigResetLevelOnTransducerChange(deltaMeasSettings, _config);
                SetConfigTurnOffMaskingWhenChangingEar(deltaMeasSettings, _config);
                SetConfigPulsed(deltaMeasSettings, _config, activeTM);
                SetConfigAidedCondition(deltaMeasSettings, _config, activeTM);
                SetConfigPulsedDurationOnTime(deltaMeasSettings, _config);
                SetConfigPulsedDurationOffTime(deltaMeasSettings, _config);
                SetConfigWarbleParams(deltaMeasSettings.MeasCond, _config);

                // Tone type, masked storage, masking-off-on-store, BSA mode and stimulus duration
                // are read back only for AC_A0. This matches the only mode in which
                // MeasSettingsFromConfig sends configured values for most of them.
                if (activeTM == TM.AC_A0)
                {
                    SetConfigToneMeasurementType(deltaMeasSettings, _config);
                    SetStoreSeparateMaskedAndUnmaskedThresholds(deltaMeasSettings, _config);
                    SetTurnMaskingOffOnStore(deltaMeasSettings, _config);
                    SetConfigBSAMode(deltaMeasSettings, _config);
                    SetConfigStimulusDuration(deltaMeasSettings, _config);
                }

                // Speech material, CD, scoring and word-list settings are read back only for the
                // Speech test.
                if (activeTM == TM.Speech)
                {
                    SetConfigSoundSourceSelection(deltaMeasSettings, _config);
                    SetConfigSoundFileSelection(deltaMeasSettings, _config);
                    SetConfigCdTrackIndex(deltaMeasSettings, _config);
                    SetConfigCdDrive(deltaMeasSettings, _config);
                    SetConfigResetScoreOnIntensityChange(deltaMeasSettings, _config);
                    SetConfigWordCounterMode(deltaMeasSettings, _config);
                    SetConfigWordListMode(deltaMeasSettings, _config);
                    SetConfigUsingWordLists(deltaMeasSettings, _config);
                    SetConfigWordListPlayMode(deltaMeasSettings, _config);
                    SetConfigWordListForLiveVoice(measSettings, deltaMeasSettings, _config);
                }

                // Separate speech-and-noise and continuous playback are read back only for
                // Ispeech.
                if (activeTM == TM.Ispeech)
                {
                    SetConfigSeparateSpeechAndNoise(deltaMeasSettings, _config);
                    SetConfigContPlayback(deltaMeasSettings, _config);
                }

                if (activeTM == TM.MLD)
                {
                    SetConfigMLDPresentationMode(deltaMeasSettings, _config);
                }
            }

            // Unlike MeasSettingsFromConfig, this closing trace is reached for every device,
            // controllable or not.
            Diagnostics.OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + " says goodbye");
        }
    }
}
