/*
 * Moves single measurement settings back and forth between the stored configuration
 * (IConfiguration) and the device-side MeasurementSettings object, with most settings handled by a
 * pair of methods. Each SetDevice method reads a value from the configuration and passes it to a
 * MeasurementSettingsHelper ...Changed call, which writes it into the device settings; some pick
 * the configuration section by the active TM. Each SetConfig method works the other way: it asks
 * the helper whether the delta settings carry a new value and copies it into the configuration
 * only if so. Several methods switch on the active TM; listed modes that need nothing fall through
 * to a no-op, while a TM value not named in the switch throws ArgumentOutOfRangeException. Paired
 * methods use the same mode test to choose a section, so a value read from one section is written
 * back to that same section.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using MeasurementSettings = BriteMex.Plugin.Aud.MeasurementSettings;

namespace BriteMex.Plugin.Aud.Logic
{
    internal partial class Config2Device : IDisposable
    {
        #region Get/Set measurement settings

        /// <summary>
        /// Sends the configured minimum number of required speech responses to the device settings,
        /// and does so only in LRT. The modes listed after default are accepted and ignored. Any TM
        /// value not named here reaches default and throws, for example LoudnessScaling, QuickSIN,
        /// ANL or Generic.
        /// </summary>
        private void SetDeviceSpeechRequiredResponses(MeasurementSettings measSettings, IConfiguration configParam,
            TM activeTM)
        {
            var respReq = configParam.SpeechMeasurementSettings.MinimumRequiredResponses;

            switch (activeTM)
            {
                case TM.LRT:
                    MeasurementSettingsHelper.SetSpeechRequiredResponsesChanged(measSettings, respReq);
                    return;
                // The default label sits between cases, but C# only matches it for values that no
                // case names, so its position does not change which modes throw.
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
                case TM.when_not_in_tm:
                case TM.PTA:
                case TM.ABL:
                case TM.SISI:
                case TM.MLD:
                case TM.DLI:
                case TM.MPLL:
                case TM.LRT_Lip_Tracking:
                case TM.Bek:
                case TM.Ped:
                case TM.TIN:
                case TM.HFA_PTA:
                case TM.BIR:
                case TM.Native_Extension_TM_Code:
                    break;
            }
        }

        /// <summary>
        /// The delta is cast to the concrete MeasurementSettings type to reach
        /// SpeechPoint.RequiredResponses, so callers must pass that type or the cast throws
        /// InvalidCastException. The value is narrowed to short when it is stored in the
        /// configuration.
        /// </summary>
        private void SetConfigSpeechRequiredResponses(IDeltaMeasurementSettings measSettings,
            IConfiguration configParam,
            TM activeTM)
        {
            // Copies the device's minimum number of required responses into the configuration
            // only when it has changed.
            var respReq = ((MeasurementSettings)measSettings).SpeechPoint.RequiredResponses;
            if (MeasurementSettingsHelper.NewValue(respReq)) {
                configParam.SpeechMeasurementSettings.MinimumRequiredResponses = (short)respReq.Value;
            }
        }

        /// <summary>
        /// Sends one channel's configured level to the device settings for the active mode. The
        /// level is taken from the Channel1 or Channel2 entry of the measurement selection. For any
        /// other channel value it stays null, so channel must be Channel1 or Channel2 whenever a
        /// mode in the first case list is active, because level.Value is read there.
        /// </summary>
        private void SetDeviceLevel(MeasurementSettings measSettings, IConfiguration configParam, TM activeTM, BriteMex.Plugin.Aud.Channel channel)
        {
            ILevel level = null;
            if(channel == BriteMex.Plugin.Aud.Channel.Channel1) {
                level = configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level;
            }
            if(channel == BriteMex.Plugin.Aud.Channel.Channel2) {
                level = configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level;
            }

            switch (activeTM)
            {
                case TM.PTA:
                case TM.LRT:
                case TM.ABL:
                case TM.SISI:
                case TM.MLD:
                case TM.DLI:
                case TM.MPLL:
                case TM.LRT_Lip_Tracking:
                case TM.Bek:
                case TM.Ped:
                case TM.HFA_PTA:
                case TM.BIR:
                    MeasurementSettingsHelper.SetDeviceLevelChanged(measSettings, level.Value, channel, activeTM);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
                // In these modes the device level is left as it is. TIN and
                // Native_Extension_TM_Code are in this list, while Bek and the speech modes above
                // do forward a level.
                case TM.LoudnessScaling:
                case TM.QuickSIN:
                case TM.ANL:
                case TM.Generic:
                case TM.when_not_in_tm:
                case TM.TIN:
                case TM.Native_Extension_TM_Code:
                    break;
            }
        }

        /// <summary>
        /// Reads changed channel levels from the delta settings back into the configuration. Each
        /// mode group has its own helper pair: tone, speech, ABL, SISI, MLD or DLI intensity. Each
        /// channel is tested and copied on its own, so a change on Channel2 alone updates only
        /// Channel2's Level.Value in the measurement selection.
        /// </summary>
        private void SetConfigLevel(IDeltaMeasurementSettings measSettings, IConfiguration configParam, TM activeTM)
        {
            switch (activeTM)
            {
                // PTA, pediatric and HFA_PTA share the tone intensity fields of the delta.
                case TM.PTA:
                case TM.Ped:
                case TM.HFA_PTA:
                    if(MeasurementSettingsHelper.NewValueToneIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueToneIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueToneIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueToneIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                // The speech-based modes, including lip tracking and BIR, read the speech
                // intensity fields.
                case TM.LRT:
                case TM.MPLL:
                case TM.LRT_Lip_Tracking:
                case TM.BIR:
                    if(MeasurementSettingsHelper.NewValueSpeechIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueSpeechIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueSpeechIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueSpeechIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                case TM.ABL:
                    if(MeasurementSettingsHelper.NewValueAblbIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueAblbIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueAblbIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueAblbIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                case TM.SISI:
                    if(MeasurementSettingsHelper.NewValueSisiIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueSisiIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueSisiIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueSisiIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                case TM.MLD:
                    if(MeasurementSettingsHelper.NewValueMldIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueMldIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueMldIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueMldIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                case TM.DLI:
                    if(MeasurementSettingsHelper.NewValueDliIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Level.Value =
                            MeasurementSettingsHelper.GetValueDliIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel1);
                    }

                    if(MeasurementSettingsHelper.NewValueDliIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2)) {
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Level.Value =
                            MeasurementSettingsHelper.GetValueDliIntensity(measSettings, BriteMex.Plugin.Aud.Channel.Channel2);
                    }
                    break;
                // Bek only logs a warning, so a level changed in Bek is not copied into the
                // configuration, although SetDeviceLevel does send Bek levels to the device.
                case TM.Bek:
                    OdsTrace.Instance.WriteWarning("Config2Device.MeasSettingsFromConfig_Tracking says: No handling of Bekesy!");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
                // These modes have no level to store, so the configuration is left unchanged.
                case TM.LoudnessScaling:
                case TM.QuickSIN:
                case TM.ANL:
                case TM.Generic:
                case TM.when_not_in_tm:
                case TM.TIN:
                case TM.Native_Extension_TM_Code:
                    break;
            }
        }

        /// <summary>
        /// Sets the device's tone measurement type only in PTA and Ped. Every other mode, named or
        /// not, leaves it as it is, and nothing here throws. PTA uses the configured type, while
        /// Ped always forces QuickHearingCheck whatever the configuration holds.
        /// </summary>
        private static void SetDeviceToneMeasurementType(MeasurementSettings measSettings, IConfiguration config, TM activeTm)
        {
            if (activeTm == TM.PTA)
            {
                MeasurementSettingsHelper.SetDeviceToneMeasurementTypeChanged(measSettings,
                    config.ToneMeasurementSettings.MeasurementType);
            }
            else if (activeTm == TM.Ped)
            {
                MeasurementSettingsHelper.SetDeviceToneMeasurementTypeChanged(measSettings,
                    ToneMeasurementType.QuickHearingCheck);
            }
        }

        /// <summary>
        /// Unlike the device-side method, this one does not look at the active mode: any new tone
        /// measurement type in the delta is stored in ToneMeasurementSettings.MeasurementType.
        /// </summary>
        private void SetConfigToneMeasurementType(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueToneMeasurementType(measSettings))
            {
                config.ToneMeasurementSettings.MeasurementType =
                    MeasurementSettingsHelper.GetValueToneMeasurementType(measSettings);
            }
        }

        /// <summary>
        /// Sends the configured speech measurement type in every mode. Unlike most device setters
        /// here, the helper also receives the whole configuration.
        /// </summary>
        private void SetDeviceSpeechMeasurementType(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDeviceSpeechMeasurementTypeChanged(measSettings,
                    configParam.SpeechMeasurementSettings.MeasurementType, configParam);
        }

        /// <summary>
        /// Copies a changed speech measurement type back, again without looking at the active mode.
        /// </summary>
        private void SetConfigSpeechMeasurementType(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueSpeechMeasurementType(measSettings))
            {
                config.SpeechMeasurementSettings.MeasurementType =
                    MeasurementSettingsHelper.GetValueSpeechMeasurementType(measSettings);
            }
        }

        /// <summary>
        /// The stimulus duration is kept in ToneMeasurementSettings and is copied only when the
        /// delta reports a new one.
        /// </summary>
        private void SetConfigStimulusDuration(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueStimulusDuration(measSettings))
            {
                config.ToneMeasurementSettings.StimulusDuration =
                    MeasurementSettingsHelper.GetValueStimulusDuration(measSettings);
            }
        }

        /// <summary>
        /// Chooses the SNR source by mode: LRT_Lip_Tracking reads LipReadMeasurementSettings, and
        /// every other mode, non-speech ones included, reads SpeechMeasurementSettings. No mode
        /// throws.
        /// </summary>
        private void SetDeviceSpeechMeasurementSNRinDB(MeasurementSettings measSettings, IConfiguration config,
            TM activeTm)
        {
            bool lipTrackMode = activeTm == TM.LRT_Lip_Tracking;
            if (lipTrackMode)
            {
                MeasurementSettingsHelper.SetDeviceSpeechMeasurementSNRinDBChanged(measSettings,
                config.LipReadMeasurementSettings.MeasurementSNR.SNRinDB);
            }
            else
            {
                MeasurementSettingsHelper.SetDeviceSpeechMeasurementSNRinDBChanged(measSettings,
                    config.SpeechMeasurementSettings.MeasurementSNR.SNRinDB);
            }
        }

        /// <summary>
        /// Uses the same lip-tracking test as SetDeviceSpeechMeasurementSNRinDB, so an SNR changed
        /// during lip tracking returns to LipReadMeasurementSettings and an SNR changed in any
        /// other mode returns to SpeechMeasurementSettings. The mode is checked only after a new
        /// value is confirmed.
        /// </summary>
        private void SetConfigSpeechMeasurementSNRinDB(IDeltaMeasurementSettings measSettings, IConfiguration config,
            TM activeTm)
        {
            if (MeasurementSettingsHelper.NewValueSpeechMeasurementSNRinDB(measSettings))
            {
                bool lipTrackMode = activeTm == TM.LRT_Lip_Tracking;
                if (lipTrackMode)
                {
                    config.LipReadMeasurementSettings.MeasurementSNR.SNRinDB =
                    MeasurementSettingsHelper.GetValueSpeechMeasurementSNRinDB(measSettings);    
                }
                else
                {
                    config.SpeechMeasurementSettings.MeasurementSNR.SNRinDB =
                    MeasurementSettingsHelper.GetValueSpeechMeasurementSNRinDB(measSettings);    
                }
            }
        }

        /// <summary>
        /// Picks the section the same way as the SNR value: lip tracking uses the lip-read SNR
        /// mode, and all other modes use the speech SNR mode.
        /// </summary>
        private void SetDeviceSpeechMeasurementSnrMode(MeasurementSettings measSettings, IConfiguration config,
            TM activeTm)
        {
            bool lipTrackMode = activeTm == TM.LRT_Lip_Tracking;
            if (lipTrackMode)
            {
                MeasurementSettingsHelper.SetDeviceSpeechMeasurementSnrModeChanged(measSettings,
                config.LipReadMeasurementSettings.MeasurementSNR.SnrMode);
            }
            else
            {
                MeasurementSettingsHelper.SetDeviceSpeechMeasurementSnrModeChanged(measSettings,
                    config.SpeechMeasurementSettings.MeasurementSNR.SnrMode);
            }
        }

        /// <summary>
        /// Writes a changed SNR mode into the section that matches the active mode. If this test
        /// differed from the device side, an SNR mode read from one section would be saved into the
        /// other.
        /// </summary>
        private void SetConfigSpeechMeasurementSnrMode(IDeltaMeasurementSettings measSettings, IConfiguration config,
            TM activeTm)
        {
            if (MeasurementSettingsHelper.NewValueSpeechMeasurementSnrMode(measSettings))
            {
                bool lipTrackMode = activeTm == TM.LRT_Lip_Tracking;
                if (lipTrackMode)
                {
                    config.LipReadMeasurementSettings.MeasurementSNR.SnrMode =
                        MeasurementSettingsHelper.GetValueSpeechMeasurementSnrMode(measSettings);    
                }
                else
                {
                    config.SpeechMeasurementSettings.MeasurementSNR.SnrMode =
                        MeasurementSettingsHelper.GetValueSpeechMeasurementSnrMode(measSettings);    
                }
                
            }
        }

        /// <summary>
        /// Unlike the other SetConfig methods, this one takes the full IMeasurementSettings and
        /// copies the stimulus source selection every time, with no new-value check and no mode
        /// test. The configuration therefore always ends up matching the device's MeasCond.
        /// </summary>
        private void SetConfigSpeechStimulusSourceSelection(IMeasurementSettings measSettings, IConfiguration config)
        {
            config.SpeechMeasurementSettings.StimulusInputSourceSelection =
                measSettings.MeasCond.SpeechStimulusSourceSelection;
        }

        /// <summary>
        /// Writes the source selection straight into MeasCond without going through the helper, and
        /// only in LRT. It reads from the _config field rather than from a configuration parameter,
        /// so that field must already hold the configuration to apply.
        /// </summary>
        private void SetDeviceSpeechStimulusSourceSelection(MeasurementSettings measSettings, TM activeTM)
        {
            if (activeTM == TM.LRT)
            {
                measSettings.MeasCond.SpeechStimulusSourceSelection =
                    _config.SpeechMeasurementSettings.StimulusInputSourceSelection;
            }
        }

        /// <summary>
        /// Sends the configured word counter mode in every mode.
        /// </summary>
        private void SetDeviceWordCounterMode(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceWordCounterModeChange(measSettings,
                config.SpeechMeasurementSettings.WordCounterMode);
        }

        /// <summary>
        /// Copies a changed word counter mode back into the speech settings, whatever the active
        /// mode.
        /// </summary>
        private void SetConfigWordCounterMode(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueWordCounterMode(measSettings))
            {
                config.SpeechMeasurementSettings.WordCounterMode =
                    MeasurementSettingsHelper.GetValueWordCounterMode(measSettings);
            }
        }

        /// <summary>
        /// A word list name reported as new in the delta replaces
        /// SpeechMeasurementSettings.WordListName. Nothing else in this file writes the name to the
        /// device.
        /// </summary>
        private void SetConfigSpeechMeasurementWordListName(IDeltaMeasurementSettings measSettings,
            IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueWordListName(measSettings))
            {
                config.SpeechMeasurementSettings.WordListName =
                    MeasurementSettingsHelper.GetValueWordListName(measSettings);
            }
        }

        /// <summary>
        /// The microphone selection comes from the general settings and is sent in every mode.
        /// </summary>
        private void SetDeviceMicrophoneSelection(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDeviceMicrophoneSelectionChanged(measSettings,
                    configParam.GeneralMeasurementSettings.MicrophoneSelection);
        }

        /// <summary>
        /// A changed microphone selection goes back into the general settings, so it is shared by
        /// all modes.
        /// </summary>
        private void SetConfigMicrophoneSelection(IDeltaMeasurementSettings measSettings, IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValueMicrophoneSelection(measSettings))
            {
                configParam.GeneralMeasurementSettings.MicrophoneSelection =
                    MeasurementSettingsHelper.GetValueMicrophoneSelection(measSettings);
            }
        }

        /// <summary>
        /// Sends the pulsed flag from the settings section that belongs to the mode: tone settings
        /// for PTA, pediatric for Ped, MLD for MLD and Bekesy for Bek. Each of these modes sends
        /// the same flag once per channel, so both channels get the same pulsed state, and the
        /// configuration is passed along as well.
        /// </summary>
        private void SetDevicePulsed(MeasurementSettings measSettings, IConfiguration configParam, TM activeTM)
        {
            switch (activeTM)
            {
                case TM.PTA:
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.ToneMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel1, configParam);
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.ToneMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel2, configParam);
                    break;
                case TM.Ped:
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.PediatricMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel1, configParam);
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.PediatricMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel2, configParam);
                    break;
                case TM.MLD:
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.MLDMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel1, configParam);
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.MLDMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel2, configParam);
                    break;
                case TM.Bek:
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.BekesyMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel1, configParam);
                    MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings,
                    configParam.BekesyMeasurementSettings.Pulsed, activeTM, BriteMex.Plugin.Aud.Channel.Channel2, configParam);
                    break;
                // Modes without their own pulsed setting do nothing here. TIN is one of them, even
                // though SetConfigPulsed stores a pulsed value for TIN.
                case TM.LoudnessScaling:
                case TM.QuickSIN:
                case TM.ANL:
                case TM.Generic:
                case TM.when_not_in_tm:
                case TM.LRT:
                case TM.ABL:
                case TM.SISI:
                case TM.DLI:
                case TM.MPLL:
                case TM.LRT_Lip_Tracking:
                case TM.BIR:
                case TM.TIN:
                case TM.HFA_PTA:
                case TM.Native_Extension_TM_Code:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
            }
        }

        /// <summary>
        /// Stores a changed pulsed flag in the section for the active mode. These are the sections
        /// SetDevicePulsed reads, plus TinnitusMeasurementSettings for TIN. The new-value test
        /// comes first, so when the flag has not changed the method returns before the switch, and
        /// a TM value not named in it does not throw.
        /// </summary>
        private void SetConfigPulsed(IDeltaMeasurementSettings measSettings, IConfiguration configParam, TM activeTM)
        {
            if (MeasurementSettingsHelper.NewValuePulsed(measSettings))
            {
                // The flag is read once before the switch and used by whichever case matches.
                bool pulsed = MeasurementSettingsHelper.GetValuePulsed(measSettings);
                switch (activeTM)
                {
                    case TM.PTA:
                        configParam.ToneMeasurementSettings.Pulsed = pulsed;
                        break;
                    case TM.Ped:
                        configParam.PediatricMeasurementSettings.Pulsed = pulsed;
                        break;
                    case TM.MLD:
                        configParam.MLDMeasurementSettings.Pulsed = pulsed;
                        break;
                    case TM.Bek:
                        configParam.BekesyMeasurementSettings.Pulsed = pulsed;
                        break;
                    case TM.TIN:
                        configParam.TinnitusMeasurementSettings.Pulsed = pulsed;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("activeTM");
                    case TM.LoudnessScaling:
                    case TM.QuickSIN:
                    case TM.ANL:
                    case TM.Generic:
                    case TM.when_not_in_tm:
                    case TM.LRT:
                    case TM.ABL:
                    case TM.SISI:
                    case TM.DLI:
                    case TM.MPLL:
                    case TM.LRT_Lip_Tracking:
                    case TM.BIR:
                    case TM.HFA_PTA:
                    case TM.Native_Extension_TM_Code:
                        break;
                }
            }
        }

        /// <summary>
        /// Only the configuration is passed; the helper looks up the on-time from it rather than
        /// receiving a ready value.
        /// </summary>
        private void SetDevicePulsedDurationOnTime(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDevicePulsedDurationOnTimeChanged(measSettings, configParam);
        }

        /// <summary>
        /// A changed on-time goes to GeneralMeasurementSettings.PulsedDetailed, which is shared by
        /// all modes, not to a section per mode like the pulsed flag.
        /// </summary>
        private void SetConfigPulsedDurationOnTime(IDeltaMeasurementSettings measSettings, IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValuePulsedDurationOnTime(measSettings))
            {
                configParam.GeneralMeasurementSettings.PulsedDetailed.DurationOnTime =
                    MeasurementSettingsHelper.GetValuePulsedDurationOnTime(measSettings);
            }
        }

        /// <summary>
        /// Same pattern as the on-time: the helper reads the off-time from the configuration it is
        /// given.
        /// </summary>
        private void SetDevicePulsedDurationOffTime(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDevicePulsedDurationOffTimeChanged(measSettings, configParam);
        }

        /// <summary>
        /// A changed off-time is stored next to the on-time in the shared PulsedDetailed settings.
        /// </summary>
        private void SetConfigPulsedDurationOffTime(IDeltaMeasurementSettings measSettings, IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValuePulsedDurationOffTime(measSettings))
            {
                configParam.GeneralMeasurementSettings.PulsedDetailed.DurationOffTime =
                    MeasurementSettingsHelper.GetValuePulsedDurationOffTime(measSettings);
            }
        }

        #endregion
    }
}
