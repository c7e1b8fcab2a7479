/*
 * Copies measurement options between the stored configuration and the device-side measurement
 * settings: step size, special-test step size, stimulus lock, tracking, speaker layout,
 * multi-speaker save mode and transducer choice. The SetDevice methods push configuration values
 * into a MeasurementSettings object through MeasurementSettingsHelper. The SetConfig methods read
 * an IDeltaMeasurementSettings and mostly write back only the values the helper reports as new.
 * Most methods switch on the active test mode (TM), because each mode keeps its values in its own
 * configuration section. A transducer change in the general modes also updates the transducer
 * group and the AC transducer presets, and a separate overload rebuilds channel transducers from a
 * stored group.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    internal partial class Config2Device : IDisposable
    {
        /// <summary>
        /// Pushes the step size for the active test mode to the device settings. Bekesy and
        /// Tinnitus clear both five-up-ten-down flags. Bekesy also forces the StepFiveUpTenDown
        /// step size, and Tinnitus uses its own level step size. Every other mode takes the tone
        /// and speech flags and the step size from the general configuration.
        /// </summary>
        private void SetDeviceStepSize(MeasurementSettings measSettings, IConfiguration configParam, TM activeTm)
        {
            switch (activeTm)
            {
                // Bekesy ignores the configured step size. The two flags are cleared before the
                // fixed step size is applied.
                case TM.Bekesy:
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownToneChanged(measSettings, false);
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownSpeechChanged(measSettings, false);
                    MeasurementSettingsHelper.SetDeviceStepSizeChanged(measSettings, StepSize.StepFiveUpTenDown);
                    break;
                // Tinnitus reads the level step size from its own section instead of the general
                // measurement selection.
                case TM.Tinnitus:
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownToneChanged(measSettings, false);
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownSpeechChanged(measSettings, false);
                    MeasurementSettingsHelper.SetDeviceStepSizeChanged(measSettings,
                        configParam.TinnitusMeasurementSettings.LevelStepSize);
                    break;
                // Any mode not matched above, including unknown values, falls back to the shared
                // tone, speech and general settings, so this switch never throws.
                default:
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownToneChanged(measSettings,
                        configParam.ToneMeasurementSettings.FiveUpTenDown);
                    MeasurementSettingsHelper.SetDeviceFiveUpTenDownSpeechChanged(measSettings,
                        configParam.SpeechMeasurementSettings.FiveUpTenDown);
                    MeasurementSettingsHelper.SetDeviceStepSizeChanged(measSettings,
                        configParam.GeneralMeasurementSettings.MeasurementSelection.StepSize);
                    break;
            }
        }

        /// <summary>
        /// Writes a changed step size from the delta settings back into the configuration section
        /// that SetDeviceStepSize reads for the same mode, so a round trip lands in the same place.
        /// </summary>
        private void SetConfigStepSize(IDeltaMeasurementSettings measSettings, IConfiguration configParam, TM activeTm)
        {
            // If the delta reports no new step size, nothing is written, whatever the mode.
            if (!MeasurementSettingsHelper.NewValueStepSize(measSettings))
            {
                return;
            }

            switch (activeTm)
            {
                case TM.Tinnitus:
                    configParam.TinnitusMeasurementSettings.LevelStepSize =
                        MeasurementSettingsHelper.GetValueStepSize(measSettings);
                    break;
                // Bekesy uses a fixed step size on the device side, so a reported change is not
                // stored anywhere.
                case TM.Bekesy:
                    break;
                default:
                    configParam.GeneralMeasurementSettings.MeasurementSelection.StepSize =
                        MeasurementSettingsHelper.GetValueStepSize(measSettings);
                    break;
            }
        }

        /// <summary>
        /// Pushes the special-test step size for ABLB, SISI, MLD and DLI. The other modes named in
        /// the switch do nothing. Any TM value not named throws, so a new test mode must be added
        /// to this list.
        /// </summary>
        private void SetDeviceStepSizeSpecialTest(MeasurementSettings measSettings, IConfiguration configParam,
            TM activeTm)
        {
            switch (activeTm)
            {
                // ABLB and SISI read only the Channel1 value of their section.
                case TM.ABLB:
                    MeasurementSettingsHelper.SetDeviceStepSizeSpecialTestChanged(measSettings, activeTm,
                        configParam.ABLBMeasurementSettings.Channel1.StepSizeSpecialTest);
                    break;
                case TM.SISI:
                    MeasurementSettingsHelper.SetDeviceStepSizeSpecialTestChanged(measSettings, activeTm,
                        configParam.SISIMeasurementSettings.Channel1.StepSizeSpecialTest);
                    break;
                case TM.MLD:
                    MeasurementSettingsHelper.SetDeviceStepSizeSpecialTestChanged(measSettings, activeTm,
                        configParam.MLDMeasurementSettings.StepSizeSpecialTest);
                    break;
                // DLI uses the modulation-size setter and calls it twice without a channel
                // argument, first with the Channel1 value and then with the Channel2 value.
                case TM.DLI:
                    MeasurementSettingsHelper.SetDeviceDLIModSizeChanged(measSettings, activeTm,
                        configParam.DLIMeasurementSettings.Channel1.StepSizeSpecialTest);
                    MeasurementSettingsHelper.SetDeviceDLIModSizeChanged(measSettings, activeTm,
                        configParam.DLIMeasurementSettings.Channel2.StepSizeSpecialTest);
                    break;
                case TM.Speech:
                case TM.Pediatric:
                case TM.ANL:
                case TM.Generic:
                case TM.Undefined:
                case TM.AC:
                case TM.BC:
                case TM.QuickSIN:
                case TM.LipRead:
                case TM.Bekesy:
                case TM.AudiometricUR:
                case TM.Tinnitus:
                case TM.LoudnessScaling:
                case TM.Tinnitus2:
                case TM.CustomMeasurement:
                    break;
                // The exception carries the parameter name "activeTM" as a plain string, which
                // differs in case from the actual parameter activeTm.
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
            }
        }

        /// <summary>
        /// Mirrors SetDeviceStepSizeSpecialTest. Each special test checks its own per-test "new
        /// value" flag and stores the value only when that flag is set. Modes listed without work
        /// are ignored, and unlisted modes throw.
        /// </summary>
        private void SetConfigStepSizeSpecialTest(IDeltaMeasurementSettings measSettings, IConfiguration configParam,
            TM activeTM)
        {
            switch (activeTM)
            {
                // ABLB stores only into Channel1, which matches the single channel read on the
                // device side.
                case TM.ABLB:
                    if (MeasurementSettingsHelper.NewValueStepSizeABLB(measSettings))
                        configParam.ABLBMeasurementSettings.Channel1.StepSizeSpecialTest =
                            MeasurementSettingsHelper.GetValueStepSizeABLB(measSettings);
                    break;
                // The chained assignment gives both SISI channels the same value from a single
                // read of the delta.
                case TM.SISI:
                    if (MeasurementSettingsHelper.NewValueStepSizeSiSi(measSettings))
                        configParam.SISIMeasurementSettings.Channel1.StepSizeSpecialTest =
                            configParam.SISIMeasurementSettings.Channel2.StepSizeSpecialTest =
                                MeasurementSettingsHelper.GetValueStepSizeSiSi(measSettings);
                    break;
                case TM.MLD:
                    if (MeasurementSettingsHelper.NewValueStepSizeMLD(measSettings))
                        configParam.MLDMeasurementSettings.StepSizeSpecialTest =
                            MeasurementSettingsHelper.GetValueStepSizeMLD(measSettings);
                    break;
                // DLI also writes one modulation size to both channels. For example, a delta value
                // of 2 makes Channel1 and Channel2 both 2.
                case TM.DLI:
                    if (MeasurementSettingsHelper.NewValueModSizeDLI(measSettings))
                        configParam.DLIMeasurementSettings.Channel1.StepSizeSpecialTest =
                            configParam.DLIMeasurementSettings.Channel2.StepSizeSpecialTest =
                                MeasurementSettingsHelper.GetValueModSizeDLI(measSettings);
                    break;
                case TM.Speech:
                case TM.Pediatric:
                case TM.ANL:
                case TM.Generic:
                case TM.Undefined:
                case TM.AC:
                case TM.BC:
                case TM.QuickSIN:
                case TM.LipRead:
                case TM.Bekesy:
                case TM.AudiometricUR:
                case TM.Tinnitus:
                case TM.LoudnessScaling:
                case TM.Tinnitus2:
                case TM.CustomMeasurement:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
            }
        }

        /// <summary>
        /// Pushes the general stimulus-lock setting to the device. It does this in every mode and
        /// does not check whether the value changed.
        /// </summary>
        private static void SetDeviceStimLock(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceStimLockChanged(measSettings,
                config.GeneralMeasurementSettings.MeasurementSelection.StimLock);
        }

        /// <summary>
        /// Stores the stimulus-lock value from the delta only when the helper flags it as new.
        /// Otherwise the configuration keeps its previous value.
        /// </summary>
        private static void SetConfigStimLock(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueStimLock(measSettings))
            {
                config.GeneralMeasurementSettings.MeasurementSelection.StimLock =
                    MeasurementSettingsHelper.GetValueStimLock(measSettings);
            }
        }

        /// <summary>
        /// Pushes the general tracking flag to the device. Like stimulus lock, it does not depend
        /// on the test mode.
        /// </summary>
        private void SetDeviceTracking(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDeviceTrackingChanged(measSettings,
                configParam.GeneralMeasurementSettings.MeasurementSelection.Track);
        }

        /// <summary>
        /// Writes tracking back only when the delta reports a new value. The value is read into a
        /// local and then assigned to the general measurement selection.
        /// </summary>
        private void SetConfigTracking(IDeltaMeasurementSettings measSettings, IConfiguration configParam)
        {
            if (!MeasurementSettingsHelper.NewValueTracking(measSettings))
            {
                return;
            }

            bool track = MeasurementSettingsHelper.GetValueTracking(measSettings);
            configParam.GeneralMeasurementSettings.MeasurementSelection.Track = track;
        }

        /// <summary>
        /// Sends the multi-speaker switch first, then one speaker bit mask for each virtual
        /// channel: Channel1 to Vc1, Channel2 to Vc2 and TalkForward to Npn. Each mask is built
        /// from the per-speaker booleans by SpeakerSelectionFromConfigOneChannel.
        /// </summary>
        private void SetDeviceSpeakerConfiguration(MeasurementSettings measSettings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDeviceUseMultiSpeakerChanged(measSettings,
                configParam.GeneralMeasurementSettings.SpeakerConfiguration.UseMultiSpeakerConfiguration);

            MeasurementSettingsHelper.SetDeviceSpeakerConfigurationChanged(measSettings,
                SpeakerSelectionFromConfigOneChannel(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.Channel1), VirtualChannel.Vc1);

            MeasurementSettingsHelper.SetDeviceSpeakerConfigurationChanged(measSettings,
                SpeakerSelectionFromConfigOneChannel(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.Channel2), VirtualChannel.Vc2);

            MeasurementSettingsHelper.SetDeviceSpeakerConfigurationChanged(measSettings,
                SpeakerSelectionFromConfigOneChannel(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward), VirtualChannel.Npn);
        }

        /// <summary>
        /// Checks the multi-speaker switch and the three channel selections one at a time, so a
        /// delta that changes only Channel2 leaves the switch, Channel1 and TalkForward untouched.
        /// </summary>
        private void SetConfigSpeakerConfiguration(IDeltaMeasurementSettings measSettings, IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValueUseMultiSpeaker(measSettings))
            {
                configParam.GeneralMeasurementSettings.SpeakerConfiguration.UseMultiSpeakerConfiguration =
                    MeasurementSettingsHelper.GetValueUseMultiSpeaker(measSettings);
            }

            // ConfigOneChannelFromSpeakerSelection updates the existing channel object in place
            // rather than replacing it.
            if (MeasurementSettingsHelper.NewValueSpeakerConfigurationChannel1(measSettings))
            {
                ConfigOneChannelFromSpeakerSelection(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.Channel1,
                    MeasurementSettingsHelper.GetValueSpeakerConfigurationChannel1(measSettings));
            }

            if (MeasurementSettingsHelper.NewValueSpeakerConfigurationChannel2(measSettings))
            {
                ConfigOneChannelFromSpeakerSelection(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.Channel2,
                    MeasurementSettingsHelper.GetValueSpeakerConfigurationChannel2(measSettings));
            }

            if (MeasurementSettingsHelper.NewValueSpeakerConfigurationTalkForward(measSettings))
            {
                ConfigOneChannelFromSpeakerSelection(
                    configParam.GeneralMeasurementSettings.SpeakerConfiguration.TalkForward,
                    MeasurementSettingsHelper.GetValueSpeakerConfigurationTalkForward(measSettings));
            }
        }

        /// <summary>
        /// Builds a SpeakerSelection flag value by ORing one flag for each enabled output, starting
        /// from None. For example, FrontLeft and Socket4 set to true give FrontLeft | Socket4. If
        /// no output is enabled, the result stays None.
        /// </summary>
        private static SpeakerSelection SpeakerSelectionFromConfigOneChannel(
            IMultiSpeakerConfigurationOneChannel config)
        {
            SpeakerSelection selection = SpeakerSelection.None;

            if (config.FrontLeft)
            {
                selection |= SpeakerSelection.FrontLeft;
            }

            if (config.FrontRight)
            {
                selection |= SpeakerSelection.FrontRight;
            }

            if (config.Socket3)
            {
                selection |= SpeakerSelection.Socket3;
            }

            if (config.Socket4)
            {
                selection |= SpeakerSelection.Socket4;
            }

            if (config.Socket5)
            {
                selection |= SpeakerSelection.Socket5;
            }

            return selection;
        }

        /// <summary>
        /// Reverses SpeakerSelectionFromConfigOneChannel. Each of the five booleans is true only
        /// when all bits of its flag are present in the selection. For example, FrontLeft | Socket4
        /// sets FrontLeft and Socket4 to true and the other three to false, and None clears all
        /// five.
        /// </summary>
        private static void ConfigOneChannelFromSpeakerSelection(IMultiSpeakerConfigurationOneChannel config,
            SpeakerSelection speakerSelection)
        {
            // The test compares the masked value with the whole flag rather than with zero, so a
            // flag made of several bits counts only when every one of its bits is set.
            config.FrontLeft = (((int) speakerSelection) & ((int) SpeakerSelection.FrontLeft)) ==
                               ((int) SpeakerSelection.FrontLeft);
            config.FrontRight = (((int) speakerSelection) & ((int) SpeakerSelection.FrontRight)) ==
                                ((int) SpeakerSelection.FrontRight);
            config.Socket3 = (((int) speakerSelection) & ((int) SpeakerSelection.Socket3)) ==
                             ((int) SpeakerSelection.Socket3);
            config.Socket4 = (((int) speakerSelection) & ((int) SpeakerSelection.Socket4)) ==
                             ((int) SpeakerSelection.Socket4);
            config.Socket5 = (((int) speakerSelection) & ((int) SpeakerSelection.Socket5)) ==
                             ((int) SpeakerSelection.Socket5);
        }

        /// <summary>
        /// Pushes the general multi-speaker "save as" setting to the device unconditionally.
        /// </summary>
        private void SetDeviceMultispeakerSaveAs(MeasurementSettings measSetings, IConfiguration configParam)
        {
            MeasurementSettingsHelper.SetDeviceMultiSpeakerSaveAsChanged(measSetings,
                configParam.GeneralMeasurementSettings.MultispeakerSaveAs);
        }

        /// <summary>
        /// Stores the multi-speaker "save as" value only when the delta flags it as new.
        /// </summary>
        private void SetConfigMultispeakerSaveAs(IDeltaMeasurementSettings measSetings, IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValueMultiSpeakerSaveAs(measSetings))
            {
                configParam.GeneralMeasurementSettings.MultispeakerSaveAs =
                    MeasurementSettingsHelper.GetValueMultiSpeakerSaveAs(measSetings);
            }
        }

        /// <summary>
        /// Sets the flag directly on MeasCond instead of going through MeasurementSettingsHelper,
        /// unlike the configuration-driven setters above.
        /// </summary>
        private void SetDeviceUseMultiSpeaker(MeasurementSettings measSettings, bool useMultiSpeaker)
        {
            measSettings.MeasCond.UseMultiSpeaker = useMultiSpeaker;
        }

        /// <summary>
        /// Writes the MLD presentation mode straight onto the MLD point of the device settings.
        /// </summary>
        private void SetDeviceMLDPresentationMode(MeasurementSettings measSettings,
            MldPresentationMode mldPresentationMode)
        {
            measSettings.MldPoint.MldPresentationMode = mldPresentationMode;
        }

        /// <summary>
        /// Stores the transducers chosen on the device into the configuration section of the active
        /// test mode. The new value is read from measSettings, while deltaMeasSettings only says
        /// whether it changed. General modes also derive a transducer group and AC presets.
        /// LoudnessScaling and QuickSIN use their own helpers. CustomMeasurement and Undefined do
        /// nothing, and any other value throws ArgumentException.
        /// </summary>
        private void SetConfigTransducer(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings,
            TM activeTM, IConfiguration configParam, Audiometers audiometer)
        {
            switch (activeTM)
            {
                // These general audiometry modes all share the general measurement selection.
                // QuickSIN also falls through the general handling before its own settings are
                // updated below.
                case TM.AC:
                case TM.Speech:
                case TM.Pediatric:
                case TM.ANL:
                case TM.Generic:
                case TM.BC:
                case TM.QuickSIN:
                case TM.AudiometricUR:
                case TM.Tinnitus:
                case TM.Tinnitus2:
                    // Channel 1
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left))
                    {
                        // The raw helper value is cast to TransducerSelection. The group and the
                        // AC presets are derived from this cast value.
                        TransducerSelection newTransducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                        TransducerGroup transducerGroup;

                        // T3 selects the TP1TP2 group and T4 selects the TP3 group. In both of
                        // those cases the AC transducer presets are left unchanged.
                        if (newTransducer == TransducerSelection.T3)
                        {
                            transducerGroup = TransducerGroup.TP1TP2;
                        }
                        else if (newTransducer == TransducerSelection.T4)
                        {
                            transducerGroup = TransducerGroup.TP3;
                        }
                        else
                        {
                            transducerGroup = TransducerGroup.Noah; // All other are Noah header + mask, so default

                            TransducerSelection acTransducer;

                            // Reduces the selection to an AC transducer. None stays None, T2 stays
                            // T2, and any other value, for example T1, becomes T1.
                            switch (newTransducer)
                            {
                                case TransducerSelection.None:
                                    acTransducer = TransducerSelection.None;
                                    break;
                                case TransducerSelection.T2:
                                    acTransducer = TransducerSelection.T2;
                                    break;
                                default:
                                    acTransducer = TransducerSelection.T1;
                                    break;
                            }

                            configParam.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel
                                .MEACTransducer = acTransducer;

                            // For example, choosing T2 sets MEACTransducer to T2 but keeps the
                            // earlier T2ACTransducer. Choosing None sets both to None.
                            if ((acTransducer == TransducerSelection.T1) ||
                                (acTransducer == TransducerSelection.None))
                            {
                                // IA 0262178
                                // Update the T2 preset only if T1 or None are selected. Leave it unchanged otherwise.
                                configParam.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel
                                        .T2ACTransducer =
                                    acTransducer;
                            }
                        }

                        // The group and the Channel1 transducer are written for every new Channel1
                        // value, including T3 and T4.
                        configParam.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.TransducerGroup =
                            transducerGroup;

                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                            newTransducer;
                    }

                    // Channel 2
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right))
                    {
                        // Only set T2 if it is not already cover in T2ACTransducer 
                        if (deltaMeasSettings.MeasCond.SignalOutput2.HasValue)
                        {
                            // Channel2 is stored only when SignalOutput2 has a value that is not
                            // transducer 2 to speaker. If SignalOutput2 is null, a flagged
                            // Channel2 change is not stored.
                            if (deltaMeasSettings.MeasCond.SignalOutput2.Value !=
                                TSignalOutput.signalOutputTransducer2Speaker)
                            {
                                configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer =
                                    (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                        Channel.Right);
                            }
                        }
                    }

                    // This runs after the general block, so a QuickSIN change updates both the
                    // general selection and the QuickSIN section.
                    if (activeTM == TM.QuickSIN)
                    {
                        SetConfigTransducer_QuickSIN(configParam, measSettings, deltaMeasSettings);
                    }

                    break;

                case TM.LoudnessScaling:
                    SetConfigTransducer_LoudnessScaling(measSettings, deltaMeasSettings, configParam, audiometer);
                    break;

                case TM.LipRead:
                    // LipRead stores the current device transducer when the delta flags it or when
                    // the stored value differs. This keeps the configuration in line with the
                    // device even without a change flag.
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left) ||
                        (configParam.LipReadMeasurementSettings.Channel1.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Left)))
                        configParam.LipReadMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right) ||
                        (configParam.LipReadMeasurementSettings.Channel2.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Right)))
                        configParam.LipReadMeasurementSettings.Channel2.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Right);
                    break;

                // ABLB handles only the left channel, using the same "flagged or different" test
                // as LipRead.
                case TM.ABLB:
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left) ||
                        (configParam.ABLBMeasurementSettings.Channel1.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Left)))
                        configParam.ABLBMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    break;

                // SISI stores a channel only when the delta flags it. A stored value that differs
                // from the device is left as it is.
                case TM.SISI:
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left))
                        configParam.SISIMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right))
                        configParam.SISIMeasurementSettings.Channel2.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Right);
                    break;

                // DLI follows the SISI rule: each channel is updated only on a flagged change.
                case TM.DLI:
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left))
                        configParam.DLIMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right))
                        configParam.DLIMeasurementSettings.Channel2.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Right);
                    break;

                // MLD and Bekesy use the "flagged or different" rule for both channels.
                case TM.MLD:
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left) ||
                        (configParam.MLDMeasurementSettings.Channel1.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Left)))
                        configParam.MLDMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right) ||
                        (configParam.MLDMeasurementSettings.Channel2.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Right)))
                        configParam.MLDMeasurementSettings.Channel2.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Right);

                    break;

                case TM.Bekesy:
                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left) ||
                        (configParam.BekesyMeasurementSettings.Channel1.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Left)))
                        configParam.BekesyMeasurementSettings.Channel1.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Left);

                    if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right) ||
                        (configParam.BekesyMeasurementSettings.Channel2.Transducer !=
                         (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                             Channel.Right)))
                        configParam.BekesyMeasurementSettings.Channel2.Transducer =
                            (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings,
                                Channel.Right);

                    break;

                case TM.CustomMeasurement:
                case TM.Undefined:
                    // Not implemented
                    break;

                default:
                    throw new ArgumentException("Unknown TM: " + activeTM);
            }
        }

        /// <summary>
        /// Rebuilds the channel transducers of the general measurement selection from the stored
        /// transducer group. It works from the class's _activeTm field, not a parameter, and so
        /// runs in the opposite direction to the overload above. AC and BC rebuild from the group,
        /// QuickSIN uses its own group, the other listed modes do nothing, and an unlisted mode
        /// throws.
        /// </summary>
        private void SetConfigTransducer(IConfiguration configParam)
        {
            //Active TM is for sure a real one
            switch (_activeTm)
            {
                case TM.AC:
                case TM.BC:
                    switch (configParam.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel
                        .TransducerGroup)
                    {
                        // The Noah group sets only Channel1, from GetTransducerForAC, and leaves
                        // Channel2 untouched.
                        case TransducerGroup.Noah:
                            configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                                GetTransducerForAC(configParam);
                            break;
                        // TP1TP2 puts T3 on Channel1 and the AC transducer on Channel2. This is
                        // the reverse of the T3 to TP1TP2 mapping in the other overload.
                        case TransducerGroup.TP1TP2:
                            configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                                TransducerSelection.T3;
                            configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer =
                                GetTransducerForAC(configParam);
                            break;
                        // TP3 puts T4 on Channel1, the reverse of the T4 to TP3 mapping.
                        case TransducerGroup.TP3:
                            configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                                TransducerSelection.T4;
                            break;
                        // A group value other than Noah, TP1TP2 or TP3 throws instead of leaving
                        // the transducers unchanged.
                        default:
                            throw new ArgumentOutOfRangeException("Unknown TransducerGroup");
                    }

                    break;
                case TM.QuickSIN:
                    SetConfigTransducer_QuickSIN(configParam);

                    break;
                case TM.SISI:
                case TM.Bekesy:
                case TM.AudiometricUR:
                case TM.LoudnessScaling:
                case TM.LipRead:
                case TM.ABLB:
                case TM.MLD:
                case TM.DLI:
                case TM.Tinnitus:
                case TM.Tinnitus2:
                case TM.CustomMeasurement:
                case TM.Undefined:
                    // Nothing to do. Preset configuration returns to current SelectedMeasurement
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeTM");
            }
        }

        /// <summary>
        /// Sets the general Channel1 transducer from the QuickSIN group, which has no
        /// bone-conduction member. Noah uses GetTransducerForAC, TP3 uses T4, and any other value
        /// throws an ArgumentOutOfRangeException with no message.
        /// </summary>
        private void SetConfigTransducer_QuickSIN(IConfiguration configParam)
        {
            switch (configParam.QuickSINMeasurementSettings.TransducerGroup)
            {
                case TransducerGroupNoBC.Noah:
                    configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                        GetTransducerForAC(configParam);
                    break;
                case TransducerGroupNoBC.TP3:
                    configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer =
                        TransducerSelection.T4;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Stores a flagged QuickSIN transducer change. The left channel also updates the QuickSIN
        /// group, while the right channel updates only Channel2.
        /// </summary>
        private static void SetConfigTransducer_QuickSIN(IConfiguration configParam,
            IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Channel 1
            if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left))
            {
                TransducerSelection newTransducer =
                    (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel.Left);

                // The group comes from the new transducer through GetTransducerGroupFrom. It is
                // then converted by RemoveBCFrom because the QuickSIN section holds a
                // TransducerGroupNoBC, not a TransducerGroup.
                TransducerGroup transducerGroup = newTransducer.GetTransducerGroupFrom();

                configParam.QuickSINMeasurementSettings.TransducerGroup = transducerGroup.RemoveBCFrom();

                configParam.QuickSINMeasurementSettings.Channel1.Transducer = newTransducer;
            }

            // Channel 2
            if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Right))
            {
                // Channel2 gets no group update. Only its transducer is stored.
                TransducerSelection newTransducer =
                    (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel.Right);
                configParam.QuickSINMeasurementSettings.Channel2.Transducer = newTransducer;
            }
        }

        /// <summary>
        /// Stores the loudness-scaling transducer, reading only the left channel. The audiometer
        /// check picks which of two configuration fields is compared and written: Transducer when
        /// it is true, the other field when it is false.
        /// </summary>
        private static void SetConfigTransducer_LoudnessScaling(IMeasurementSettings measSettings,
            IDeltaMeasurementSettings deltaMeasSettings, IConfiguration configParam,
            Audiometers audiometer)
        {
            // The same flag chooses both the field read as the old value and the field written, so
            // the two never get mixed.
            bool enhanced = (audiometer.IsAstera());

            TransducerSelection oldTransducer = enhanced
                ? configParam.LoudnessScalingMeasurementSettings.Transducer
                : configParam.LoudnessScalingMeasurementSettings.TransducerAurical;

            TransducerSelection deltaNewTransducer =
                (TransducerSelection) MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel.Left);

            // The method returns without writing only when the delta has no flag and the stored
            // value already matches the device. For example, stored T1 and device T1 with no flag
            // writes nothing, but stored T1 and device T2 writes T2 even without a flag.
            if (!MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Left) &&
                oldTransducer == deltaNewTransducer)
            {
                return;
            }

            // Exactly one of the two fields is written on each call, and the other keeps its
            // value.
            if (enhanced)
            {
                configParam.LoudnessScalingMeasurementSettings.Transducer = deltaNewTransducer;
                return;
            }

            configParam.LoudnessScalingMeasurementSettings.TransducerAurical = deltaNewTransducer;
        }
    }
}
