/*
 * Turns one configuration-change notification into device updates for the active test mode. Once
 * LegalConfigChange approves the change, a switch on the notification ID takes one of two routes.
 * One route sends a single CPCommandDescriptor at once through OnOptionsCommand. The other builds
 * a MeasurementSettings object in msToDevice with a SetDevice or MeasurementSettingsHelper call
 * and hands it to SetMeasurementSettings after the switch ends. Many cases read per-test-mode
 * settings from _config and act only when _activeTm names that mode, so changes for a mode that is
 * not running send nothing. A few cases call SetConfigTransducer, SetConfigACTransducer, the
 * speech test handler or the notification engine instead, a long list of IDs is accepted with no
 * device action, and any ID not listed throws ArgumentException.
 */
using System;
using System.Linq;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.SoundUtility;
using BriteMex.Utility;

//lint:file-ignore S109

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Communicates configuration changes to the device driver.
    /// This class will read from the configuration and send the 
    /// different settings to the device driver.
    /// </summary>
    internal partial class Config2Device : IDisposable
    {
        /// <summary>
        /// the configurations needs to be updated onto the device
        /// This is done according to the current testmode where we have active 
        /// transducers and device capabilities
        /// </summary>
        /// <param name="audNotificationID">the event that sends the notification added to the queue in config</param>
        private void HandleConfigChanges(AudNotificationID audNotificationID)
        {
            // The entry trace is written before the legality check, so a notification that is
            // later rejected still shows up in the verbose log with its ID.
            OdsTrace.Instance.WriteVerbose("Config2Device.HandleConfigChanges says hello. Notification = " + audNotificationID);

            // Gate for the whole method: when LegalConfigChange returns false, nothing below runs.
            // No command is sent, no settings object is built and nothing is thrown, even for an
            // unknown notification ID that the switch's default would reject.
            if (!LegalConfigChange())
            {
                // Rejected changes are only logged; the caller is not told, so the device keeps
                // its previous state for this setting.
                OdsTrace.Instance.WriteVerbose("Config2Device.HandleConfigChanges says: The change is not legal. I'm out of here.");
                return;
            }

            // Stays null unless a case builds a settings object. The single check after the switch
            // sends it only when it is non-null, so command-only cases, cases with no action and
            // cases whose test-mode guard fails never reach SetMeasurementSettings.
            MeasurementSettings msToDevice = null;
            // Shared scratch variable used only by the three aided-condition cases; the other
            // command cases build their descriptor inline.
            CPCommandDescriptor cpCommandDescriptor;
            switch (audNotificationID)
            {
                // Undefined acts as a full refresh: a complete MeasurementSettings is filled from
                // configuration for the active test mode, limited by what the device reports it
                // can do, and then sent at the end.
                case AudNotificationID.Undefined:
                    msToDevice = new MeasurementSettings();
                    // The device capabilities come from the device manager at the time of the
                    // call, so a refresh before the device reports them uses whatever that
                    // property holds then.
                    MeasSettingsFromConfig(msToDevice, _activeTm,
                                           _deviceManager.DeviceCapabilities);
                    break;

                // Aided condition for channel 1 in tone mode. It is sent only while tone is the
                // active test mode; in any other mode this notification does nothing, and the new
                // value reaches the device only through a later full refresh.
                case AudNotificationID.ToneTrans1AC:
                    if (_activeTm == TM.Tone)
                    {
                        cpCommandDescriptor =
                            new CPCommandDescriptor(CPCommandID.SetAidedCondition, _config.ToneMeasurementSettings.AidedCondition);
                        OnOptionsCommand(cpCommandDescriptor);
                    }

                    break;

                // Same pattern as the tone case: the speech settings' aided condition is sent only
                // while speech is the active test mode.
                case AudNotificationID.SpeechTrans1AC:
                    if (_activeTm == TM.Speech)
                    {
                        cpCommandDescriptor =
                            new CPCommandDescriptor(CPCommandID.SetAidedCondition, _config.SpeechMeasurementSettings.AidedCondition);
                        OnOptionsCommand(cpCommandDescriptor);
                    }

                    break;

                // Pediatric variant: it reads the pediatric settings' aided condition and needs
                // pediatric to be the active mode.
                case AudNotificationID.PedTrans1AC:
                    if (_activeTm == TM.Pediatric)
                    {
                        cpCommandDescriptor =
                            new CPCommandDescriptor(CPCommandID.SetAidedCondition, _config.PediatricMeasurementSettings.AidedCondition);
                        OnOptionsCommand(cpCommandDescriptor);
                    }

                    break;

                // Inverse flag for one channel. Each inverse case passes the Channel value as the
                // third argument of the descriptor, and that value picks the device channel; the
                // config side picks Channel1 or Channel2 to match.
                case AudNotificationID.ToneInverseChannel1:
                    if (_activeTm == TM.Tone)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.ToneMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    }

                    break;

                // Channel 2 counterpart of the tone inverse case; it reads Channel2.Inverse and
                // targets Channel.Two.
                case AudNotificationID.ToneInverseChannel2:
                    if (_activeTm == TM.Tone)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.ToneMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    }

                    break;

                // Speech inverse, channel 1, sent only in speech mode.
                case AudNotificationID.SpeechInverseChannel1:
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.SpeechMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    }

                    break;

                // Speech inverse, channel 2, sent only in speech mode.
                case AudNotificationID.SpeechInverseChannel2:
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.SpeechMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    }

                    break;

                // For the special tests (ABLB, SISI, DLI, MLD), the channel object is cast to
                // ISpecialTestChannel to reach Inverse. A channel object that does not implement
                // that interface makes the cast throw InvalidCastException. ABLB has a channel 1
                // case only.
                case AudNotificationID.ABLBInverseChannel1:
                    if (_activeTm == TM.ABLB)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.ABLBMeasurementSettings.Channel1).Inverse,
                                                            Channel.One));
                    }

                    break;

                // SISI inverse for channel 1 uses the same cast as ABLB and runs only while SISI
                // is the active mode.
                case AudNotificationID.SisiInverseChannel1:
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.SISIMeasurementSettings.Channel1).Inverse,
                                                            Channel.One));
                    }

                    break;

                // SISI inverse for channel 2; it reads Channel2 through the special-test interface
                // and targets Channel.Two.
                case AudNotificationID.SisiInverseChannel2:
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.SISIMeasurementSettings.Channel2).Inverse,
                                                            Channel.Two));
                    }

                    break;

                // DLI inverse, channel 1, guarded by the DLI test mode.
                case AudNotificationID.DliInverseChannel1:
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.DLIMeasurementSettings.Channel1).Inverse,
                                                            Channel.One));
                    }

                    break;

                // DLI inverse, channel 2, guarded by the DLI test mode.
                case AudNotificationID.DliInverseChannel2:
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.DLIMeasurementSettings.Channel2).Inverse,
                                                            Channel.Two));
                    }

                    break;

                // MLD inverse, channel 1; like the other special tests it goes through
                // ISpecialTestChannel.
                case AudNotificationID.MldInverseChannel1:
                    if (_activeTm == TM.MLD)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.MLDMeasurementSettings.Channel1).Inverse,
                                                            Channel.One));
                    }

                    break;

                // MLD inverse, channel 2, sent only while MLD is active.
                case AudNotificationID.MldInverseChannel2:
                    if (_activeTm == TM.MLD)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            ((ISpecialTestChannel)_config.MLDMeasurementSettings.Channel2).Inverse,
                                                            Channel.Two));
                    }

                    break;

                // QuickSIN channels expose Inverse directly, so no interface cast is needed here,
                // unlike the special tests.
                case AudNotificationID.QuickSINInverseChannel1:
                    if (_activeTm == TM.QuickSIN)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.QuickSINMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    }

                    break;

                // QuickSIN inverse for channel 2.
                case AudNotificationID.QuickSINInverseChannel2:
                    if (_activeTm == TM.QuickSIN)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.QuickSINMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    }

                    break;

                // Lip-read inverse for channel 1, sent only in lip-read mode.
                case AudNotificationID.LipReadInverseChannel1:
                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.LipReadMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    }

                    break;

                // Lip-read inverse for channel 2.
                case AudNotificationID.LipReadInverseChannel2:
                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.LipReadMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    }

                    break;

                // Pediatric inverse for channel 1, sent only in pediatric mode.
                case AudNotificationID.PedInverseChannel1:
                    if (_activeTm == TM.Pediatric)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.PediatricMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    }

                    break;

                // Pediatric inverse for channel 2.
                case AudNotificationID.PedInverseChannel2:
                    if (_activeTm == TM.Pediatric)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.PediatricMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    }

                    break;

                //-----------------Generics--General-------------------------
                case AudNotificationID.Frequency:
                    // Frequency has no test-mode guard: the general frequency setting is sent in
                    // every mode, including None.
                    OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Frequency,
                                                             _config.GeneralMeasurementSettings.Frequency));
                    break;

                // The frequency resolution depends on the active mode, so the mode is passed to
                // the helper, which fills a partial settings object. The object is sent after the
                // switch.
                case AudNotificationID.FrequencyResolution:
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceFrequencyResolution(
                        msToDevice,
                        _config,
                        _activeTm);
                    break;

                case AudNotificationID.MaxMinFrequencyResolution:
                    // Frequency range limits are filled the same way as resolution, into a partial
                    // settings object sent at the end.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceFrequencyRanges(
                        msToDevice,
                        _config,
                        _activeTm);
                    break;

                case AudNotificationID.Level1: //Signal Level Ch.1
                    // Level1 and Level2 share one helper; only the Channel argument differs, so a
                    // change on channel 1 does not resend channel 2's level.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceLevel(
                        msToDevice,
                        _config,
                        _activeTm,
                        Channel.One);
                    break;

                case AudNotificationID.Level2: //Signal Level Ch.2
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceLevel(
                        msToDevice,
                        _config,
                        _activeTm,
                        Channel.Two);
                    break;

                case AudNotificationID.MicSelection:
                    // The microphone selection does not depend on test mode; only configuration is
                    // passed.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMicrophoneSelection(
                        msToDevice,
                        _config);
                    break;

                case AudNotificationID.TalkToSubject:
                    // The talk-forward setting is written into settings that are sent after the
                    // switch.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceTalkToAssistant(msToDevice, _config);
                    break;

                case AudNotificationID.MonitorTransducer1:
                    // The monitoring helper takes the channel first and the settings object third,
                    // unlike the other SetDevice helpers here; keep the argument order when
                    // editing.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMonitoringOn(
                        Channel.One,
                        _activeTm,
                        msToDevice, 
                        _config);
                    break;

                case AudNotificationID.MonitorTransducer2:
                    // Monitoring for channel 2 uses the same helper with Channel.Two.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMonitoringOn(
                        Channel.Two,
                        _activeTm,
                        msToDevice,
                        _config);
                    break;

                case AudNotificationID.MonitorTalkback:
                    // Talkback monitoring is independent of channel and test mode.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceTalkbackOn(msToDevice, _config);
                    break;

                //-----------------Generics--Tone----------------------------
                case AudNotificationID.ToneMeasurementType:
                    // Tone measurement type goes out as CPCommandID.Measurement, while the speech
                    // counterpart below uses CPCommandID.Media, so the two notifications drive
                    // different device commands.
                    if (_activeTm == TM.Tone)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Measurement, _config.ToneMeasurementSettings.MeasurementType));
                    }
                    break;

                //-----------------Generics--Speech--------------------------
                case AudNotificationID.SpeechMeasurementType:
                    // The speech measurement type is sent only in speech mode, under the Media
                    // command ID.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.Media,
                                            _config.SpeechMeasurementSettings.MeasurementType));
                    }
                    break;

                case AudNotificationID.SpeechSnrDbSelection:
                    // The SNR in dB serves both speech and lip-read. The two guards are separate
                    // ifs, but _activeTm holds one value, so at most one command is sent. In
                    // lip-read mode, for example, the first if is skipped and the lip-read
                    // settings' SNR goes out.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Snr,
                                                            _config.SpeechMeasurementSettings.MeasurementSNR.SNRinDB));
                    }

                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Snr,
                                                            _config.LipReadMeasurementSettings.MeasurementSNR.SNRinDB));
                    }

                    break;

                case AudNotificationID.SpeechSnrModeSelection:
                    // SNR mode follows the same rule as the dB value: speech settings in speech
                    // mode, lip-read settings in lip-read mode, nothing otherwise.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SnrMode,
                                                            _config.SpeechMeasurementSettings.MeasurementSNR.SnrMode));
                    }

                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SnrMode,
                                                            _config.LipReadMeasurementSettings.MeasurementSNR.SnrMode));
                    }

                    break;


                case AudNotificationID.SpeechWordlist:
                    // The word list is identified to the device by the speech settings'
                    // WordListName, sent as the wave list ID and only in speech mode.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.WaveListId,
                                                            _config.SpeechMeasurementSettings.WordListName));
                    }

                    break;

                //-----------------Generics--Modulation----------------------
                case AudNotificationID.PedMeasurementType:
                    // Despite its name, this notification sends the modulation type for five test
                    // modes, each reading its own settings' Pulsed value. The listed modes that do
                    // not pulse do nothing. A TM value missing from both groups throws, so a new
                    // test mode must be added here.
                    switch (_activeTm)
                    {
                        case TM.Pediatric:
                            OnOptionsCommand(new CPCommandDescriptor(
                                                CPCommandID.SetModulationType,
                                                _config.PediatricMeasurementSettings.Pulsed));
                            break;
                        case TM.Tone:
                            OnOptionsCommand(new CPCommandDescriptor(
                                                CPCommandID.SetModulationType,
                                                _config.ToneMeasurementSettings.Pulsed));
                            break;
                        case TM.MLD:
                            OnOptionsCommand(new CPCommandDescriptor(
                                                CPCommandID.SetModulationType,
                                                _config.MLDMeasurementSettings.Pulsed));
                            break;
                        case TM.Bekesy:
                            OnOptionsCommand(new CPCommandDescriptor(
                                                CPCommandID.SetModulationType,
                                                _config.BekesyMeasurementSettings.Pulsed));
                            break;
                        case TM.Tinnitus:
                            OnOptionsCommand(new CPCommandDescriptor(
                                                CPCommandID.SetModulationType,
                                                _config.TinnitusMeasurementSettings.Pulsed));
                            break;
                        // These modes accept the notification with no command; listing them keeps
                        // them out of the throwing default.
                        case TM.None:
                        case TM.Speech:
                        case TM.ABLB:
                        case TM.SISI:
                        case TM.DLI:
                        case TM.QuickSIN:
                        case TM.LipRead:
                        case TM.LoudnessScaling:
                        case TM.ANL:
                        case TM.Generic:
                        case TM.Measure299:
                        case TM.Calibration:
                            break;
                        default:
                            // Reached only for a TM value that appears in neither group, so the
                            // exception signals a switch that has fallen behind the TM enum rather
                            // than bad configuration.
                            throw new ArgumentOutOfRangeException();
                    }
                    break;

                //-----------------Generics--ABLB----------------------------
                case AudNotificationID.PulseDurationOnTime:
                    // Pulse on-time and off-time are written into settings by separate helpers, so
                    // each notification updates only its own duration.
                    msToDevice = new MeasurementSettings(false);
                    SetDevicePulsedDurationOnTime(msToDevice, _config);
                    break;

                case AudNotificationID.PulseDurationOffTime:
                    msToDevice = new MeasurementSettings(false);
                    SetDevicePulsedDurationOffTime(msToDevice, _config);
                    break;


                //-----------------Generics--Tone--Channel1------------------
                case AudNotificationID.ToneStimulus1:
                    if (_activeTm == TM.Tone)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.ToneMeasurementSettings.Channel1.Signal,
                                                            Channel.One));
                    }

                    break;

                // Stimulus routing for channel 1 reads the general measurement selection rather
                // than tone settings and has no test-mode guard, so it is sent in every mode.
                case AudNotificationID.ToneStimType1:
                    OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                        _config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing,
                                                        Channel.One));
                    break;

                //-----------------Generics--Tone--Channel2------------------
                case AudNotificationID.ToneStimulus2:
                    // Tone stimulus for channel 2, sent only in tone mode.
                    if (_activeTm == TM.Tone)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.ToneMeasurementSettings.Channel2.Signal,
                                                            Channel.Two));
                    }

                    break;

                case AudNotificationID.ToneStimType2:
                    // Routing for channel 2 from the general selection, sent in every mode like
                    // the channel 1 case.
                    OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                        _config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing,
                                                        Channel.Two));

                    break;

                //-----------------Generics--Speech--Channel1----------------
                case AudNotificationID.SpeechWord1:
                    // Speech word signal for channel 1, sent only while speech is active.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.SpeechMeasurementSettings.Channel1.Signal,
                                                            Channel.One));
                    }

                    break;

                //-----------------Generics--Speech--Channel2----------------
                case AudNotificationID.SpeechWord2:
                    // Speech word signal for channel 2.
                    if (_activeTm == TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.SpeechMeasurementSettings.Channel2.Signal,
                                                            Channel.Two));
                    }

                    break;

                //-----------------Generics--Pediatric-----------------
                case AudNotificationID.PedStimulus1:
                    // Pediatric stimulus signal per channel, sent only in pediatric mode.
                    if (_activeTm == TM.Pediatric)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.PediatricMeasurementSettings.Channel1.Signal,
                                                            Channel.One));
                    }

                    break;

                case AudNotificationID.PedStimulus2:
                    if (_activeTm == TM.Pediatric)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.PediatricMeasurementSettings.Channel2.Signal,
                                                            Channel.Two));
                    }

                    break;

                //-----------------Generics--SISI--------------------------
                case AudNotificationID.SisiStimulus1:
                // SisiStimulus1 shares this body with SisiStimType1, so both send channel 1
                // routing from the SISI settings, not a separate signal command.
                case AudNotificationID.SisiStimType1:
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.SISIMeasurementSettings.Channel1.Routing,
                                                            Channel.One));
                    }

                    break;

                case AudNotificationID.SisiStimType2:
                    // SISI routing for channel 2.
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.SISIMeasurementSettings.Channel2.Routing,
                                                            Channel.Two));
                    }

                    break;

                //-----------------Generics--DLI---------------------------
                case AudNotificationID.DliStimType1:
                    // DLI routing follows the same per-channel pattern as SISI.
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.DLIMeasurementSettings.Channel1.Routing,
                                                            Channel.One));
                    }

                    break;

                case AudNotificationID.DliStimType2:
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.DLIMeasurementSettings.Channel2.Routing,
                                                            Channel.Two));
                    }

                    break;

                //-----------------Generics--ABLB--------------------------
                case AudNotificationID.ABLBStimType:
                    // ABLB has a single routing case, which reads Channel1 and targets
                    // Channel.One.
                    if (_activeTm == TM.ABLB)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.ABLBMeasurementSettings.Channel1.Routing,
                                                            Channel.One));
                    }

                    break;

                //-----------------Generics--Loudness Scaling--------------
                case AudNotificationID.LoudnessScalingStimType:
                    // Loudness scaling keeps routing and signal at the top level of its settings
                    // rather than per channel, and always targets Channel.One.
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Routing,
                                                            _config.LoudnessScalingMeasurementSettings.Routing,
                                                            Channel.One));
                    }

                    break;

                case AudNotificationID.LoudnessScalingStimulus:
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Signal,
                                                            _config.LoudnessScalingMeasurementSettings.Signal,
                                                            Channel.One));
                    }

                    break;

                //-----------------Generics--Speech--Sound source------------
                case AudNotificationID.ToneMultiSource:
                    // This notification carries the speech settings' sound source selection as the
                    // speech-and-noise-separated command. It is not guarded by test mode.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.AreSpeechAndNoiseSeparated,
                                        _config.SpeechMeasurementSettings.SoundSourceSelection));
                    break;


                //-----------------Generics--QuickSIN------------------------
                case AudNotificationID.QuickSINTestItem:
                    // Sends the result of AreSpeechAndNoiseSeparated() under the
                    // QuickSinSelectedTestItem command ID, the same ID the selected-index case
                    // below uses with SelectedTestType.
                    if (_activeTm == TM.QuickSIN)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.QuickSinSelectedTestItem,
                                                            _config.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated()));
                    break;

                case AudNotificationID.QuickSINContPlayback:
                    // Continuous playback for QuickSIN, sent only in QuickSIN mode.
                    if (_activeTm == TM.QuickSIN)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.QuickSinContPlayback,
                                                            _config.QuickSINMeasurementSettings.ContPlayback));
                    }
                    break;

                case AudNotificationID.QuickSINTestListSelectedIndex:
                    // Same command ID as the test-item case above, but the payload is the selected
                    // test type.
                    if (_activeTm == TM.QuickSIN)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.QuickSinSelectedTestItem,
                                                            _config.QuickSINMeasurementSettings.SelectedTestType));
                    break;

                //-----------------Generics--Signals-------------------------
                case AudNotificationID.SpeechFileFolder:
                    // The sound file and CD selections are speech settings but are sent in every
                    // mode, with no guard.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SoundFileSelection,
                                        _config.SpeechMeasurementSettings.FileSelection));
                    break;

                case AudNotificationID.SpeechSelectDrive:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.CurrentCdDrive,
                                        _config.SpeechMeasurementSettings.CdSelection.CurrentCdDrive));
                    break;

                case AudNotificationID.SpeechCdTrackSelection:
                    // The CD track index comes from the same CdSelection object as the drive, but
                    // each has its own notification and command.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.CdTrackIndex,
                                        _config.SpeechMeasurementSettings.CdSelection.CdTrackIndex));

                    break;

                case AudNotificationID.LmfStepSize:
                    // General step size for the channel-level tape command. It takes no channel
                    // argument, so one value applies to the device as a whole.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeStepSize,
                                        _config.GeneralMeasurementSettings.MeasurementSelection.StepSize));
                    break;

                case AudNotificationID.ABLBStepSize:
                    // Special-test step size for ABLB is taken from its channel 1 only.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeStepSizeSpecialTest,
                                        _config.ABLBMeasurementSettings.Channel1.StepSizeSpecialTest));
                    break;

                case AudNotificationID.CDATStepSize:
                    // For this notification both SISI channels' step sizes are sent, channel 1
                    // first and then channel 2, under the same command ID with no channel
                    // argument, so the device receives two commands in a row.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeStepSizeSpecialTest,
                                        _config.SISIMeasurementSettings.Channel1.StepSizeSpecialTest));
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeStepSizeSpecialTest,
                                        _config.SISIMeasurementSettings.Channel2.StepSizeSpecialTest));
                    break;

                case AudNotificationID.MLDStepSize:
                    // MLD stores its special-test step size on the settings object itself rather
                    // than per channel.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeStepSizeSpecialTest,
                                        _config.MLDMeasurementSettings.StepSizeSpecialTest));
                    break;

                case AudNotificationID.DLIStepSize:
                    // DLI step sizes use the SPAC variant of the command and, like the SISI case,
                    // send channel 1 then channel 2.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SPACStepSizeSpecialTest,
                                        _config.DLIMeasurementSettings.Channel1.StepSizeSpecialTest));
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SPACStepSizeSpecialTest,
                                        _config.DLIMeasurementSettings.Channel2.StepSizeSpecialTest));
                    break;


                case AudNotificationID.FivedownTenup:
                    // The tone bracketing choice is sent in every mode; its property is
                    // FiveUpTenDown while the notification is FivedownTenup, so search for both
                    // names when tracing it.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.ToneFiveDownTenUpOrLader,
                                        _config.ToneMeasurementSettings.FiveUpTenDown));
                    break;

                case AudNotificationID.Speech5down10up:
                    // Speech counterpart of the bracketing choice, with its own command ID.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SpeechFiveDownTenUpOrLader,
                                        _config.SpeechMeasurementSettings.FiveUpTenDown));
                    break;

                case AudNotificationID.SpeechMethod:
                    // Speech method and minimum responses are sent with no test-mode guard.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SpeechMethod,
                                        _config.SpeechMeasurementSettings.Method));
                    break;

                case AudNotificationID.SpeechMinimumResponses:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SpeechMinimumResponses,
                        _config.SpeechMeasurementSettings.MinimumRequiredResponses));
                    break;

                case AudNotificationID.StimulusLock:
                    // Stimulus lock is sent for the general and speech-style modes, None included,
                    // and skipped for the special and pediatric tests. As with the modulation
                    // switch, a TM value missing from both groups throws
                    // ArgumentOutOfRangeException.
                    switch (_activeTm)
                    {
                        case TM.None:
                        case TM.Tone:
                        case TM.Speech:
                        case TM.QuickSIN:
                        case TM.LipRead:
                        case TM.Bekesy:
                        case TM.LoudnessScaling:
                        case TM.ANL:
                        case TM.Generic:
                        case TM.Measure299:
                        case TM.Calibration:
                            // The lock value comes from the general measurement selection
                            // whichever test mode is active.
                            OnOptionsCommand(new CPCommandDescriptor(CPCommandID.StimulusLock,
                                                                _config.GeneralMeasurementSettings.MeasurementSelection.StimLock));
                            break;
                        case TM.ABLB:
                        case TM.SISI:
                        case TM.MLD:
                        case TM.DLI:
                        case TM.Pediatric:
                        case TM.Tinnitus:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;

                // The settings object is created inside the tone guard, so outside tone mode
                // msToDevice stays null and nothing is sent for this notification.
                case AudNotificationID.ToneStimDuration:
                    if (_activeTm == TM.Tone)
                    {
                        msToDevice = new MeasurementSettings(false);
                        MeasurementSettingsHelper.SetDeviceStimulusDurationChanged(
                            msToDevice,
                            _config);
                    }
                    break;

                case AudNotificationID.StepTestDirection:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.THTapeTrack,
                                        _config.GeneralMeasurementSettings.MeasurementSelection.Track));

                    break;

                case AudNotificationID.ProcessorActive:
                    // The processor-active flag is the multi-speaker configuration switch; it is
                    // sent in every mode except pediatric.
                    if (_activeTm != TM.Pediatric)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetProcIsActive,
                                            _config.GeneralMeasurementSettings.SpeakerConfiguration.UseMultiSpeakerConfiguration));
                    }
                    break;

                case AudNotificationID.Speaker1Selection:
                    // Speaker names use VirtualChannel values rather than Channel: speaker 1 maps
                    // to L, speaker 2 to R and talk-forward to R4. Each is converted from its
                    // config entry by SpeakerSelectionFromConfigOneChannel.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.NameChannel,
                                        SpeakerSelectionFromConfigOneChannel(_config.GeneralMeasurementSettings.SpeakerConfiguration.Channel1),
                                        VirtualChannel.L));
                    break;

                case AudNotificationID.Speaker2Selection:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.NameChannel,
                                        SpeakerSelectionFromConfigOneChannel(_config.GeneralMeasurementSettings.SpeakerConfiguration.Channel2),
                                        VirtualChannel.R));
                    break;

                case AudNotificationID.SpeakerTalkforwardSelection:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.NameChannel,
                                        SpeakerSelectionFromConfigOneChannel(_config.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward),
                                        VirtualChannel.R4));
                    break;

                case AudNotificationID.MultispeakerspacSaveAs:
                    // The multi-speaker save-as setting is sent as the Space command with no
                    // guard.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.Space,
                                        _config.GeneralMeasurementSettings.MultispeakerSaveAs));
                    break;

                //-----------------Generics--MLD-----------------------------
                case AudNotificationID.MldPresentation:
                    if (_activeTm == TM.MLD)
                    {
                        // MLD presentation mode is sent on Channel.One only, while MLD is active.
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.MldPresentationMode,
                                                            _config.MLDMeasurementSettings.MldPresentationMode,
                                                            Channel.One));
                    }

                    break;

                //--------------TH-Device--Channel1----------------
                case AudNotificationID.TH1Device:
                    // Channel transducers from the general selection are set in every mode; the
                    // per-test transducer cases below are guarded by their mode.
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SetDevice,
                                        _config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer,
                                        Channel.One));
                    break;

                //-----------------TH-Device--Channel2-----------------------
                case AudNotificationID.TH2Device:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.SetDevice,
                                        _config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer,
                                        Channel.Two));
                    break;

                case AudNotificationID.MaskDevice1:
                    // Both masking notifications call the same helper with no channel argument, so
                    // either one rewrites the masking transducer settings from the full
                    // configuration.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMaskingTransducer(msToDevice, _config);
                    break;

                case AudNotificationID.MaskDevice2:
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMaskingTransducer(msToDevice, _config);
                    break;

                //-----------------TH-Devices--ABLB--Channel1----------------
                case AudNotificationID.ABLBDevice:
                    // The ABLB transducer has a channel 1 case only.
                    if (_activeTm == TM.ABLB)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.ABLBMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                //-----------------TH-Device--SISI--Channel1-----------------
                case AudNotificationID.SisiDevice1:
                    // SISI transducer per channel, sent only in SISI mode.
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.SISIMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                //-----------------TH-Device--SISI--Channel2-----------------
                case AudNotificationID.SisiDevice2:
                    if (_activeTm == TM.SISI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.SISIMeasurementSettings.Channel2.Transducer,
                                            Channel.Two));
                    }

                    break;

                //-----------------TH-Device--DLI--Channel1-----------------
                case AudNotificationID.DliDevice1:
                    // DLI transducer per channel, sent only in DLI mode.
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.DLIMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                //-----------------TH-Device--DLI--Channel2-----------------
                case AudNotificationID.DliDevice2:
                    if (_activeTm == TM.DLI)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.DLIMeasurementSettings.Channel2.Transducer,
                                            Channel.Two));
                    }

                    break;

                //-----------------TH-Device--MLD--Channel1----------------
                case AudNotificationID.MldDevice1:
                    // MLD transducer per channel, sent only in MLD mode.
                    if (_activeTm == TM.MLD)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.MLDMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                //-----------------TH-Device--MLD--Channel2-----------------
                case AudNotificationID.MldDevice2:
                    if (_activeTm == TM.MLD)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                        CPCommandID.SetDevice,
                        _config.MLDMeasurementSettings.Channel2.Transducer,
                        Channel.Two));
                    }
                    break;

                // -----------------TH-Device--LipRead--Channel1----------------
                case AudNotificationID.LipReadTransducer1:
                    // Lip-read transducer per channel, sent only in lip-read mode.
                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.LipReadMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                // -----------------TH-Device--LipRead--Channel2-----------------
                case AudNotificationID.LipReadTransducer2:
                    if (_activeTm == TM.LipRead)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.LipReadMeasurementSettings.Channel2.Transducer,
                                            Channel.Two));
                    }

                    break;

                // -----------------TH-Device--QuickSIN--Channel1----------------
                case AudNotificationID.QuickSINTransducer1:
                    // QuickSIN transducer per channel, sent only in QuickSIN mode.
                    if (_activeTm == TM.QuickSIN)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.QuickSINMeasurementSettings.Channel1.Transducer,
                                            Channel.One));
                    }

                    break;

                // -----------------TH-Device--QuickSIN--Channel2-----------------
                case AudNotificationID.QuickSINTransducer2:
                    if (_activeTm == TM.QuickSIN)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.QuickSINMeasurementSettings.Channel2.Transducer,
                                            Channel.Two));
                    }

                    break;

                // -----------------TH-Device--Loudness Scaling----------------
                case AudNotificationID.LoudnessScalingTransducer:
                    // Loudness scaling has one transducer, sent on Channel.One.
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.LoudnessScalingMeasurementSettings.Transducer,
                                            Channel.One));
                    }

                    break;

                // -----------------TH-Device--Loudness Scaling AURICAL----------------
                case AudNotificationID.LoudnessScalingTransducerAurical:
                    // A second loudness-scaling transducer notification reads a separate
                    // transducer field from the same settings, also on Channel.One; only the field
                    // read differs from the case above.
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetDevice,
                                            _config.LoudnessScalingMeasurementSettings.TransducerAurical,
                                            Channel.One));
                    }

                    break;

                //-----------------TH-Device--Config-Transducer--------------
                case AudNotificationID.Transducer:
                    // The transducer helpers get only the configuration and build no settings
                    // here, so msToDevice stays null and the final send is skipped for these
                    // cases.
                    SetConfigTransducer(_config);
                    break;
                
                // AC device and masking transducer changes share one helper.
                case AudNotificationID.AcDevice:
                case AudNotificationID.MaskingTransducer:
                    SetConfigACTransducer(_config);
                    break;

                //-----------------Generics--ContralateralMasking------------
                case AudNotificationID.MaskFrequency:
                case AudNotificationID.MaskSNR:
                    // Masking frequency and SNR share one settings object: warble parameters are
                    // written for channel 1 and then channel 2 into it, and the combined object is
                    // sent once after the switch.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceGeneralWarbleParams(msToDevice, _config, Channel.One);
                    SetDeviceGeneralWarbleParams(msToDevice, _config, Channel.Two);
                    break;

                case AudNotificationID.ProcessorReferenceActive:
                    // The reference flag comes from the intercom's AllowToneStimulation setting
                    // and is sent in every mode except speech.
                    if (_activeTm != TM.Speech)
                    {
                        OnOptionsCommand(new CPCommandDescriptor(
                                            CPCommandID.SetReference,
                                            _config.GeneralMeasurementSettings.InterCom.AllowToneStimulation));
                    }

                    break;

                case AudNotificationID.PatientResponseSignalLevel:
                    // The patient response signal level goes into settings sent at the end.
                    msToDevice = new MeasurementSettings(false);
                    SetDevicePatientResponseSignalLevel(
                        msToDevice,
                        _config);
                    break;

                case AudNotificationID.MonitorSpeaker:
                    // Monitor speaker selection is written into settings in the same way.
                    msToDevice = new MeasurementSettings(false);
                    SetDeviceMonitorSpeaker(msToDevice, _config);
                    break;

                // Two notification IDs share the word count command, both reading the speech
                // settings' total.
                case AudNotificationID.SpeechTotalWordCount:
                case AudNotificationID.TotalWordCount:
                    OnOptionsCommand(new CPCommandDescriptor(
                                        CPCommandID.CommentCount,
                                        _config.SpeechMeasurementSettings.TotalWordCount));
                    break;

                case AudNotificationID.ResetScoreIntensityChange:
                    // Reset-score-on-intensity-change is passed to the helper as a single config
                    // value rather than the whole configuration.
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceResetScoreOnIntensityChange(
                        msToDevice,
                        _config.SpeechMeasurementSettings.ResetScoreOnIntensityChange);

                    break;

                // Both word-counter-mode IDs update the same speech setting on the device.
                case AudNotificationID.SpeechWordCounterMode:
                case AudNotificationID.WordCounterMode:
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceWordCounterModeChange(
                        msToDevice,
                        _config.SpeechMeasurementSettings.WordCounterMode);
                    break;

                case AudNotificationID.SpeechWordListMode:
                    // Unlike its neighbours, this case uses the parameterless MeasurementSettings
                    // constructor.
                    msToDevice = new MeasurementSettings();
                    MeasurementSettingsHelper.SetDeviceWordListModeChange(
                        msToDevice,
                        _config.SpeechMeasurementSettings.WordListMode);
                    break;

                case AudNotificationID.SpeechStimulusInputSourceSelection:
                    msToDevice = new MeasurementSettings(false);
                    // The speech stimulus source is assigned straight into the measurement
                    // conditions, with no helper.
                    msToDevice.MeasCond.SpeechStimulusSourceSelection =
                        _config.SpeechMeasurementSettings.StimulusInputSourceSelection;
                    break;

                case AudNotificationID.SeparatedThresholdsForMaskedAndUnmasked:
                    // Store mode is the tone setting for separate masked and unmasked thresholds.
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceStoreModeChange(
                        msToDevice,
                        _config.ToneMeasurementSettings.StoreSeparateMaskedAndUnmaskedThresholds);
                    break;

                case AudNotificationID.TurnMaskingOffOnStore:
                    // Masking-off-on-store, reset-level-on-transducer-change and
                    // masking-off-on-ear-change each pass one config flag to its own helper.
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceTurnMaskingOffOnStore(
                        msToDevice,
                        _config.ToneMeasurementSettings.TurnMaskingOffOnStore);
                    break;

                case AudNotificationID.ResetLevelOnTransducerChange:
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceResetLevelOnTransducerChange(
                        msToDevice,
                        _config.GeneralMeasurementSettings.ResetLevelOnTransducerChange);
                    break;

                case AudNotificationID.TurnOffMaskingWhenChangingEar:
                    msToDevice = new MeasurementSettings(false);
                    MeasurementSettingsHelper.SetDeviceTurnOffMaskingWhenChangingEar(
                        msToDevice,
                        _config.GeneralMeasurementSettings.TurnOffMaskingWhenChangingEar);
                    break;

                case AudNotificationID.SpeechResetScore:
                case AudNotificationID.SpeechInterlock:
                case AudNotificationID.SpeechScoringMode:
                    // Reset score, interlock and scoring mode all rebuild the score counter from
                    // the word counter mode, the total word count narrowed to short and whether
                    // word lists are in use.
                    msToDevice = new MeasurementSettings();

                    MeasurementSettingsHelper.SetDeviceResetScoreCounter(
                       msToDevice,
                       _config.SpeechMeasurementSettings.WordCounterMode,
                       (short)_config.SpeechMeasurementSettings.TotalWordCount,
                       _config.RuntimeState.UsingWordLists);

                    // The speech test handler's score is reset here, inside the switch, so the
                    // reset happens before the rebuilt settings are sent by the code after the
                    // switch.
                    SpeechTestHandler.Instance.ResetScore(true);
                    break;

                case AudNotificationID.SwitchingModeChanged:
                    // Switching mode changes send nothing to the device. The engine runs the
                    // ear-state notification first and then the options dialog refresh.
                    NotificationEngine.Instance.Execute(new EarStateChangedNotification());
                    NotificationEngine.Instance.Execute(new RefreshOptionsDialogNotification());
                    break;

                case AudNotificationID.SmdTransducer:
                    // SMD transducer changes go through the same helper as the general transducer
                    // case.
                    SetConfigTransducer(_config);
                    break;

                case AudNotificationID.Level299_1:
                    // Level299_1 has no test-mode guard. It fills frequency resolution and then
                    // the channel 2 signal into one settings object, which is sent once.
                    msToDevice = new MeasurementSettings();
                    SetDeviceFrequencyResolution(
                        msToDevice,
                        _config,
                        _activeTm);
                    SetDeviceSignal(
                        msToDevice,
                        _config,
                        _activeTm,
                        Channel.Two);
                    break;

                case AudNotificationID.BekesyInverseChannel1:
                    // Bekesy inverse and transducer cases follow the per-channel pattern, with
                    // single-statement if bodies and no braces.
                    if (_activeTm == TM.Bekesy)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.BekesyMeasurementSettings.Channel1.Inverse,
                                                            Channel.One));
                    break;

                case AudNotificationID.BekesyInverseChannel2:
                    if (_activeTm == TM.Bekesy)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.Inverse,
                                                            _config.BekesyMeasurementSettings.Channel2.Inverse,
                                                            Channel.Two));
                    break;

                case AudNotificationID.BekesyTransducer1:
                    if (_activeTm == TM.Bekesy)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SetDevice,
                                                            _config.BekesyMeasurementSettings.Channel1.Transducer,
                                                            Channel.One));
                    break;

                case AudNotificationID.BekesyTransducer2:
                    if (_activeTm == TM.Bekesy)
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SetDevice,
                                                            _config.BekesyMeasurementSettings.Channel2.Transducer,
                                                            Channel.Two));
                    break;

                case AudNotificationID.TinnitusLevelStepSize:
                    if (_activeTm == TM.Tinnitus)
                    {
                        // Tinnitus level step size reuses the THTapeStepSize command that the
                        // general step size case sends.
                        var tinnitusStepSizeCommand = new CPCommandDescriptor(CPCommandID.THTapeStepSize,
                                                                            _config.TinnitusMeasurementSettings.LevelStepSize);
                        OnOptionsCommand(tinnitusStepSizeCommand);
                    }
                    break;

                case AudNotificationID.TinnitusFrequencyResolution:
                    if (_activeTm == TM.Tinnitus)
                    {
                        // Tinnitus frequency resolution builds settings only in tinnitus mode;
                        // otherwise msToDevice stays null.
                        msToDevice = new MeasurementSettings();
                        SetDeviceFrequencyResolution(msToDevice, _config, _activeTm);
                    }
                    break;

                case AudNotificationID.TinnitusModulationType:
                    if (_activeTm == TM.Tinnitus)
                    {
                        // Tinnitus-specific modulation notification; PedMeasurementType also sends
                        // this value while tinnitus is active.
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SetModulationType,
                                                                _config.TinnitusMeasurementSettings.Pulsed));
                    }
                    break;

                case AudNotificationID.TinnitusLevel:
                    if (_activeTm == TM.Tinnitus)
                    {
                        // Tinnitus level is sent through the signal helper on channel 1, inside
                        // the tinnitus guard.
                        msToDevice = new MeasurementSettings();
                        SetDeviceSignal(
                            msToDevice,
                            _config,
                            _activeTm,
                            Channel.One);                            
                    }
                    break;

                case AudNotificationID.LSPresentationTime:
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        // The loudness scaling aided condition is reduced by GetAided() before it
                        // is sent as SetAidedCondition.
                        AidedCondition lsPresentationMode = _config.LoudnessScalingMeasurementSettings.AidedCondition.GetAided();
                        OnOptionsCommand(new CPCommandDescriptor(CPCommandID.SetAidedCondition, lsPresentationMode));
                    }
                    break;

                case AudNotificationID.LSMethodType:
                    if (_activeTm == TM.LoudnessScaling)
                    {
                        // The loudness scaling method is assigned straight into the measurement
                        // conditions and sent at the end, only in loudness scaling mode.
                        msToDevice = new MeasurementSettings();
                        msToDevice.MeasCond.LsMethod = _config.LoudnessScalingMeasurementSettings.Method;
                    }
                    break;            

                // Every ID in this list is accepted with no device action. Listing it only keeps
                // it away from the default, which throws, so a new notification ID must be added
                // either to a handling case or to this list.
                case AudNotificationID.ClientSettings:
                case AudNotificationID.PatientResponseMode:
                case AudNotificationID.MonitorLevel:
                case AudNotificationID.ChannelCoupling:
                case AudNotificationID.MaskingMode:
                case AudNotificationID.ToneSettingsChanged:
                case AudNotificationID.ToneThresholdMode:
                case AudNotificationID.SpeechScoringType:
                case AudNotificationID.SpeechPresentationMode:
                case AudNotificationID.SpeechLiveVoice:
                case AudNotificationID.SpeechWordListIndex:
                case AudNotificationID.PulseMode:
                case AudNotificationID.PulseRate:
                case AudNotificationID.ResetScoreOnWordListChange:
                case AudNotificationID.MultispeakerConfiguration:
                case AudNotificationID.FrequencyList:
                case AudNotificationID.StoreMode:
                case AudNotificationID.EarSwitching:
                case AudNotificationID.AutoEarSwitch:
                case AudNotificationID.SpeechStimulusInput:
                case AudNotificationID.TurnOffMaskingOnAnswa:
                case AudNotificationID.QuickSINScoring:
                case AudNotificationID.LipReadStimulus1:
                case AudNotificationID.LipReadStimulus2:
                case AudNotificationID.LipReadTrans1AC:
                case AudNotificationID.Measure299Transducer:
                case AudNotificationID.Frequency299:
                case AudNotificationID.Level299_2:
                case AudNotificationID.PedStimType1:
                case AudNotificationID.PedStimType2:
                case AudNotificationID.PedStepSize:
                case AudNotificationID.PedReinforcement:
                case AudNotificationID.PedReinforcementDuration:
                case AudNotificationID.LSCategoryScale:
                case AudNotificationID.LSFrequencies:
                case AudNotificationID.LSLevelRange:
                case AudNotificationID.LSStepCount:
                case AudNotificationID.LSRepetitions:
                case AudNotificationID.LSPresentationOrder:
                case AudNotificationID.LSAutoMode:
                case AudNotificationID.LSResponseTimeout:
                case AudNotificationID.LSShowCategories:
                case AudNotificationID.LSMaxLevel:
                case AudNotificationID.CalibrationMode:
                // the word-list setup's other fields and the measurement settings' general note
                case AudNotificationID.ConfigUpdated:
                case AudNotificationID.ScoreCounterMode:
                case AudNotificationID.WordListMode:
                case AudNotificationID.FixedNumberOfPhonemes:
                case AudNotificationID.AlwaysScorePhonemesNumerically:
                // manual entry is switched on the audiometer by AudService.ManualEntryUpdate
                case AudNotificationID.ManualEntry:
                case AudNotificationID.ManualEntryType:
                // 414's notes of settings the audiometer has no part in (the group notes, the arrow keys, ERA,
                // linked data, result folder, MPANL enclosure, masking noise type, the speech procedure's levels,
                // the speech conditions) and of the other version's AC presets (the AC transducers and group
                // its transducer write-back stores: its AcDevice and Transducer cases rebuild the channels
                // from presets no audiometer of this version reports)
                case AudNotificationID.Unspecified:
                case AudNotificationID.Invalid:
                case AudNotificationID.StimulusLevelArrowKeys:
                case AudNotificationID.ArrowKeysFollowStimulus:
                case AudNotificationID.ArrowKeys:
                case AudNotificationID.EraType:
                case AudNotificationID.ERAConversion:
                case AudNotificationID.ClearImportedLinkData:
                case AudNotificationID.FetchTestResultPath:
                case AudNotificationID.UsingNoiseReducingEnclosure:
                case AudNotificationID.GoTo1000Hz20dBonEarChange:
                case AudNotificationID.MaskingNoiseType:
                case AudNotificationID.IncrementationLevelFirstWord:
                case AudNotificationID.AdjustLevelAdaptiveProcedure:
                case AudNotificationID.LevelAboveSRT:
                case AudNotificationID.SetLevelToPta:
                case AudNotificationID.WordlistIntelligibilityTest:
                case AudNotificationID.SpeechTM_PersistedMeasConds:
                case AudNotificationID.MEACTransducer:
                case AudNotificationID.T2ACTransducer:
                case AudNotificationID.TransducerGroup:
                    break;

                default:
                    // Any notification ID not named in a case reaches this line and throws.
                    // Because it runs only after LegalConfigChange passes, an unknown ID on a
                    // rejected change is silently dropped.
                    throw new ArgumentException("Config2Device.HandleConfigChanges says: Unknown NotificationID: " + audNotificationID);
            }

            // The one place a settings object reaches the device: it is sent once for whichever
            // case built it, and after every other step of that case has run.
            if (msToDevice != null)
            {
                SetMeasurementSettings(msToDevice);
            }
        }
    }
}
