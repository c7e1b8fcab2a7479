/*
 * Moves routing, transducer, signal, sound-source and QuickSIN playback options between the
 * configuration and the audiometer's measurement settings, in both directions. The SetDevice
 * methods read the config section that belongs to the active TM value and channel, work out the
 * value to send, and hand it to the matching MeasurementSettingsHelper Changed setter. The
 * SetConfig methods go the other way: for each channel, a NewValue check on the delta settings
 * decides whether the GetValue result is written into config, so unchanged values never overwrite
 * config. Instance methods share the _config and _deviceManager fields, while the static ones take
 * the configuration as a parameter. An unknown TM value makes most of these switches throw.
 */
using System;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Diagnostics;


namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The policy unit for the <see cref="AudService"/>.
    /// It gets a filtered delta measurement settings from config and sets them on the audiometer
    /// and the filtered delta measurement settings in config from the audiometer.
    /// </summary>
    internal partial class Config2Device : IDisposable
    {
        /// <summary>
        /// Picks the transducer and routing for one channel from the config section of the active
        /// mode, then passes both to SetDeviceTransducerAndRoutingChanged. Some calls return before
        /// the helper is reached: Channel 2 for LoudnessScaling and Tinnitus, and the Audiometer,
        /// LipRead and None modes. The speech-in-noise group and Bekesy send a null transducer.
        /// </summary>
        private static void SetDeviceTransducerAndRouting(BriteMex.Plugin.Aud.MeasurementSettings measSettings, BriteMex.Plugin.Aud.Data.Configuration.IConfiguration config, BriteMex.Plugin.Aud.TM activeTM, BriteMex.Plugin.Aud.Channel channel)
        {
            RoutingSelection routing;
            TransducerSelection? transducer;
            // True when manual entry is enabled or EnumUtil.IsT2 reports a T2 audiometer.
            // Throughout this method and GetRouting, it chooses between the
            // StimulusChannel/MaskingChannel settings and the plain Channel1/Channel2 settings.
            bool manualEntryOrT2 = config.GeneralMeasurementSettings.ManualEntry || EnumUtil.IsT2(
                config.RuntimeState.DeviceCapabilities.Audiometer);

            switch (activeTM)
            {
                case TM.Tone:
                case TM.ANL:
                case TM.Generic:
                case TM.Speech:
                    // Channel 1 starts from the general Channel1 transducer. Only HDA3001, C77 and
                    // T2C77 are swapped for a stimulus-channel transducer; any other value is sent
                    // as configured.
                    if (channel == Channel.Channel1)
                    {
                        transducer = config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer;
                        if ((transducer == TransducerSelection.HDA3001)
                            || (transducer == TransducerSelection.C77)
                            || (transducer == TransducerSelection.T2C77))
                        {
                            // ManualEntry is checked before the T2 test, so when both hold,
                            // MEACTransducer wins over T2ACTransducer. If neither holds, the
                            // Channel1 transducer is kept.
                            if (config.GeneralMeasurementSettings.ManualEntry)
                            {
                                transducer = config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer;
                            }
                            else if (EnumUtil.IsT2(config.RuntimeState.DeviceCapabilities.Audiometer))
                            {
                                transducer = config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer;
                            }
                            else
                            {
                                // AT1000 or GSI33 where all transducer settings had been set by GAP.
                                // Then nothing has to be done here.
                            }
                        }
                    }
                    else
                    {
                        // Channel 2 uses the Channel2 transducer as stored, with no substitution.
                        transducer = config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer;
                    }
                    // Routing for this group does not depend on the transducer picked above. It
                    // comes only from channel and manualEntryOrT2, through GetRouting.
                    routing = GetRouting(config, channel, manualEntryOrT2);
                    break;

                case TM.ABLB:
                    // Both ABLB channels get the same transducer, taken from the ABLB Channel1
                    // setting after EnsureNotMonoInsert.
                    transducer = EnsureNotMonoInsert(
                        config, config.ABLBMeasurementSettings.Channel1.Transducer);
                    // ABLB stores a single routing. Channel 2 receives it unchanged and Channel 1
                    // gets the opposite side. SetConfigRouting keeps this pairing by writing the
                    // device's Channel 2 routing back into Channel1.Routing.
                    routing = (channel == Channel.Channel2)
                        ? config.ABLBMeasurementSettings.Channel1.Routing
                        : config.ABLBMeasurementSettings.Channel1.Routing.GetOtherRoutingSide();
                    break;

                case TM.MLD:
                    transducer = EnsureNotMonoInsert(config,
                        ((channel == Channel.Channel1)
                        ? config.MLDMeasurementSettings.Channel1.Transducer
                        : config.MLDMeasurementSettings.Channel2.Transducer));
                    // MLD picks a transducer per channel but sends the same shared MLD routing on
                    // both channels.
                    routing = config.MLDMeasurementSettings.Routing;
                    break;

                case TM.SISI:
                    transducer = EnsureNotMonoInsert(
                        config, config.SISIMeasurementSettings.Channel1.Transducer);
                    // SISI is the reverse of ABLB: Channel 1 gets the stored Channel1 routing and
                    // Channel 2 gets the other side.
                    routing = (channel == Channel.Channel1)
                        ? config.SISIMeasurementSettings.Channel1.Routing
                        : config.SISIMeasurementSettings.Channel1.Routing.GetOtherRoutingSide();
                    break;

                case TM.DLI:
                    transducer = EnsureNotMonoInsert(
                        config, config.DLIMeasurementSettings.Channel1.Transducer);
                    // DLI uses the same pairing as SISI: stored routing on Channel 1, opposite
                    // side on Channel 2.
                    routing = (channel == Channel.Channel1)
                        ? config.DLIMeasurementSettings.Channel1.Routing
                        : config.DLIMeasurementSettings.Channel1.Routing.GetOtherRoutingSide();
                    break;

                // QuickSIN, BKB_SIN, HINT_HSM and Pediatric have no code of their own and fall
                // through into the Bekesy case, sharing its routing selection.
                case TM.QuickSIN:
                case TM.BKB_SIN:
                case TM.HINT_HSM:

                case TM.Pediatric:

                case TM.Bekesy:
                    // Chooses the same four-way source GetRouting would: stimulus or masking
                    // routing when manualEntryOrT2 holds, else Channel1 or Channel2 routing, split
                    // by channel.
                    if (manualEntryOrT2)
                    {
                        routing = (channel == Channel.Channel1)
                            ? config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.StimulusRouting
                            : config.GeneralMeasurementSettings.MeasurementSelection.MaskingChannel.MaskingRouting;
                    }
                    else
                    {
                        routing = (channel == Channel.Channel1)
                            ? config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing
                            : config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing;
                    }
                    // Only Bekesy replaces a Lateral routing, with Channel 1 going Left and
                    // Channel 2 going Right. The other modes in this group send Lateral as is.
                    if (activeTM == TM.Bekesy && routing == RoutingSelection.Lateral)
                    {
                        // by default, we need a specify a transducer on one side
                        routing = (channel == Channel.Channel1) ? RoutingSelection.Left : RoutingSelection.Right;
                    }
                    // No transducer is chosen for this whole group; null is what reaches
                    // SetDeviceTransducerAndRoutingChanged.
                    transducer = null;
                    break;

                case TM.LoudnessScaling:
                    // Only Channel 1 carries a loudness scaling setting. A Channel 2 call returns
                    // before the helper, so nothing is sent for that channel.
                    if (channel == Channel.Channel2)
                    {
                        return;
                    }
                    routing = config.LoudnessScalingMeasurementSettings.Routing;
                    // With manual entry or T2 the Aurical transducer setting is used; otherwise
                    // the plain Transducer setting.
                    transducer = manualEntryOrT2
                        ? config.LoudnessScalingMeasurementSettings.TransducerAurical
                        : config.LoudnessScalingMeasurementSettings.Transducer;
                    break;

                case TM.Tinnitus:
                    if (channel == Channel.Channel2)
                    {
                        return;
                    }
                    // Tinnitus always takes the stimulus routing, whatever manualEntryOrT2 is,
                    // together with the general Channel1 transducer. B71 and B81 are then replaced
                    // by HDA3001, so these two values are never sent for this mode.
                    routing = config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.StimulusRouting;
                    transducer = config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer;
                    if ((transducer == TransducerSelection.B71) || (transducer == TransducerSelection.B81))
                    {
                        transducer = TransducerSelection.HDA3001;
                    }
                    break;

                case TM.Audiometer:
                case TM.LipRead:
                case TM.None:
                    // These modes only write a verbose trace line and return, so the helper is not
                    // called and the device keeps its current transducer and routing.
                    OdsTrace.Instance.WriteVerbose(
                            "Config2Device.SetDeviceTransducerAndRouting says: activeTM = " + activeTM.ToString() + ". Doing nothing.");
                    return;

                default:
                    // Any TM value not listed throws ArgumentException, so a new enum member must
                    // be added to this switch before it can reach the device.
                    throw new ArgumentException("Config2Device.SetDeviceTransducerAndRouting says: Unknown TM: " + activeTM);
            }
            // Reached only from cases that assigned both routing and transducer. The license
            // controller comes from the AudService.Instance singleton, not from a parameter.
            MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, transducer, routing, channel,
                activeTM, config, AudService.Instance.FeatureLicenseCntrl);
        }

        /// <summary>
        /// Maps channel and manualEntryOrT2 to one of four routing settings. For example, Channel2
        /// with manualEntryOrT2 false returns Channel2.Routing, and Channel1 with manualEntryOrT2
        /// true returns StimulusRouting.
        /// </summary>
        private static RoutingSelection GetRouting(IConfiguration config, Channel channel, bool manualEntryOrT2)
        {
            // Both operands are plain bools, so the non-short-circuit & gives the same result as
            // && would.
            if ((channel == Channel.Channel2) & manualEntryOrT2)
            {
                // If MBCL or T2, we have the masking bone transducer and hence a masking channel.
                return config.GeneralMeasurementSettings.MeasurementSelection.MaskingChannel.MaskingRouting;
            }
            if (channel == Channel.Channel2)
            {
                // If autcond, we do not have masking bone. We 
                // hence need Channel 2 for Surface, what is encoded by the GMS MS Channel2 settings.
                return config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing;
            }
            if (manualEntryOrT2)
            {
                // If MBCL or T2, we have the stimulus bone transducer but not Channel 2.
                // Nevertheless, for Speech Noise only, we want the measuring channel, that is
                // Channel 1 in this case since we have already checked the channel parameter.
                return config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.StimulusRouting;
            }
            // If autcond and the Channel is Channel 1, we want the measuring channel. that is, Channel 1
            return config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing;
        }

        /// <summary>
        /// Replaces C77 with HDA3001 only when the advanced transducer setup has InsertPhone set to
        /// Stereo. Every other transducer, and C77 under any other insert-phone setting, is
        /// returned unchanged.
        /// </summary>
        private static TransducerSelection EnsureNotMonoInsert(IConfiguration config, TransducerSelection transducer)
        {
            if (transducer == TransducerSelection.C77 && config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone == InsertPhoneSelection.Stereo)
            {
                transducer = TransducerSelection.HDA3001;
            }
            return transducer;
        }

        /// <summary>
        /// Writes routings reported by the device back into the config section of the active mode.
        /// A channel is copied only when the delta settings flag a new routing for it, so channels
        /// without a change keep their stored value.
        /// </summary>
        private void SetConfigRouting(IDeltaMeasurementSettings measSettings,
                                        TM activeTM,
                                        BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam)
        {
            switch (activeTM)
            {
                case TM.Tone:
                case TM.ANL:
                case TM.Generic:
                case TM.Speech:
                case TM.QuickSIN:
                case TM.BKB_SIN:
                case TM.HINT_HSM:
                case TM.Pediatric:
                case TM.Bekesy:
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel1))
                    {
                        RoutingSelection ch1Routing = MeasurementSettingsHelper.GetValueRouting(measSettings, Channel.Channel1);
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing = ch1Routing;
                    }
                    // Channel 2 routing is stored only when three conditions hold: the delta
                    // reports a new Channel 2 transducer value, SignalOutput2 has a value, and
                    // that value is not Surface_Masking. With surface masking output, or with
                    // SignalOutput2 null, Channel2.Routing keeps its previous value.
                    if (MeasurementSettingsHelper.NewValueTransducer(measSettings, Channel.Channel2)
                        && measSettings.MeasCond.SignalOutput2.HasValue
                        && (measSettings.MeasCond.SignalOutput2.Value != TSignalOutput.Surface_Masking))
                    {
                        RoutingSelection ch2Routing = MeasurementSettingsHelper.GetValueRouting(
                            measSettings, Channel.Channel2);
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing = ch2Routing;
                    }
                    break;

                case TM.LoudnessScaling:
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel1))
                    {
                        RoutingSelection ch1Routing = MeasurementSettingsHelper.GetValueRouting(measSettings, Channel.Channel1);

                        configParam.LoudnessScalingMeasurementSettings.Routing = ch1Routing;
                    }
                    break;

                case TM.Tinnitus:
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel1))
                    {
                        RoutingSelection channel1routing = MeasurementSettingsHelper.GetValueRouting(measSettings, Channel.Channel1);
                        configParam.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing = channel1routing;
                        // A Lateral routing on Channel 1 is copied to Channel2.Routing as well;
                        // any other routing leaves Channel 2 as it was.
                        if (channel1routing == RoutingSelection.Lateral)
                        {
                            configParam.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing = channel1routing;
                        }
                    }
                    break;

                case TM.ABLB:
                    // Reads the device's Channel 2 routing into ABLB Channel1.Routing. This is the
                    // inverse of SetDeviceTransducerAndRouting, where Channel 2 receives that
                    // stored value unchanged. Changes on device Channel 1 are not stored for ABLB.
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel2))
                    {
                        configParam.ABLBMeasurementSettings.Channel1.Routing
                            = MeasurementSettingsHelper.GetValueRouting(
                            measSettings, Channel.Channel2);
                    }
                    break;

                case TM.SISI:
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel1))
                    {
                        // The chained assignment stores the same Channel 1 routing in both
                        // TestEarRouting and Channel1.Routing.
                        configParam.SISIMeasurementSettings.TestEarRouting = configParam.SISIMeasurementSettings.Channel1.Routing
                            = MeasurementSettingsHelper.GetValueRouting(measSettings, Channel.Channel1);
                    }
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel2))
                    {
                        configParam.SISIMeasurementSettings.Channel2.Routing = MeasurementSettingsHelper.GetValueRouting(
                            measSettings, Channel.Channel2);
                    }
                    break;

                case TM.DLI:
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel1))
                    {
                        configParam.DLIMeasurementSettings.Channel1.Routing
                            = MeasurementSettingsHelper.GetValueRouting(
                            measSettings, Channel.Channel1);
                    }
                    if (MeasurementSettingsHelper.NewValueRouting(measSettings, Channel.Channel2))
                    {
                        configParam.DLIMeasurementSettings.Channel2.Routing =
                            MeasurementSettingsHelper.GetValueRouting(measSettings, Channel.Channel2);
                    }
                    break;

                case TM.MLD:
                // DiotecBone and DiotecAir are set in software only, so that nothing is to be set here.
                case TM.Audiometer:
                case TM.LipRead:
                case TM.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Config2Device.SetConfigRouting says: activeTM = " + activeTM.ToString());
            }
        }

        /// <summary>
        /// Chooses the signal for one channel, plus the sound source, and passes both with
        /// _deviceManager to SetDeviceSignalChanged. The config comes in as a parameter, though the
        /// QuickSIN caller passes _config.
        /// </summary>
        private void SetDeviceSignal(
            MeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam, 
            BriteMex.Plugin.Aud.TM activeTM,
            BriteMex.Plugin.Aud.Channel channel)
        {
            // Cases that assign nothing for the given channel leave Tone here and still reach the
            // helper. These are LoudnessScaling on Channel 2, plus ABLB, Audiometer and None on
            // either channel.
            Signal signal0 = Signal.Tone; // will throw in default, but tell compiler it is initialized.
            
            // Every mode starts from the speech settings' sound source selection. Only QuickSIN
            // and BKB_SIN override it with SoundSource.Signal.
            SoundSource soundSource = configParam.SpeechMeasurementSettings.SoundSourceSelection;

            switch (activeTM)
            {
                case TM.Pediatric:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = configParam.PediatricMeasurementSettings.Channel1.Signal;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = configParam.PediatricMeasurementSettings.Channel2.Signal;
                    }
                    break;

                case TM.LoudnessScaling:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = configParam.LoudnessScalingMeasurementSettings.Signal;
                    }
                    break;

                case TM.Tone:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = configParam.ToneMeasurementSettings.Channel1.Signal;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = configParam.ToneMeasurementSettings.Channel2.Signal;
                    }
                    break;

                case TM.Speech:
                case TM.ANL:
                case TM.LipRead:
                case TM.Generic:
                case TM.HINT_HSM:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = configParam.SpeechMeasurementSettings.Channel1.Signal;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = configParam.SpeechMeasurementSettings.Channel2.Signal;
                    }
                    break;

                // MLD, like SISI and DLI below, uses fixed signals and ignores config: Tone on
                // Channel 1 and NBN_1000 on Channel 2.
                case TM.MLD:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = Signal.Tone;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = Signal.NBN_1000;
                    }
                    break;

                case TM.SISI:
                case TM.DLI:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = Signal.Tone;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = Signal.NBN_1000;
                    }
                    break;

                case TM.QuickSIN:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = Signal.SpeechBabble;
                    }
                    if (channel == Channel.Channel2)
                    {
                        // The Channel 2 noise depends on the QuickSIN setting: Notch_Pink when
                        // AreSpeechAndNoiseSeparated returns true, otherwise Babble.
                        // SetDeviceSeparateSpeechAndNoise calls back into this method to refresh
                        // the choice.
                        signal0 = configParam.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated()
                            ? Signal.Notch_Pink
                            : Signal.Babble;
                    }
                    soundSource = SoundSource.Signal;
                    break;

                case TM.BKB_SIN:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = Signal.SpeechBabble;
                    }
                    if (channel == Channel.Channel2)
                    {
                        signal0 = Signal.Notch_Pink;
                    }
                    soundSource = SoundSource.Signal;
                    break;

                // Channel 1 always gets Tone. Channel 2 gets NBN_1000 when FreqControl is
                // ManualMHz and NBN_Variable for any other frequency control. Each branch has its
                // own break that ends the switch.
                case TM.Bekesy:
                    if (channel == Channel.Channel1)
                    {
                        signal0 = Signal.Tone;
                        break;
                    }
                    else
                    {
                        if ((configParam.BekesyMeasurementSettings.FreqControl) == BekesyFreqControl.ManualMHz)
                        {
                            signal0 = Signal.NBN_1000;
                        }
                        else
                        {
                            signal0 = Signal.NBN_Variable;
                        }
                        break;
                    }

                case TM.Tinnitus:
                    // Tinnitus sends the single configured signal to whichever channel was
                    // requested, with no channel check.
                    signal0 = configParam.TinnitusMeasurementSettings.Signal;
                    break;

                // These modes do nothing in the switch but still call the helper, passing the Tone
                // default and the speech sound source.
                case TM.ABLB:
                case TM.Audiometer:
                case TM.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("activeTM");
            }
            MeasurementSettingsHelper.SetDeviceSignalChanged(
                measSettings, signal0, soundSource, channel, activeTM, configParam, _deviceManager);
        }

        /// <summary>
        /// Writes device-reported signals back into config, checking each channel on its own for a
        /// new value. Change detection uses the delta settings, while the value itself is read from
        /// the full measSettings. Modes whose signals are fixed or derived on the device side are
        /// deliberately skipped.
        /// </summary>
        private void SetConfigSignal_InputChannelNo(
            IMeasurementSettings measSettings,
            IDeltaMeasurementSettings deltaMeasSettings,
            BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam,
            BriteMex.Plugin.Aud.TM activeTM)
        {
            if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Channel1))
            {
                Signal signal1 = MeasurementSettingsHelper.GetValueSignal(measSettings, Channel.Channel1);

                switch (activeTM)
                {
                    case TM.ABLB:
                    case TM.SISI:
                    case TM.DLI:
                    case TM.MLD:
                    case TM.QuickSIN:
                    case TM.BKB_SIN:
                    case TM.HINT_HSM:
                    case TM.Bekesy:
                    case TM.Audiometer:
                    case TM.ANL:
                    case TM.LipRead:
                    case TM.Generic:
                    case TM.None:
                        break;

                    case TM.Tone:
                        configParam.ToneMeasurementSettings.Channel1.Signal = signal1;
                        break;

                    case TM.Speech:
                        configParam.SpeechMeasurementSettings.Channel1.Signal = signal1;
                        break;

                    case TM.Tinnitus:
                        configParam.TinnitusMeasurementSettings.Signal = signal1;
                        break;

                    case TM.Pediatric:
                        configParam.PediatricMeasurementSettings.Channel1.Signal = signal1;
                        break;

                    case TM.LoudnessScaling:
                        // Loudness scaling keeps only Speech, StarkeyVowels or Warble. Any other
                        // reported signal is dropped, and config keeps its previous signal.
                        if ((signal1 == Signal.Speech) || (signal1 == Signal.StarkeyVowels) || (signal1 == Signal.Warble))
                        {
                            configParam.LoudnessScalingMeasurementSettings.Signal = signal1;
                        }
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("activeTM");
                }
            }


            // Only Tone, Speech and Pediatric have a Channel 2 signal in config. Tinnitus and
            // LoudnessScaling, which store a Channel 1 signal above, ignore Channel 2 changes.
            if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Channel2))
            {
                Signal signal2 = MeasurementSettingsHelper.GetValueSignal(measSettings, Channel.Channel2);

                switch (activeTM)
                {
                    case TM.ABLB:
                    case TM.SISI:
                    case TM.DLI:
                    case TM.MLD:
                    case TM.QuickSIN:
                    case TM.BKB_SIN:
                    case TM.HINT_HSM:
                    case TM.Audiometer:
                    case TM.Bekesy:
                    case TM.LoudnessScaling:
                    case TM.Tinnitus:
                    case TM.ANL:
                    case TM.LipRead:
                    case TM.Generic:
                    case TM.None:
                        break;

                    case TM.Tone:
                        configParam.ToneMeasurementSettings.Channel2.Signal = signal2;
                        break;

                    case TM.Speech:
                        configParam.SpeechMeasurementSettings.Channel2.Signal = signal2;
                        break;

                    case TM.Pediatric:
                        configParam.PediatricMeasurementSettings.Channel2.Signal = signal2;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("activeTM");
                }
            }
        }


        /// <summary>
        /// Re-sends the signals of both channels with one shared sound source, reading from the
        /// _config field. Modes not listed, including Bekesy and Tinnitus, return without touching
        /// the device.
        /// </summary>
        private void SetDeviceSourceSelection(MeasurementSettings measSettings,
                                              BriteMex.Plugin.Aud.TM activeTM)
        {
            Signal signal0, signal1;
            SoundSource soundSource;

            switch (activeTM)
            {
                case TM.Speech:
                    signal0 = _config.SpeechMeasurementSettings.Channel1.Signal;
                    signal1 = _config.SpeechMeasurementSettings.Channel2.Signal;
                    // Only Speech takes its sound source from config; every other handled mode
                    // forces SoundSource.Signal.
                    soundSource = _config.SpeechMeasurementSettings.SoundSourceSelection;
                    break;

                case TM.QuickSIN:
                    signal0 = Signal.SpeechBabble;
                    // Channel 2 for QuickSIN is Notch_Pink when speech and noise are separated,
                    // otherwise SpeechBabble, the same signal as Channel 1.
                    signal1 = _config.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated()
                        ? Signal.Notch_Pink
                        : Signal.SpeechBabble;
                    soundSource = SoundSource.Signal;
                    break;

                case TM.BKB_SIN:
                    signal0 = Signal.SpeechBabble;
                    signal1 = Signal.Notch_Pink;
                    soundSource = SoundSource.Signal;
                    break;

                case TM.Tone:
                    signal0 = _config.ToneMeasurementSettings.Channel1.Signal;
                    signal1 = _config.ToneMeasurementSettings.Channel2.Signal;
                    soundSource = SoundSource.Signal;
                    break;

                case TM.Pediatric:
                    signal0 = _config.PediatricMeasurementSettings.Channel1.Signal;
                    signal1 = _config.PediatricMeasurementSettings.Channel2.Signal;
                    soundSource = SoundSource.Signal;
                    break;

                case TM.LoudnessScaling:
                    // Loudness scaling has a single signal, and it is sent on both channels.
                    signal0 = signal1 = _config.LoudnessScalingMeasurementSettings.Signal;
                    soundSource = SoundSource.Signal;
                    break;

                case TM.Bekesy:
                case TM.Tinnitus:
                    // Bekesy always uses NBN1000,NBNVariable
                    // and Tinnitus always Tone or Modulate
                    return;

                default:
                    return;
            }
            // Channel 1 is sent first, then Channel 2, both with the sound source chosen above.
            MeasurementSettingsHelper.SetDeviceSignalChanged(
                measSettings, signal0, soundSource, Channel.Channel1, activeTM, _config, _deviceManager);

            MeasurementSettingsHelper.SetDeviceSignalChanged(
                measSettings, signal1, soundSource, Channel.Channel2, activeTM, _config, _deviceManager);
        }


        /// <summary>
        /// Not tied to any mode: whenever the delta reports a new sound source, it goes into the
        /// speech settings. SetDeviceSignal then reads it back as the default sound source for all
        /// modes except QuickSIN and BKB_SIN.
        /// </summary>
        private void SetConfigSoundSourceSelection(
            IDeltaMeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam)
        {
            if (MeasurementSettingsHelper.NewValueSoundSourceSelection(measSettings))
            {
                configParam.SpeechMeasurementSettings.SoundSourceSelection
                    = MeasurementSettingsHelper.GetValueSoundSourceSelection(measSettings);
            }
        }


        /// <summary>
        /// Acts only for QuickSIN. It first sends the selected test type, then calls
        /// SetDeviceSignal for Channel 2, because that channel's noise signal depends on whether
        /// speech and noise are separated.
        /// </summary>
        private void SetDeviceSeparateSpeechAndNoise(
            MeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.TM activeTM)
        {
            if (activeTM != TM.QuickSIN)
            {
                return;
            }
            MeasurementSettingsHelper.SetDeviceSeparateSpeechAndNoiseChanged(
                measSettings, _config.QuickSINMeasurementSettings.SelectedTestType);

            SetDeviceSignal(measSettings, _config, activeTM, Channel.Channel2);
        }

        private void SetConfigSeparateSpeechAndNoise(
            IDeltaMeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam)
        {
            if (!MeasurementSettingsHelper.NewValueSeparateSpeechAndNoise(measSettings))
            {
                return;
            }
            // Unlike the device side, no mode check is made here; a new value is stored in the
            // QuickSIN settings whatever mode is active.
            bool separateSortsOfNoise = MeasurementSettingsHelper.GetValueSeparateSpeechAndNoise(measSettings);
            configParam.QuickSINMeasurementSettings.SeparateSpeechAndNoise
                = separateSortsOfNoise;
        }

       
        /// <summary>
        /// Acts only for QuickSIN and sends the configured continuous playback flag; all other
        /// modes return at once.
        /// </summary>
        private void SetDeviceContPlayback(
            MeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.TM activeTM)
        {
            if (activeTM != TM.QuickSIN)
            {
                return;
            }
            MeasurementSettingsHelper.SetDeviceContPlaybackChanged(
                measSettings, _config.QuickSINMeasurementSettings.ContPlayback);
        }

        private void SetConfigContPlayback(
            IDeltaMeasurementSettings measSettings, 
            BriteMex.Plugin.Aud.Data.Configuration.IConfiguration configParam)
        {
            // Returns early when the delta reports no change, so the stored flag is overwritten
            // only by a new device value, in any mode.
            if (!MeasurementSettingsHelper.NewValueContPlayback(measSettings))
            {
                return;
            }
            bool contPlayback = MeasurementSettingsHelper.GetValueContPlayback(measSettings);
            configParam.QuickSINMeasurementSettings.ContPlayback
                = contPlayback;
        }
    }
}
