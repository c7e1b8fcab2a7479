/*
 * Holds small command classes, each turning one audiometer UI action into a device call. Many
 * override GetMeasurementSettings to build a new MeasurementSettings(false) with only the changed
 * fields set. When the change is relative, such as a level step or a toggle, they read the
 * device's current settings first. A step that would leave its allowed range yields null instead.
 * The store commands derive from ChangeMeasurementData, whose CanExecute checks the connection,
 * the test mode against the device's store capabilities, and that a stimulus is on at least one
 * channel; they override Execute to call StoreData directly.
 */
using System;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
    #region IcomP200

    /// <summary>
    /// Steps the talk-forward output level up or down by a signed count of configured steps,
    /// staying within the configured minimum and maximum.
    /// </summary>
    internal class TalkForwardOutputLevelChange : CPCommandBase<int>
    {
        internal TalkForwardOutputLevelChange(IAudioDevice audiometer, int newLevel, VirtualChannel? channel, IConfiguration config)
            : base(audiometer, newLevel, channel, config)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings currentMeasSettings;
            Audiometer.GetMeasurementSettings(out currentMeasSettings);

            int stepSize = Config.PluginConfiguration.MonitoringAndLevels.TalkForward.StepSize;
            int minValue = Config.PluginConfiguration.MonitoringAndLevels.TalkForward.MinValue;
            int maxValue = Config.PluginConfiguration.MonitoringAndLevels.TalkForward.MaxValue;
            // TheNewValue is a signed step count, not an absolute level. With a value of -2 and a
            // step size of 5, step is -10.
            short step = (short)(TheNewValue * stepSize);

            // The stored level is in the dB10 form, so FromdB10_toInt converts it for the range
            // check. Example: 40 plus a step of 5 is 45, inside [0, 60], so a change is built. 58
            // plus 5 is 63, which is over a max of 60, so null is returned.
            if (currentMeasSettings.InterCom.TalkForwardLevel.FromdB10_toInt() + step >= minValue &&
                currentMeasSettings.InterCom.TalkForwardLevel.FromdB10_toInt() + step <= maxValue)
            {
                MeasurementSettings measSettings = new MeasurementSettings(false);
                // The step is converted with TdB10 before it is added, so both operands are in the
                // same dB10 unit as the stored level.
                measSettings.InterCom.TalkForwardLevel = (short)(currentMeasSettings.InterCom.TalkForwardLevel + MeasurementSettingsHelper.TdB10(step));

                return measSettings;
            }

            return null;
        }

    }

    /// <summary>
    /// Steps the microphone sensitivity of whichever microphone is active. The headset level is
    /// changed when MicrophoneSelection is MicrophoneOn; otherwise the desktop (table) level is
    /// changed.
    /// </summary>
    internal class MicSensitivityChange : CPCommandBase<int>
    {
        internal MicSensitivityChange(IAudioDevice audiometer, int upDown, VirtualChannel? channel, IConfiguration config)
            : base(audiometer, upDown, channel, config)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            int stepSize, minValue, maxValue;

            short step;
            IMeasurementSettings currentMeasSettings;
            Audiometer.GetMeasurementSettings(out currentMeasSettings);

            MeasurementSettings measSettings = new MeasurementSettings(false);

            if (currentMeasSettings.InterCom.MicrophoneSelection == MicrophoneSelection.MicrophoneOn)
            {
                stepSize = Config.PluginConfiguration.MonitoringAndLevels.HeadsetMicrophoneSensitivity.StepSize;
                // The step size comes from configuration, one per microphone, while the min and
                // max are read from the device's current InterCom settings and are shared by both
                // branches.
                minValue = currentMeasSettings.InterCom.MicLevelMin;
                maxValue = currentMeasSettings.InterCom.MicLevelMax;
                step = (short)(TheNewValue * stepSize);

                if (currentMeasSettings.InterCom.MicLevelHeadset.FromdB10_toInt() + step >= minValue &&
                    currentMeasSettings.InterCom.MicLevelHeadset.FromdB10_toInt() + step <= maxValue)
                {
                    measSettings.InterCom.MicLevelHeadset = (short)(currentMeasSettings.InterCom.MicLevelHeadset + MeasurementSettingsHelper.TdB10(step));

                    return measSettings;
                }
            }
            else
            {
                // Any selection other than MicrophoneOn lands here, so the desktop configuration
                // step size and the MicLevelTable value are used.
                stepSize = Config.PluginConfiguration.MonitoringAndLevels.DesktopMicrophoneSensitivity.StepSize;
                minValue = currentMeasSettings.InterCom.MicLevelMin;
                maxValue = currentMeasSettings.InterCom.MicLevelMax;
                step = (short)(TheNewValue * stepSize);

                if (currentMeasSettings.InterCom.MicLevelTable.FromdB10_toInt() + step >= minValue &&
                     currentMeasSettings.InterCom.MicLevelTable.FromdB10_toInt() + step <= maxValue)
                {
                    measSettings.InterCom.MicLevelTable = (short)(currentMeasSettings.InterCom.MicLevelTable + MeasurementSettingsHelper.TdB10(step));

                    return measSettings;
                }
            }
            // Reached when the stepped level falls outside [MicLevelMin, MicLevelMax]. The
            // measSettings built above is then dropped unused.
            return null;
        }
    }

    /// <summary>
    /// Sets tone stimulation allowed or disallowed to an absolute value, with no dependence on the
    /// current state.
    /// </summary>
    internal class AllowToneStim : CPCommandBase<bool>
    {
        internal AllowToneStim(IAudioDevice audiometer, bool allowStim, VirtualChannel? channel, IConfiguration config)
            : base(audiometer, allowStim, channel, config)
        { }


        protected override MeasurementSettings GetMeasurementSettings()
        {
            return new MeasurementSettings(false)
            {
                InterCom = { AllowToneStimulation = TheNewValue }
            };
        }
    }

    /// <summary>
    /// Flips the talk-to-assistant state, using the current settings passed in by
    /// ToggleCommandBase.
    /// </summary>
    internal class ToggleTalkToAssistant : ToggleCommandBase
    {
        internal ToggleTalkToAssistant(IAudioDevice audiometer)
            : base(audiometer)
        { }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            MeasurementSettings measSetting = new MeasurementSettings(false);
            // Goes through SetDeviceTalkToAssistant rather than assigning the InterCom property
            // directly as the other toggles do.
            measSetting.SetDeviceTalkToAssistant(!currentMeasSettings.InterCom.TalkToAssistantOn);
            return measSetting;
        }
    }

    internal class ToggleTalkForward : ToggleCommandBase
    {
        internal ToggleTalkForward(IAudioDevice audiometer)
            : base(audiometer)
        { }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            return new MeasurementSettings(false)
            {
                InterCom = { TalkForwardOn = !currentMeasSettings.InterCom.TalkForwardOn }
            };
        }
    }

    /// <summary>
    /// Absolute counterpart of ToggleTalkForward: it sets TalkForwardOn to the given value instead
    /// of inverting the current one.
    /// </summary>
    internal class TalkForwardChange : CPCommandBase<bool>
    {
        internal TalkForwardChange(IAudioDevice audiometer, bool talkForwardOn)
            : base(audiometer, talkForwardOn)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            return new MeasurementSettings(false)
            {
                InterCom = { TalkForwardOn = TheNewValue }
            };
        }
    }

    /// <summary>
    /// Inverts the general monitor flag, as opposed to the per-channel monitor flags used by
    /// ToggleMonitorChannel.
    /// </summary>
    internal class ToggleMonitorSpeaker : ToggleCommandBase
    {
        internal ToggleMonitorSpeaker(IAudioDevice audiometer)
            : base(audiometer)
        { }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            return new MeasurementSettings(false)
            {
                InterCom = { MonitorOn = !currentMeasSettings.InterCom.MonitorOn }
            };
        }
    }

    internal class ToggleMonitorChannel : ToggleCommandBase
    {
        internal ToggleMonitorChannel(IAudioDevice audiometer, VirtualChannel? channel)
            : base(audiometer, channel)
        { }

        /// <summary>
        /// Only TV1 and TV2 are handled. For any other channel, or a null one, the returned
        /// settings have no monitor flag assigned.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            if (this.Channel == BriteMex.Plugin.Aud.Channel.TV1)
            {
                measSettings.InterCom.MonitorOn1 = !currentMeasSettings.InterCom.MonitorOn1;
            }
            else if (this.Channel == BriteMex.Plugin.Aud.Channel.TV2)
            {
                measSettings.InterCom.MonitorOn2 = !currentMeasSettings.InterCom.MonitorOn2;
            }
            return measSettings;
        }
    }

    /// <summary>
    /// Selects a sound file by writing the string form of the given object into FileSelection. A
    /// null value would throw NullReferenceException at ToString.
    /// </summary>
    internal class SoundFileSelection : CPCommandBase<object>
    {
        internal SoundFileSelection(IAudioDevice audiometer, object change, IConfiguration config)
            : base(audiometer, change, null, config)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            return new MeasurementSettings(false)
            {
                MeasCond = { FileSelection = TheNewValue.ToString() }
            };
        }
    }

    internal class TotalWordCount : CPCommandBase<int>
    {
        internal TotalWordCount(IAudioDevice audiometer, int totalWordCount, IConfiguration config)
            : base(audiometer, totalWordCount, null, config)
        { }


        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            // Leaves the conversion of the word count to SetDeviceTotalWordCount, which also
            // receives the configuration.
            measSettings.SetDeviceTotalWordCount(TheNewValue, Config);
            return measSettings;
        }
    }

    #endregion

    #region MeasDataStore

    /// <summary>
    /// Base for commands that store results or touch measurement data. Its GetMeasurementSettings
    /// returns null, so subclasses either override Execute or supply their own
    /// GetMeasurementSettings.
    /// </summary>
    internal abstract class ChangeMeasurementData<T> : CPCommandBase<T>
    {
        internal ChangeMeasurementData(IAudioDevice audiometer, T theNewValue, IConfiguration configuration = null)
            : base(audiometer, theNewValue, null, configuration)
        {
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            return null;
        }

        /// <summary>
        /// The settings that CanExecute checks. ChangeMeasurementDataCurrrent supplies them by
        /// reading the device on every access.
        /// </summary>
        protected internal abstract IMeasurementSettings MeasurementSettings { get; }

        /// <summary>
        /// Returns true or throws, never false. When neither SignalType1 nor SignalType2 is a
        /// stimulus signal, it raises ArgumentException with the NoStimOnBothChans message, so
        /// reading CanExecute can throw.
        /// </summary>
        private static bool CheckForStimulus(IMeasurementSettings measurementSettings)
        {
            if (!MeasCondHelper.IsStimulusSignal(measurementSettings.MeasCond.SignalType1) &&
                    !MeasCondHelper.IsStimulusSignal(measurementSettings.MeasCond.SignalType2))
                throw new ArgumentException(StringResource.NoStimOnBothChans);

            return true;
        }

        protected internal override bool CanExecute
        {
            get
            {
                // The disconnected case is checked first, so the settings are not read from a
                // device that is offline.
                if (!Audiometer.Connected) return false;

                IMeasurementSettings measurementSettings = this.MeasurementSettings;

                // Each clause is false only when the mode matches and the device can store that
                // kind of data, so the whole condition refuses everything except speech with
                // CanStoreSpeechData or one of the listed tone-family modes with CanStoreToneData.
                // Example: Tone mode on a device without CanStoreToneData makes every clause true,
                // so the method returns false.
                if ((measurementSettings.MeasCond.TestMode != AudiometerTestMode.Speech ||
                    !Audiometer.DeviceCapabilities.CanStoreSpeechData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.ABR ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.ECochleography ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Tone ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.BekesyAudiogram ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Mld ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Ablb ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.DLI ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData) &&
                    (measurementSettings.MeasCond.TestMode != AudiometerTestMode.SISI ||
                    !Audiometer.DeviceCapabilities.CanStoreToneData))
                {
                    return false;
                }

                return CheckForStimulus(measurementSettings);
            }
        }

    }


    /// <summary>
    /// Makes the checked settings always the device's live settings, read fresh through
    /// GetMeasurementSettings on each property access.
    /// </summary>
    abstract class ChangeMeasurementDataCurrrent<T> : ChangeMeasurementData<T>
    {
        internal ChangeMeasurementDataCurrrent(IAudioDevice audiometer, T theNewValue, IConfiguration configuration = null)
            : base(audiometer, theNewValue, configuration)
        { }

        protected internal override IMeasurementSettings MeasurementSettings
        {
            get
            {
                IMeasurementSettings measurementSettings;
                Audiometer.GetMeasurementSettings(out measurementSettings);

                return measurementSettings;
            }
        }
    }

    /// <summary>
    /// Stores a tone point with a given status. When configured, it can store the channel 2
    /// stimulus instead of channel 1, and it keeps LastModifiedChannel in step with the channel
    /// that was stored.
    /// </summary>
    internal class StoreToneData : ChangeMeasurementDataCurrrent<TPointStatus>
    {
        /// <summary>
        /// Set per command instance; it enables the swapped channel 2 store path below.
        /// </summary>
        private readonly bool useChannel2AsStimulus;

        internal StoreToneData(IAudioDevice audiometer, TPointStatus status, IConfiguration config, bool useChannel2AsStimulus)
            : base(audiometer, status, config)
        {
            this.useChannel2AsStimulus = useChannel2AsStimulus;
        }

        protected internal override void Execute()
        {
            // Defaults to TV1; it is changed to TV2 only when the swapped path is taken.
            Channel activeChannel = Channel.TV1;
            if (CanExecute)
            {
                // All five conditions must hold: the option is on, the mode is tone, both channels
                // carry a stimulus at their current intensities, and the routing is contralateral.
                // Each access to MeasurementSettings re-reads the device.
                if (this.useChannel2AsStimulus &&
                    this.MeasurementSettings.MeasCond.IsTone &&
                    this.MeasurementSettings.MeasCond.IsChannel1StimulusSignal(this.MeasurementSettings.TonePoint.Intensity1) &&
                    this.MeasurementSettings.MeasCond.IsChannel2StimulusSignal(this.MeasurementSettings.TonePoint.Intensity2) &&
                    this.MeasurementSettings.MeasCond.IsContralateralRouting())
                {
                    activeChannel = Channel.TV2;
                    // The swap is done on copies of MeasCond and TonePoint, so the settings read
                    // from the device are not changed by Swap.
                    MeasCond measCond = new MeasCond(this.MeasurementSettings.MeasCond);
                    TonePoint tonePoint = new TonePoint(this.MeasurementSettings.TonePoint);

                    measCond.Swap();
                    tonePoint.Swap();
                    // The status is set after the swap, so it lands on the swapped tone point that
                    // is actually stored.
                    tonePoint.Status = TheNewValue;

                    Audiometer.StoreData(measCond, tonePoint);
                }
                else
                {
                    MeasurementSettings measSettingsForStore = new MeasurementSettings(this.MeasurementSettings);
                    measSettingsForStore.TonePoint.Status = TheNewValue;
                    // The routing is prepared for storing on a full copy of the current settings.
                    // Only its MeasCond and TonePoint are passed to StoreData.
                    measSettingsForStore.SetDeviceRoutingForStore(Config, false);

                    Audiometer.StoreData(measSettingsForStore.MeasCond, measSettingsForStore.TonePoint, null);
                }

                // Reads the settings again, after the store, and sends a settings object holding
                // only LastModifiedChannel when it differs from the channel just stored.
                if (this.MeasurementSettings.LastModifiedChannel != activeChannel)
                {
                    MeasurementSettings measSettings = new MeasurementSettings(false);
                    measSettings.LastModifiedChannel = activeChannel;
                    Audiometer.SetMeasurementSettings(measSettings);
                }
            }
        }
    }

    /// <summary>
    /// Stores an ABR point for the ear carried by the ABRCommand. It builds the measurement
    /// condition from the current settings with amplitude measurement and manual conditions on both
    /// channels.
    /// </summary>
    internal class StoreABRData : ChangeMeasurementDataCurrrent<ABRCommand>
    {
        internal StoreABRData(IAudioDevice audiometer, ABRCommand abrCommand, IConfiguration config)
            : base(audiometer, abrCommand, config)
        { }


        /// <summary>
        /// Reads the settings directly and calls StoreData without consulting CanExecute, unlike
        /// the StoreToneData, Sisi, DLI, speech and MLD store commands.
        /// </summary>
        protected internal override void Execute()
        {
            IMeasurementSettings currentMeasSettings;
            Audiometer.GetMeasurementSettings(out currentMeasSettings);

            MeasCond measCond = new MeasCond(currentMeasSettings.MeasCond);
            measCond.ToneMeasurementType = ToneMeasurementType.Amplitude;
            measCond.Condition1 = THICondition.Manual;
            measCond.Condition2 = THICondition.Manual;

            var TheEar = TheNewValue.Ear;
            // A Loudspeaker MEAC transducer selects SpeakerLeft; any other selection selects
            // APC20. ChangeToSide then adapts that output to the requested ear.
            var signalOutput = Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer ==
                    TransducerSelection.Loudspeaker ? TSignalOutput.SpeakerLeft : TSignalOutput.APC20;
            signalOutput = MeasCondHelper.ChangeToSide(signalOutput, TheEar);
            measCond.SignalOutput1 = signalOutput;

            if (Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer ==
                TransducerSelection.Loudspeaker)
            {
                // The transducer types of both channels are overwritten only in the loudspeaker
                // case, choosing IP20 or headphones from the configured ERA transducer. In other
                // cases the types copied from the current MeasCond are kept.
                measCond.TransType1 = measCond.TransType2 =
                    Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.ERATransducer ==
                    ERATransducer.IP20 ? TTransType.IP20 : TTransType.HEAD_PHONES;
            }

            Audiometer.StoreData(measCond, TheNewValue.TonePoint);
        }
    }

    /// <summary>
    /// Stores a SISI point, then sets the device hit and increment counts to the command's value,
    /// which the constructor fixes at zero.
    /// </summary>
    internal class StoreSisiData : ChangeMeasurementDataCurrrent<int>
    {
        internal StoreSisiData(IAudioDevice audiometer)
            : base(audiometer, 0)
        { }

        protected internal override void Execute()
        {
            if (CanExecute)
            {
                // The store comes before the counters are written, so the stored point still
                // carries the counts from before the reset.
                Audiometer.StoreData();
                MeasurementSettingsHelper.SetDeviceNoOfHits((short)TheNewValue, Audiometer);
                MeasurementSettingsHelper.SetDeviceNoOfIncrements((short)TheNewValue, Audiometer);
            }
        }
    }

    internal class StoreDLIData : ChangeMeasurementDataCurrrent<int>
    {
        internal StoreDLIData(IAudioDevice audiometer)
            : base(audiometer, 0)
        { }

        protected internal override void Execute()
        {
            if (CanExecute)
                Audiometer.StoreData();
        }
    }

    /// <summary>Stores the current speech point (the ANL screen's store button).</summary>
    internal class StoreSpeechData : ChangeMeasurementDataCurrrent<int>
    {
        internal StoreSpeechData(IAudioDevice audiometer)
            : base(audiometer, 0)
        { }

        protected internal override void Execute()
        {
            if (CanExecute)
                Audiometer.StoreSpeechData();
        }
    }

    /// <summary>
    /// Stores an MLD point, then moves the presentation mode on to the next step of its three-step
    /// cycle.
    /// </summary>
    internal class StoreMLDData : ChangeMeasurementDataCurrrent<int>
    {
        internal StoreMLDData(IAudioDevice audiometer)
            : base(audiometer, 0)
        { }

        protected internal override void Execute()
        {
            if (CanExecute)
            {
                Audiometer.StoreData();

                IMeasurementSettings currentMeasSettings;
                Audiometer.GetMeasurementSettings(out currentMeasSettings);

                MeasurementSettings measSettings = new MeasurementSettings(false);

                // The cycle is FirstSignal, then SecondSignal, then Simultaneously, then back to
                // FirstSignal. Any other mode matches no case, and the settings are sent with no
                // presentation mode assigned.
                switch (currentMeasSettings.MldPoint.MldPresentationMode)
                {
                    case MldPresentationMode.PresentationOrder_FixedSPCondition_FirstSignal: measSettings.MldPoint.MldPresentationMode = MldPresentationMode.PresentationOrder_FixedSPCondition_SecondSignal; break;
                    case MldPresentationMode.PresentationOrder_FixedSPCondition_SecondSignal: measSettings.MldPoint.MldPresentationMode = MldPresentationMode.Simultaneously_FixedSPCondition; break;
                    case MldPresentationMode.Simultaneously_FixedSPCondition: measSettings.MldPoint.MldPresentationMode = MldPresentationMode.PresentationOrder_FixedSPCondition_FirstSignal; break;
                }
                Audiometer.SetMeasurementSettings(measSettings);
            }
        }
    }

    internal class MLDDataChange : ChangeMeasurementDataCurrrent<MldPoint>
    {
        internal MLDDataChange(IAudioDevice audiometer, MldPoint mldPoint)
            : base(audiometer, mldPoint)
        { }

        /// <summary>
        /// Copies only Freq1, MldPresentationMode and Intensity1 from the given MldPoint; its other
        /// fields are not sent.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings()
        {
            MldPoint change = TheNewValue;

            return new MeasurementSettings(false)
            {
                MldPoint =
                        {
                            Freq1 = change.Freq1,
                            MldPresentationMode = change.MldPresentationMode,
                            Intensity1 = change.Intensity1
                        }
            };
        }
    }

    internal class MLDPresentationModeChange : ChangeMeasurementDataCurrrent<MldPresentationMode>
    {
        internal MLDPresentationModeChange(IAudioDevice audiometer, MldPresentationMode mldPresentationMode)
            : base(audiometer, mldPresentationMode)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            return new MeasurementSettings(false)
            {
                MldPoint =
                        {
                            MldPresentationMode = TheNewValue
                        }
            };
        }
    }

    #endregion

    #region MeasuremtSettings

    /// <summary>
    /// Applies a frequency change to both channels, with frequency-specific warble depth and rate.
    /// In MLD test mode it also resets the MLD presentation mode to the first signal.
    /// </summary>
    class FrequencyChange : CPCommandBase<MeasurementSettingsChange>
    {
        /// <summary>
        /// The test mode active when the command was created; it decides whether the MLD reset
        /// runs.
        /// </summary>
        private TM activeTM;

        internal FrequencyChange(IAudioDevice audiometer, MeasurementSettingsChange change, IConfiguration config, TM activeTM)
            : base(audiometer, change, null, config)
        {
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            return null;
        }

        protected internal override void Execute()
        {
            if (!this.CanExecute) return;

            // The frequency is set only for a connected, controllable device. The MLD reset below
            // still runs when this is skipped.
            if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanBeControlled)
            {
                SetFrequencyAndWarble(TheNewValue);
            }

            if (this.activeTM == TM.MLD)
            {
                MeasurementSettings measSettings = new MeasurementSettings(false);
                measSettings.MldPoint.MldPresentationMode=( MldPresentationMode.PresentationOrder_FixedSPCondition_FirstSignal);
                Audiometer.SetMeasurementSettings(measSettings);
            }
        }

        private void SetFrequencyAndWarble(MeasurementSettingsChange change)
        {
            IMeasurementSettings measSettings;
            Audiometer.GetMeasurementSettings(out measSettings);

            // Leaves the frequency unchanged when channel 1 is low-pass noise marked as always
            // being the stimulus.
            if (measSettings.MeasCond.SignalType1 == TSignalType.LowPassNoise &&
                measSettings.MeasCond.Ch1IsAllwaysStimulus) return;

            short oldFrequency1 = measSettings.TonePoint.Freq1;
            short newFrequency1 = Audiometer.GetNewFrequency(change);

            MeasurementSettings mSettings = new MeasurementSettings(false);
            // The same old and new frequency pair is passed for both channels, so Freq1 and Freq2
            // both end up at the device-computed new frequency.
            SetFrequencyAndWarble(mSettings, Config, oldFrequency1, newFrequency1, oldFrequency1, newFrequency1);
            Audiometer.SetMeasurementSettings(mSettings);
        }

        /// <summary>
        /// Shared entry point that fills Freq1 and Freq2 and their warble parameters on a
        /// caller-supplied settings object. It does not send anything to the device.
        /// </summary>
        internal static void SetFrequencyAndWarble(MeasurementSettings measSettings, IConfiguration config,
            short oldFrequency1, short newFrequency1, short oldFrequency2, short newFrequency2)
        {
            SetFrequencyAndWarble1(measSettings, config, oldFrequency1, newFrequency1);
            SetFrequencyAndWarble2(measSettings, config, oldFrequency2, newFrequency2);
        }

        private static void SetFrequencyAndWarble1(MeasurementSettings measSettings, IConfiguration config, short oldFrequency, short newFrequency)
        {
            measSettings.TonePoint.Freq1 = newFrequency;

            // GetNewDepthAndRate compares the old and new frequency. A null result leaves the
            // warble fields unassigned. Otherwise Int1 becomes the modulation depth as a
            // percentage and Int2 the modulation rate in tenths of a hertz.
            var freqSpecWarbleParams = config.PluginConfiguration.FrequencySpecificWarble.GetNewDepthAndRate(oldFrequency, newFrequency);
            if (freqSpecWarbleParams != null)
            {
                measSettings.MeasCond.WarbleModSize1 = freqSpecWarbleParams.Int1.TPct100();
                measSettings.MeasCond.WarbleModFreq1 = freqSpecWarbleParams.Int2.THertz10();
            }
        }

        private static void SetFrequencyAndWarble2(MeasurementSettings measSettings, IConfiguration config, short oldFrequency, short newFrequency)
        {
            measSettings.TonePoint.Freq2 = newFrequency;

            // Same as the channel 1 helper, but it writes Freq2 and the channel 2 warble fields.
            var freqSpecWarbleParams = config.PluginConfiguration.FrequencySpecificWarble.GetNewDepthAndRate(oldFrequency, newFrequency);
            if (freqSpecWarbleParams != null)
            {
                measSettings.MeasCond.WarbleModSize2 = freqSpecWarbleParams.Int1.TPct100();
                measSettings.MeasCond.WarbleModFreq2 = freqSpecWarbleParams.Int2.THertz10();
            }
        }

    }

    /// <summary>
    /// Passes the stimulus on/off change straight to the device, but only after CanExecute passes
    /// its connection, mode and stimulus checks.
    /// </summary>
    internal class StimulusOnOffChange : ChangeMeasurementDataCurrrent<MeasurementSettingsChange>
    {
        internal StimulusOnOffChange(IAudioDevice audiometer, MeasurementSettingsChange change)
            : base(audiometer, change)
        { }

        protected internal override void Execute()
        {
            if (CanExecute)
                Audiometer.ChangeMeasurementSetting(TheNewValue);
        }
    }

    /// <summary>
    /// Sends a pair of calibration values: Item1 goes to source A and Item2 to source B.
    /// </summary>
    internal class CalibrationValuesChange : CPCommandBase<Tuple<int, int>>
    {
        internal CalibrationValuesChange(IAudioDevice audiometer, Tuple<int, int> change, IConfiguration config)
            : base(audiometer, change, null, config)
        { }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);

            measSettings.SetDeviceSourceAChanged(TheNewValue.Item1);
            measSettings.SetDeviceSourceBChanged(TheNewValue.Item2);

            return measSettings;
        }
    }

    #endregion

}
