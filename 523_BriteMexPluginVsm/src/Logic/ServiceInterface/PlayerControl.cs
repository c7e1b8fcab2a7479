/*
 * Sits between the measurement configurations and a VsmSoundControl engine, turning configuration
 * and runtime-state events into engine calls and re-raising the engine's events to its own
 * listeners. GetValidatedDeviceConfiguration resolves the stored devices against the ones present
 * now, SetupPlayer builds or rebuilds the engine from that result, and TestModalitySetup then
 * loads the source, output, FFT rate and audiogram of the active test modality. Subscriptions to
 * the per-modality configuration follow currentTestModality, so AddEventHandlers and
 * RemoveEventHandlers run as a pair around every change of it. Recording standby, a silent mode
 * and a calibration mode each change how play-state events are reported. Dispose releases the
 * engine, the lazily created SparcRemDevice instances and every subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Vsm.VsmTypes;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using DSPin = BriteMex.SoundUtility.DSPin;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using SimulatorAudiogram = BriteMex.Plugin.Vsm.Data.StateStore.SimulatorAudiogram;
using IToneAudiogramCurve = BriteMex.Plugin.Shared.Vsm.Data.StateStore.IToneAudiogramCurve;
using IRuntimeState = BriteMex.Plugin.Vsm.Data.Configuration.IRuntimeState;
using IReadOnlyConfiguration = BriteMex.Plugin.Shared.Vsm.Data.Configuration.IReadOnlyConfiguration;
using IInstrumentSimulatorSetup = BriteMex.Plugin.Shared.Vsm.Data.Configuration.IInstrumentSimulatorSetup;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using NorsaVel.NoahDataTypeCodes;
using System.Threading;
using WarningEventArgs = BriteMex.Plugin.Shared.Vsm.Types.WarningEventArgs;
using BoolEventArgs = BriteMex.Plugin.Shared.Vsm.Types.BoolEventArgs;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// the service interface to the hardware play
    /// </summary>
    internal class PlayerControl : PlayerControlEventSync, IPlayerControl, Shared.Vsm.Logic.ServiceInterface.IPlayerControlBase, ISetVuData, IDSDeviceHandlerProvider, IDisposable
    {


        /// <summary>
        /// Play state reported by PlayingState while silent is set; in that mode the hardware is
        /// not driven, so this field takes the place of soundControl.State. TestModalitySetup
        /// resets it to StoppedState.
        /// </summary>
        private PlayState localPlayState = PlayState.StoppedState;

        /// <summary>
        /// Left and right engine volumes saved by EnterCalibrationMode and written back by
        /// ExitCalibrationMode, so calibration can run at its own levels without losing the user's
        /// settings.
        /// </summary>
        private Volume volumeMemory = new Volume();


        /// <summary>
        /// Created on first request by GetDSDeviceHandler for the three non-Dragonfly device types
        /// and disposed in Dispose; repeated requests get this same instance.
        /// </summary>
        private SparcRemDevice sparcREMDevice;
        /// <summary>
        /// Like sparcREMDevice, but built with the constructor flag set to true and handed out for
        /// the three Dragonfly device types.
        /// </summary>
        private SparcRemDevice dragonflyREMDevice;

        /// <summary>
        /// File input attenuation saved on entering calibration mode, which sets the attenuation to
        /// 0.0 while calibrating; ExitCalibrationMode restores it.
        /// </summary>
        private double inputAttenuationMemory;

        /// <summary>
        /// True between StartCalibration and StopCalibration; PlayCalibrationSound,
        /// StopCalibrationSound and StopCalibration return early while it is false.
        /// </summary>
        private bool calibration;

        /// <summary>
        /// Reentrancy guard for soundControl_PlayStateChanged: 0 when no dispatch is running, 1
        /// while one is. It is switched with Interlocked.Exchange, so only the caller that flips it
        /// from 0 does the dispatching.
        /// </summary>
        private int inPlayStateChanged;

        /// <summary>
        /// When set, Play leaves the engine alone and only stores the requested state and raises
        /// the matching event. It is set for the CalibrationSpeech source in Speech and for
        /// EnvironmentCalibration.
        /// </summary>
        private bool silent;

        /// <summary>
        /// Ear chosen in StartCalibration; CalibrationVolume reads and writes the volume of this
        /// ear, or of both ears for LeftAndRight.
        /// </summary>
        private EarStates calibrationEar = EarStates.None;

        /// <summary>
        /// The sound engine; null until SetupPlayer and again after Dispose, which is why most
        /// members check it first and PlayerIsSetup reports on it.
        /// </summary>
        private VsmSoundControl soundControl;
        private IReadOnlyConfiguration readOnlyConfiguration;
        private PersistedConfiguration configuration;
        private IRuntimeState runtimeState;
        private HlsMeasurement hlsConfig;
        private HisMeasurement hisConfig;
        private HisView hisView;
        private SpeechMappingMeasurement speechConfig;
        private VsmMeasurement vsmConfig;
        /// <summary>
        /// Modality whose configuration events are currently subscribed. It is first taken in
        /// SetupPlayer and then only changed by HandleTestmodalityChange, and RemoveEventHandlers
        /// relies on it still holding the value AddEventHandlers used.
        /// </summary>
        private TestModality currentTestModality;
        private IAudiogramCurveSetPair hlsAudiogram;
        private IAudiogramCurveSetPair hisAudiogram;
        private ISetLiveFftData liveFftInterface;
        private ISetVuData outputVuInterface;

        // frequencies at which the simulator audiogram curves are created
        private static int[] requiredFrequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// Stores the shared configuration objects and registers this instance with the Hls, His
        /// and speech-mapping configurations as their CD content source and CdContentChanged
        /// listener; Dispose undoes exactly these hooks. The engine itself is not created here,
        /// SetupPlayer does that.
        /// </summary>
        internal PlayerControl(IReadOnlyConfiguration readOnlyConfiguration,
            PersistedConfiguration configuration,
            IRuntimeState runtimeState,
            HlsMeasurement hlsConfig,
            HisMeasurement hisConfig,
            HisView hisView,
            SpeechMappingMeasurement speechConfig,
            VsmMeasurement vsmConfig,
            IAudiogramCurveSetPair hlsAudiogram,
            IAudiogramCurveSetPair hisAudiogram,
            ISetLiveFftData liveFftInterface,
            ISetVuData outputVuInterface)
        {
            this.readOnlyConfiguration = readOnlyConfiguration;
            this.configuration = configuration;
            this.runtimeState = runtimeState;
            this.hlsConfig = hlsConfig;
            this.hisConfig = hisConfig;
            this.hisView = hisView;
            this.speechConfig = speechConfig;
            this.vsmConfig = vsmConfig;
            this.hlsAudiogram = hlsAudiogram;
            this.hisAudiogram = hisAudiogram;
            this.liveFftInterface = liveFftInterface;
            this.outputVuInterface = outputVuInterface;
            hlsConfig.GetCdContentMethod = this.GetCdContent;
            hlsConfig.CdContentChanged += config_CdContentChanged;
            hisConfig.GetCdContentMethod = this.GetCdContent;
            hisConfig.CdContentChanged += config_CdContentChanged;
            speechConfig.GetCdContentMethod = this.GetCdContent;
            speechConfig.CdContentChanged += config_CdContentChanged;
        }

        #region INotifier Members

        /// <summary>
        /// Raised from vsmConfig_CurrentVolumeChanged after the engine is updated, and raised even
        /// when no engine exists or single-speaker output ignores the new value.
        /// </summary>
        public event EventHandler<EventArgs<Volume>> CurrentVolumeChanged;

        /// <summary>
        /// Re-raised from vsmConfig_SingleSpeakerVolumeChanged in every case, whether or not the
        /// engine took the value.
        /// </summary>
        public event EventHandler<EventArgs<double>> SingleSpeakerVolumeChanged;

        public event EventHandler<EventArgs<double>> MicrophoneSensitivityChanged;

        /// <summary>
        /// Carries true whenever the engine reports any simulation mode other than None.
        /// </summary>
        public event EventHandler<EventArgs<bool>> SimulationModeChanged;

        public event EventHandler<EventArgs<bool>> TalkOverStateChanged;

        public event EventHandler<EventArgs<bool>> RepeatPlayingChanged;

        /// <summary>
        /// Raised only when an engine exists; the drive change is applied to the engine first.
        /// </summary>
        public event EventHandler<EventArgs<char>> CurrentCdDriveChanged;

        #endregion

        /// <summary>
        /// Raised at the end of SetupPlayer and of ExitCalibrationMode, the two points where the
        /// engine's source setup has to be rebuilt for the active modality.
        /// </summary>
        public event EventHandler TestModalitySetupRequired;


        /// <summary>
        /// Event fired when the <see cref="SoundSource"/> is changed.
        /// </summary>
        /// <seealso cref="IPlayerControl.SoundSource"/>
        public event EventHandler<EventArgs<SoundSource>> SoundSourceSelectionChanged;

        public event DataReadyEventHandler DataReady;

        /// <summary>
        /// Raised after Hls or His FFT settings change, whether or not an engine exists.
        /// </summary>
        public event EventHandler FftSettinggsChanged;

        /// <summary>
        /// Carries warnings from the engine and the messages of exceptions thrown while queued
        /// play-state reports are dispatched.
        /// </summary>
        public event WarningEventHandler Warning;

        #region IPlayerControl Members

        /// <summary>
        /// Builds a DeviceConfiguration from the stored device choice, matched against the devices
        /// present now. Any configured speaker, headphone or microphone that cannot be found makes
        /// the whole result null, and so does a result with no device at all, so a non-null value
        /// names only devices found in the current enumeration. When the render list is null the
        /// speaker and headphone entries are skipped rather than failing.
        /// </summary>
        public DeviceConfiguration GetValidatedDeviceConfiguration()
        {
            DeviceConfiguration retVal = new DeviceConfiguration(this);
            DSDevice specifiedDevice = null;
            List<DSDevice> renderDevices = GetRenderDevices();
            if (renderDevices != null)
            {
                if (configuration.Devices != null && configuration.Devices.SpeakerDevice != null)
                {
                    // The stored object only describes the device; the live entry from the
                    // enumeration is used, and the stored channel selection is copied onto it.
                    specifiedDevice = DSDev.GetRenderDevice(renderDevices, configuration.Devices.SpeakerDevice);
                    if (specifiedDevice != null)
                    {
                        specifiedDevice.SelectedSpeakerChannels = configuration.Devices.SpeakerDevice.SelectedSpeakerChannels;
                        retVal.SpeakerDevice = specifiedDevice;
                    }
                    else
                        return null;
                }
                if (configuration.Devices != null && configuration.Devices.HeadphoneDevice != null)
                {
                    specifiedDevice = DSDev.GetRenderDevice(renderDevices, configuration.Devices.HeadphoneDevice);
                    if (specifiedDevice != null)
                    {
                        // When the headphone resolves to the same device as the speaker, a clone
                        // is taken so the headphone's channel selection below is set on its own
                        // object instead of on the one already held as SpeakerDevice.
                        if (DSDev.CompareDevices(retVal.SpeakerDevice, specifiedDevice, true))
                        {
                            specifiedDevice = specifiedDevice.Clone();
                        }
                        specifiedDevice.SelectedSpeakerChannels = configuration.Devices.HeadphoneDevice.SelectedSpeakerChannels;
                        retVal.HeadphoneDevice = specifiedDevice;
                    }
                    else
                        return null;
                }
            }
            // Capture devices go through GetCaptureDevice, which also accepts a device identified
            // by sub-name and pin index.
            List<DSDevice> captureDevices = GetCaptureDevices();
            if (captureDevices != null && configuration.Devices != null && configuration.Devices.MicrophoneDevice != null)
            {
                DSDevice microphoneDevice = GetCaptureDevice(captureDevices, configuration.Devices.MicrophoneDevice);
                if (microphoneDevice == null)
                    return null;
                retVal.MicrophoneDevice = microphoneDevice;
            }
            if (configuration.Devices != null)
            {
                retVal.SingleSpeaker = configuration.Devices.SingleSpeaker;
            }
            if (retVal.HeadphoneDevice == null && retVal.MicrophoneDevice == null
                && retVal.MicrophonePin == null && retVal.SpeakerDevice == null)
                return null;	// no usefull configuration given, not going to open the the player library for that
            return retVal;
        }

        /// <summary>
        /// Linear search for the first device whose FriendlyNameExtended equals the given text
        /// exactly; null when nothing matches or the list is empty.
        /// </summary>
        private DSDevice GetByName(List<DSDevice> deviceList, String friendlyNameExtended)
        {
            foreach (DSDevice device in deviceList)
            {
                if (device.FriendlyNameExtended == friendlyNameExtended)
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a stored capture device in two passes. An exact FriendlyNameExtended match
        /// wins; otherwise a device whose DeviceSubName equals the stored FriendlyNameExtended and
        /// whose CapturePinIndex is the same is taken. A stored name "X" with pin 2 matches a
        /// listed device with sub-name "X" and pin 2, but not one with pin 1. Null when neither
        /// pass matches.
        /// </summary>
        public DSDevice GetCaptureDevice(List<DSDevice> deviceList, DSDevice captureDevice)
        {
            DSDevice returnDevice = GetByName(deviceList, captureDevice.FriendlyNameExtended);
            if (returnDevice != null)
                return returnDevice;
            foreach (DSDevice device in deviceList)
            {
                if (device.DeviceSubName == captureDevice.FriendlyNameExtended && device.CapturePinIndex == captureDevice.CapturePinIndex)
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// Order-independent comparison of two device lists by FriendlyName that counts duplicates:
        /// [A, B, A] equals [A, A, B], but [A, A] differs from [A, B]. Both null is equal, one null
        /// is not. Clones are worked on so the callers' lists are left intact.
        /// </summary>
        static private bool CompareDeviceLists(ArrayList list1, ArrayList list2)
        {
            if (list1 == null && list2 == null)
                return true;
            if (list1 == null || list2 == null)
                return false;
            if (list1.Count != list2.Count)
                return false;
            ArrayList newList1 = (ArrayList)list1.Clone();
            ArrayList newList2 = (ArrayList)list2.Clone();
            // Each pass takes the first left item, removes one name-equal item from the right copy
            // and then the item itself, so both copies shrink by one; a left item with no partner
            // ends the comparison as unequal.
            while (newList1.Count > 0 || newList2.Count > 0)
            {
                if (newList1.Count == 0)
                    return false;
                if (newList2.Count == 0)
                    return false;
                object item = newList1[0];
                if (ContainsAndRemove(newList2, (DSDevice)item))
                {
                    newList1.Remove(item);
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the first device with the same FriendlyName. Returning straight after Remove
        /// keeps the foreach from moving on over the changed list, which would throw.
        /// </summary>
        static private bool ContainsAndRemove(ArrayList list, DSDevice item)
        {
            foreach (DSDevice device in list)
            {
                if (device.FriendlyName == item.FriendlyName)
                {
                    list.Remove(device);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike CompareDeviceLists this is order-sensitive: pin n of one list is compared with
        /// pin n of the other by FriendlyName, using String.Compare, which is case-sensitive and
        /// culture-aware.
        /// </summary>
        static private bool CompareDeviceInputs(List<DSPin> list1, List<DSPin> list2)
        {
            // Check for null list
            if (list1 == null && list2 == null)
                return true;
            if (list1 == null || list2 == null)
                return false;
            // Check for different lengths
            if (list1.Count != list2.Count)
                return false;
            for (int n = 0; n < list1.Count; n++)
            {
                if (String.Compare(list1[n].FriendlyName, list2[n].FriendlyName) != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the engine for the given devices and loads it with the stored settings. On the
        /// first call it also subscribes to the vsmConfig and runtimeState events and to the
        /// current modality's configuration; later calls only dispose the old engine, since those
        /// subscriptions survive and adding them again would run every handler twice.
        /// </summary>
        public void SetupPlayer(DeviceConfiguration deviceConfiguration)
        {
            if (soundControl != null)
            {
                soundControl.Dispose();
                soundControl = null;
            }
            else
            {
                vsmConfig.CurrentVolumeChanged += vsmConfig_CurrentVolumeChanged;
                vsmConfig.SingleSpeakerVolumeChanged += this.vsmConfig_SingleSpeakerVolumeChanged;
                vsmConfig.MicrophoneSensitivityChanged += this.vsmConfig_MicrophoneSensitivityChanged;
                vsmConfig.CurrentCdDriveChanged += this.vsmConfig_CurrentCdDriveChanged;
                vsmConfig.SimulationDelayChanged += this.vsmConfig_SimulationDelayChanged;
                vsmConfig.LiveDelayChanged += this.vsmConfig_LiveDelayChanged;
                vsmConfig.ThroughputDelayChanged += this.vsmConfig_ThroughputDelayChanged;
                vsmConfig.FftAdjustChanged += this.vsmConfig_FftAdjustChanged;
                vsmConfig.VuAdjustChanged += this.vsmConfig_VuAdjustChanged;
                vsmConfig.ControlUnusedMixerLinesChanged += this.vsmConfig_ControlUnusedMixerLinesChanged;
                vsmConfig.ClientChanged += this.vsmConfig_ClientChanged;
                vsmConfig.SoundAttenuationChangedCd += this.vsmConfig_SoundAttenuationCdChanged; ;
                // Retrieve current testmodality
                currentTestModality = runtimeState.CurrentTestModality;
                // Must follow the assignment of currentTestModality, which decides which
                // configuration gets the handlers.
                AddEventHandlers();
                runtimeState.TestModalityChanged += this.runtimeState_TestModalityChanged;
                runtimeState.EarSelectionChanged += this.runtimeState_EarSelectionChanged;
            }
            // The engine reports warnings through soundControl_Warning, which re-raises them as
            // this object's Warning event.
            soundControl = new VsmSoundControl(deviceConfiguration, readOnlyConfiguration.DebugValidation, this.soundControl_Warning);
            soundControl.SimulatorFullScale = readOnlyConfiguration.Calibration.FullScaleLevelRMS;
            soundControl.InputAttenuationCd = vsmConfig.SoundAttenuationCd;
            // One offset for each output and ear, taken from the stored calibration. The checks
            // below may then mark a calibration as invalid, but the offsets already set stay in
            // the engine.
            soundControl.SetCalibrationOffset(OutputSelection.Headphone, EarStates.Left, configuration.HeadphoneCalibration[EarStates.Left].CalibrationOffset);
            soundControl.SetCalibrationOffset(OutputSelection.Headphone, EarStates.Right, configuration.HeadphoneCalibration[EarStates.Right].CalibrationOffset);
            soundControl.SetCalibrationOffset(OutputSelection.Speaker, EarStates.Left, configuration.SpeakerCalibration[EarStates.Left].CalibrationOffset);
            soundControl.SetCalibrationOffset(OutputSelection.Speaker, EarStates.Right, configuration.SpeakerCalibration[EarStates.Right].CalibrationOffset);
            // Setup the currentEarSelection
            soundControl.SimulationEarSelection = runtimeState.CurrentEarSelection;
            soundControl.SimulationDelay = vsmConfig.AdvancedSettings.SimulationDelay;
            soundControl.ThroughputDelay = vsmConfig.AdvancedSettings.ThroughputDelay;
            soundControl.LiveFftInterface = this.liveFftInterface;
            soundControl.FftAdjust = vsmConfig.AdvancedSettings.FftAdjust;
            soundControl.SelectDrive(vsmConfig.CurrentCdDrive);
            soundControl.InputVuInterface = this;
            soundControl.OutputVuInterface = this.outputVuInterface;
            soundControl.VuAdjust = vsmConfig.AdvancedSettings.VuAdjust;
            soundControl.ControlUnusedMixerLines = vsmConfig.AdvancedSettings.ControlUnusedMixerLines;
            // Calibration becomes invalid when the selected device's name differs from the stored
            // one, so a different device is never used with old offsets. A device missing from the
            // new configuration also counts as a change.
            if (configuration.Devices == null || configuration.Devices.HeadphoneDevice == null || deviceConfiguration.HeadphoneDevice == null || configuration.Devices.HeadphoneDevice.FriendlyName != deviceConfiguration.HeadphoneDevice.FriendlyName)
            {
                configuration.HeadphoneCalibration.IsCalibrated = false;
            }
            if (configuration.Devices == null || configuration.Devices.SpeakerDevice == null || deviceConfiguration.SpeakerDevice == null || configuration.Devices.SpeakerDevice.FriendlyName != deviceConfiguration.SpeakerDevice.FriendlyName)
            {
                configuration.SpeakerCalibration.IsCalibrated = false;
            }
            // Prepare for availability query before first test (as can be reached by the ISetupControl)
            configuration.Devices = deviceConfiguration;
            // The calibration checks above read the previous Devices, so they must stay before the
            // assignment just made; the device lists here come from a fresh enumeration.
            configuration.RenderDevices = GetRenderDevices();
            configuration.CaptureDevices = GetCaptureDevices();
            // Hooked on every call, because each call creates a new engine.
            soundControl.PlayStateChanged += this.soundControl_PlayStateChanged;
            soundControl.TalkOverStateChanged += this.soundControl_TalkOverStateChanged;
            soundControl.SimulationModeChanged += this.soundControl_SimulationModeChanged;
            soundControl.RepeatPlayingChanged += this.soundControl_RepeatPlayingChanged;
            soundControl.CdIsPresentChanged += this.soundControl_CdIsPresentChanged;
            soundControl.RemainingTimeChanged += this.soundControl_RemainingTimeChanged;
            soundControl.PlayingAutoStopped += this.soundControl_PlayingAutoStopped;
            // IsSingleSpeaker already sees the new Devices assigned above. With a single speaker
            // and speaker output both channels get SingleSpeakerVolume, e.g. 0.5 on left and
            // right; otherwise the stored left and right volumes are used.
            soundControl.CurrentVolume.LeftVolume = IsSingleSpeaker() ? vsmConfig.SingleSpeakerVolume : vsmConfig.CurrentVolume.LeftVolume;
            soundControl.CurrentVolume.RightVolume = IsSingleSpeaker() ? vsmConfig.SingleSpeakerVolume : vsmConfig.CurrentVolume.RightVolume;
            soundControl.MicrophoneLevel = vsmConfig.MicrophoneSensitivity;
            // Raised before SetOutputSelection, so the output selector set below is the one that
            // remains afterwards.
            if (TestModalitySetupRequired != null)
            {
                TestModalitySetupRequired(this, EventArgs.Empty);
            }
            // setup output
            SetOutputSelection(runtimeState.CurrentTestModality);
        }

        /// <summary>
        /// Write-only; ignored until the player is set up, and TestModalitySetup overwrites it for
        /// Hls and His.
        /// </summary>
        public bool SimulatedFft
        {
            set
            {
                if (soundControl != null)
                {
                    soundControl.SimulatedFft = value;
                }
            }
        }

        public bool PlayerIsSetup
        {
            get { return soundControl != null; }
        }

        /// <summary>
        /// Both device lists come from a fresh enumeration on each call.
        /// </summary>
        public List<DSDevice> GetRenderDevices()
        {
            return SoundControlBase.GetDeviceList(SoundControlBase.DeviceType.Render);
        }

        public List<DSDevice> GetCaptureDevices()
        {
            return SoundControlBase.GetDeviceList(SoundControlBase.DeviceType.Capture);
        }

        /// <summary>
        /// Starts, stops or pauses playback. A recording in progress is stopped first, and the
        /// engine and runtime state are switched to Playing mode. While silent the engine is left
        /// alone: the requested state is stored in localPlayState and pushed through the usual
        /// play-state dispatch, so listeners still see the transition. Without an engine it throws.
        /// </summary>
        public void Play(PlayState newState)
        {
            if (soundControl == null)
            {
                throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strPlayerNotSetup"));
            }
            if (soundControl.CurrentRecordMode == RecordMode.Recording && soundControl.State != PlayState.StoppedState)
            {
                soundControl.Stop();
            }
            soundControl.CurrentRecordMode = RecordMode.Playing;
            runtimeState.RecordMode = RecordMode.Playing;
            if (silent)
            {
                localPlayState = newState;
                soundControl_PlayStateChanged(this, new PlayStateEventArgs(newState));
                return;
            }

            switch (newState)
            {
                case PlayState.PlayingState:
                    soundControl.Calibrating = false;
                    soundControl.Play();
                    break;
                case PlayState.StoppedState:
                    soundControl.Stop();
                    // With the Recording source a stop is turned into record standby: the engine
                    // pauses with FFT and VU running, and RecordEvent delivers the next Paused
                    // report as a Stopped record-state event.
                    if (SoundSourceSelection(runtimeState.CurrentTestModality) == Shared.Vsm.Logic.SoundControl.SoundSource.Recording)
                    {
                        RecordStandBy(true, RecordMode.Recording);
                    }
                    break;
                case PlayState.PausedState:
                    soundControl.Pause();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports Stopped while no engine exists or while the engine is in Recording mode, so a
        /// recording does not show up as playing; while silent it returns the stored state instead
        /// of asking the engine.
        /// </summary>
        public PlayState PlayingState
        {
            get
            {
                if (soundControl == null)
                {
                    return PlayState.StoppedState;
                }
                if (soundControl.CurrentRecordMode == RecordMode.Recording)
                    return PlayState.StoppedState;
                if (silent)
                    return localPlayState;
                return soundControl.State;
            }
        }

        /// <summary>
        /// Mirror of PlayingState: Stopped without an engine or in Playing mode, otherwise the
        /// engine's own state.
        /// </summary>
        public PlayState RecordingState
        {
            get
            {
                if (soundControl == null)
                {
                    return PlayState.StoppedState;
                }
                if (soundControl.CurrentRecordMode == RecordMode.Playing)
                    return PlayState.StoppedState;
                return soundControl.State;
            }
        }

        /// <summary>
        /// Starts or stops recording, and throws unless an engine exists and the active modality's
        /// source is Recording. A running playback is stopped first, then the engine and runtime
        /// state are switched to Recording mode. Stopping a recording does not stop the engine
        /// outright but puts it back into record standby.
        /// </summary>
        public void Record(PlayState newState)
        {
            if (soundControl == null)
            {
                throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strPlayerNotSetup"));
            }
            if (SoundSourceSelection(runtimeState.CurrentTestModality) != Shared.Vsm.Logic.SoundControl.SoundSource.Recording)
            {
                throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strOnlyAllowedInRecording"));
            }
            if (soundControl.CurrentRecordMode != RecordMode.Recording && soundControl.State != PlayState.StoppedState)
            {
                soundControl.Stop();
            }
            soundControl.CurrentRecordMode = RecordMode.Recording;
            runtimeState.RecordMode = RecordMode.Recording;

            // Other states such as PausedState make no engine call, though the mode switch above
            // has already happened.
            switch (newState)
            {
                case PlayState.PlayingState:
                    soundControl.Play();
                    break;
                case PlayState.StoppedState:
                    if (SoundSourceSelection(runtimeState.CurrentTestModality) == Shared.Vsm.Logic.SoundControl.SoundSource.Recording)
                    {
                        RecordStandBy(true, RecordMode.Recording);
                    }
                    else
                        soundControl.Stop();
                    break;
            }
        }

        /// <summary>
        /// Pauses the engine with FFT and VU generation switched on, so analysis keeps running
        /// while nothing is recorded. sendEvent and eventReceiver tell RecordEvent whether the next
        /// Paused report becomes a one-time Stopped event and whether record-state or play-state
        /// listeners get it. recordStandBy makes RecordEvent drop Stopped reports and keeps
        /// GenerateFftAndVu(false) from turning analysis off.
        /// </summary>
        private void RecordStandBy(bool sendEvent, RecordMode eventReceiver)
        {
            this.eventReceiver = eventReceiver;
            this.sendEvent = sendEvent;
            soundControl.CurrentRecordMode = Shared.Vsm.Types.RecordMode.Recording;
            runtimeState.RecordMode = Shared.Vsm.Types.RecordMode.Recording;
            soundControl.Pause();
            soundControl.GenerateFftAndVu(true);
            recordStandBy = true;
        }

        private void OnPlayStateChanged(PlayStateEventArgs e)
        {
            PlayStateChanged(this, e);
        }

        private void OnRecordStateChanged(PlayStateEventArgs e)
        {
            RecordStateChanged(this, e);
        }


        /// <summary>
        /// Signature used by RecordEvent to marshal RecordStandBy onto the syncObject's thread.
        /// </summary>
        public delegate void DelegateRecordStandBy(bool sendEvent, RecordMode eventReceiver);

        /// <summary>
        /// Routes a play-state report while the Recording source is active. Paused in Playing mode
        /// passes straight to play-state listeners; in Recording mode it is delivered, as Stopped,
        /// only when sendEvent is set, and sendEvent is cleared so this happens once. Stopped
        /// outside standby puts the engine back into standby. Every other state ends standby and
        /// goes to record or play listeners by the current mode.
        /// </summary>
        private void RecordEvent(PlayStateEventArgs e)
        {
            if (e.NewState == PlayState.PausedState)
            {
                if (soundControl.CurrentRecordMode == RecordMode.Playing)
                {
                    OnPlayStateChanged(e);
                    return;
                }
                if (sendEvent)
                {
                    sendEvent = false;
                    e = new PlayStateEventArgs(PlayState.StoppedState);
                    if (eventReceiver == RecordMode.Recording)
                    {
                        OnRecordStateChanged(e);
                    }
                    else
                    {
                        OnPlayStateChanged(e);
                    }
                }
            }
            else if (e.NewState == PlayState.StoppedState)
            {
                // Already in standby, so a Stopped report is dropped instead of entering standby
                // again.
                if (recordStandBy)
                {
                    return;
                }
                // Standby is entered on the thread behind syncObject; Invoke blocks until that
                // call has run. With no syncObject the Stopped report is passed on unchanged and
                // no standby follows.
                if (syncObject != null)
                {
                    if (syncObject.InvokeRequired)
                    {
                        // The current record mode decides who gets the Stopped event when the
                        // following Paused report arrives.
                        syncObject.Invoke(new DelegateRecordStandBy(RecordStandBy), new object[] { true, soundControl.CurrentRecordMode });
                    }
                    else
                        RecordStandBy(true, soundControl.CurrentRecordMode);
                }
                else
                    OnPlayStateChanged(e);
            }
            else
            {
                // A playing state ends standby, so later Stopped reports are handled again and
                // GenerateFftAndVu(false) takes effect.
                recordStandBy = false;
                if (soundControl.CurrentRecordMode == RecordMode.Recording)
                {
                    OnRecordStateChanged(e);
                }
                else
                    OnPlayStateChanged(e);
            }
        }

        public bool RecordingExists
        {
            get
            {
                return soundControl != null && soundControl.RecordingExists;
            }
        }

        /// <summary>
        /// Within this class the sync object is read only by RecordEvent; SupplySyncObject below
        /// leaves it as set through this property.
        /// </summary>
        public override ISynchronizeInvoke SyncObject
        {
            get
            {
                return syncObject;
            }
            set
            {
                syncObject = value;
            }
        }

        public override void SupplySyncObject()
        {
        }

        /// <summary>
        /// Throws when no engine exists; otherwise passes the talk-over switch to the engine, whose
        /// state change comes back through TalkOverStateChanged.
        /// </summary>
        public void TalkOver(Boolean on)
        {
            if (soundControl == null)
            {
                throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strPlayerNotSetup"));
            }
            soundControl.TalkOver(on);
        }

        /// <summary>
        /// True when the engine is in any simulation mode. Turning it on picks the mode from the
        /// active modality: Hls gets AutomaticSimulation, His gets ManualSimulation, and any other
        /// modality throws UnsupportedTestModalityException; turning it off sets None. Setting
        /// without an engine throws.
        /// </summary>
        public Boolean Simulation
        {
            get
            {
                if (soundControl == null)
                {
                    return false;
                }
                return soundControl.CurrentSimulationMode != BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.None;
            }
            set
            {
                if (soundControl == null)
                {
                    throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strPlayerNotSetup"));
                }
                if (value)
                {
                    switch (runtimeState.CurrentTestModality)
                    {
                        case BriteMex.Plugin.Vsm.VsmTypes.TestModality.Hls:
                            soundControl.CurrentSimulationMode = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.AutomaticSimulation;
                            break;
                        case BriteMex.Plugin.Vsm.VsmTypes.TestModality.His:
                            soundControl.CurrentSimulationMode = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.ManualSimulation;
                            break;
                        default:
                            throw new UnsupportedTestModalityException();
                    }
                }
                else
                {
                    soundControl.CurrentSimulationMode = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.None;
                }
            }
        }

        /// <summary>
        /// Reads false without an engine; setting without one throws. TestModalitySetup resets it
        /// to false on each modality setup.
        /// </summary>
        public Boolean RepeatPlaying
        {
            get
            {
                if (soundControl == null)
                {
                    return false;
                }
                return soundControl.RepeatPlaying;
            }
            set
            {
                if (soundControl == null)
                {
                    throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strPlayerNotSetup"));
                }
                soundControl.RepeatPlaying = value;
            }
        }

        /// <summary>
        /// Comes from the stored configuration, not from the engine, so it keeps the user's values
        /// during calibration, when the engine runs at calibration levels.
        /// </summary>
        public Volume CurrentVolume
        {
            get
            {
                return vsmConfig.CurrentVolume;
            }
        }

        /// <summary>
        /// Stored in vsmConfig; it reaches the engine only through
        /// vsmConfig_SingleSpeakerVolumeChanged, which applies it while IsSingleSpeaker holds.
        /// </summary>
        public double SingleSpeakerVolume
        {
            get
            {
                return vsmConfig.SingleSpeakerVolume;
            }
            set
            {
                vsmConfig.SingleSpeakerVolume = value;
            }
        }

        /// <summary>
        /// Read straight from the engine, so it needs SetupPlayer to have run.
        /// </summary>
        public bool SingleSpeaker
        {
            get
            {
                return soundControl.SingleSpeaker;
            }
        }

        /// <summary>
        /// Stored in vsmConfig; vsmConfig_MicrophoneSensitivityChanged passes changes on to the
        /// engine.
        /// </summary>
        public double MicrophoneLevel
        {
            get
            {
                return vsmConfig.MicrophoneSensitivity;
            }
            set
            {
                vsmConfig.MicrophoneSensitivity = value;
            }
        }

        /// <summary>
        /// Source chosen in the given modality's configuration; modalities without one report
        /// SelectedFile.
        /// </summary>
        private SoundSource SoundSourceSelection(TestModality testModality)
        {
            SoundSource retVal = SoundSource.SelectedFile;
            switch (testModality)
            {
                case TestModality.Hls:
                    retVal = hlsConfig.SoundSourceSelection;
                    break;
                case TestModality.His:
                    retVal = hisConfig.SoundSourceSelection;
                    break;
                case TestModality.Speech:
                    retVal = speechConfig.SoundSourceSelection;
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Output chosen in the given modality's configuration; modalities without one report
        /// Speaker, which lets IsSingleSpeaker hold for them on a single-speaker device.
        /// </summary>
        private OutputSelection OutputDestination(TestModality testModality)
        {
            OutputSelection retVal = OutputSelection.Speaker;
            switch (testModality)
            {
                case TestModality.Hls:
                    retVal = hlsConfig.OutputDestination;
                    break;
                case TestModality.His:
                    retVal = hisConfig.OutputDestination;
                    break;
                case TestModality.Speech:
                    retVal = speechConfig.OutputDestination;
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>  
        /// Gets the cdcontent
        /// </summary>
        public ICdContent CdContent
        {
            // Null until the player is set up; each read asks the engine again.
            get
            {
                if (soundControl != null)
                    return soundControl.GetCDContent();

                return null;
            }
        }

        /// <summary>
        /// Method form of CdContent, installed by the constructor as GetCdContentMethod on the
        /// three measurement configurations.
        /// </summary>
        public ICdContent GetCdContent()
        {
            return CdContent;
        }

        public char[] AvailableCdDrives()
        {
            return VsmSoundControl.AvailableCDDrives();
        }

        /// <summary>
        /// Runs once: the disposed flag makes later calls do nothing. The recording is deleted
        /// before the engine is disposed, both SparcRemDevice instances are released, and the
        /// subscriptions made in the constructor, SetupPlayer and AddEventHandlers are removed.
        /// RemoveEventHandlers relies on currentTestModality, so it runs before the references are
        /// cleared. Removing handlers that SetupPlayer never added does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposing = true;
                disposed = true; // one timer only
                if (soundControl != null)
                {
                    soundControl.DeleteRecording();
                    soundControl.Dispose();
                }
                soundControl = null;
                if (sparcREMDevice != null)
                {
                    sparcREMDevice.Dispose();
                    sparcREMDevice = null;
                }
                if (dragonflyREMDevice != null)
                {
                    dragonflyREMDevice.Dispose();
                    dragonflyREMDevice = null;
                }
                hlsConfig.GetCdContentMethod = null;
                hlsConfig.CdContentChanged -= config_CdContentChanged;
                hisConfig.GetCdContentMethod = null;
                hisConfig.CdContentChanged -= config_CdContentChanged;
                speechConfig.GetCdContentMethod = null;
                speechConfig.CdContentChanged -= config_CdContentChanged;
                RemoveEventHandlers();
                vsmConfig.CurrentVolumeChanged -= vsmConfig_CurrentVolumeChanged;
                vsmConfig.SingleSpeakerVolumeChanged -= this.vsmConfig_SingleSpeakerVolumeChanged;
                vsmConfig.MicrophoneSensitivityChanged -= this.vsmConfig_MicrophoneSensitivityChanged;
                vsmConfig.CurrentCdDriveChanged -= this.vsmConfig_CurrentCdDriveChanged;
                vsmConfig.SimulationDelayChanged -= this.vsmConfig_SimulationDelayChanged;
                vsmConfig.LiveDelayChanged -= this.vsmConfig_LiveDelayChanged;
                vsmConfig.ThroughputDelayChanged -= this.vsmConfig_ThroughputDelayChanged;
                vsmConfig.FftAdjustChanged -= this.vsmConfig_FftAdjustChanged;
                vsmConfig.VuAdjustChanged -= this.vsmConfig_VuAdjustChanged;
                vsmConfig.ControlUnusedMixerLinesChanged -= this.vsmConfig_ControlUnusedMixerLinesChanged;
                vsmConfig.ClientChanged -= this.vsmConfig_ClientChanged;
                vsmConfig.SoundAttenuationChangedCd -= this.vsmConfig_SoundAttenuationCdChanged;
                runtimeState.TestModalityChanged -= this.runtimeState_TestModalityChanged;
                runtimeState.EarSelectionChanged -= this.runtimeState_EarSelectionChanged;

                configuration = null;
                runtimeState = null;
                hlsConfig = null;
                hisConfig = null;
                speechConfig = null;
                vsmConfig = null;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Exposes the disposing flag to the base class; it stays true once Dispose has begun.
        /// </summary>
        internal override Boolean Disposing
        {
            get { return disposing; }
        }

        #endregion

        #region ISetVuData Members

        /// <summary>
        /// SetupPlayer registers this object as the engine's InputVuInterface, so input VU data
        /// arrives here and is re-raised as VuDataChanged; output VU data goes straight to
        /// outputVuInterface.
        /// </summary>
        public void UpdateVuData(VuData vuData)
        {
            VuDataChanged(this, new VuEventArgs(vuData));
        }

        #endregion

        /// <summary>
        /// Hands out one SparcRemDevice per device family, created on first request: the three
        /// plain types share one instance built with false, the three Dragonfly types share another
        /// built with true. Any other type yields null.
        /// </summary>
        public object GetDSDeviceHandler(DSDeviceType deviceType)
        {
            if (deviceType == DSDeviceType.PlayRealEarRecording
                || deviceType == DSDeviceType.RecordRealEarRecording
                || deviceType == DSDeviceType.RealEarDisplay)
            {
                if (sparcREMDevice == null)
                {
                    sparcREMDevice = new SparcRemDevice(false);
                }
                return sparcREMDevice;
            }
            if (deviceType == DSDeviceType.PlayRealEarRecordingDragonfly
                || deviceType == DSDeviceType.RecordRealEarRecordingDragonfly
                || deviceType == DSDeviceType.RealEarDisplayDragonfly)
            {
                if (dragonflyREMDevice == null)
                {
                    dragonflyREMDevice = new SparcRemDevice(true);
                }
                return dragonflyREMDevice;
            }
            return null;
        }

        /// <summary>
        /// This object is its own handler provider.
        /// </summary>
        public IDSDeviceHandlerProvider GetDeviceHandlerProvider()
        {
            return this;
        }

        /// <summary>
        /// Loads the active modality into the engine. HandleTestmodalityChange runs first so the
        /// subscribed configuration matches the modality before anything is read from it; without
        /// an engine only that step happens. Simulation, repeat and silent mode are then reset, and
        /// each modality reapplies its source, output, file and track plus its FFT and simulation
        /// settings.
        /// </summary>
        public void TestModalitySetup()
        {
            HandleTestmodalityChange(this.runtimeState.CurrentTestModality);
            if (soundControl != null)
            {
                this.soundControl.CurrentSimulationMode = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.None;
                this.soundControl.RepeatPlaying = false;
                this.silent = false;
                this.localPlayState = PlayState.StoppedState;
                switch (runtimeState.CurrentTestModality)
                {
                    case TestModality.Hls:
                        // The finally block runs after a successful setup and after a missing
                        // media file alike, so FFT rate, simulation and audiogram settings are
                        // applied in both cases; any other exception from ChangeSetup still leaves
                        // through the finally.
                        try
                        {
                            ChangeSetup(this.hlsConfig.SoundSourceSelection, this.hlsConfig.OutputDestination, this.hlsConfig.FileSelection, this.hlsConfig.CdTrackIndex);
                            break;
                        }
                        catch (FileNotFoundException)
                        {   // invalide file
                            try
                            {
                                // A missing file clears the stored selection, so the next setup
                                // does not hit the same file; the engine keeps the setup it had,
                                // as ChangeSetup threw before reaching it.
                                this.hlsConfig.FileSelection = null;
                            }
                            catch (FileNotFoundException)
                            {   // just as a precaution, this cannot be happening
                            }
                            break;
                        }
                        finally
                        {
                            // Hls uses the real FFT, and its hearing-loss adaptation and
                            // environment compensation are read here as well as through the change
                            // handlers.
                            soundControl.FftRate = FftRateMs.RateMs(hlsConfig.FftRate);
                            soundControl.SimulatedFft = false;
                            soundControl.SimulationEnable = true;
                            soundControl.HearinglossAdaptation = this.hlsConfig.HearingLossAdaptation;
                            soundControl.OutputCompensationHls = this.hlsConfig.EnvironmentCompensationDB;
                            SetSoundControlAudiogram();
                        }
                    case TestModality.His:
                        try
                        {
                            ChangeSetup(this.hisConfig.SoundSourceSelection, this.hisConfig.OutputDestination, this.hisConfig.FileSelection, this.hisConfig.CdTrackIndex);
                            break;
                        }
                        catch (FileNotFoundException)
                        {   // invalide file
                            try
                            {
                                this.hisConfig.FileSelection = null;
                            }
                            catch (FileNotFoundException)
                            {   // just as a precaution, this cannot be happening
                            }
                            break;
                        }
                        finally
                        {
                            soundControl.FftRate = FftRateMs.RateMs(hisConfig.FftRate);
                            // His computes a simulated FFT exactly when the predicted aided
                            // audiogram is not shown.
                            soundControl.SimulatedFft = !hisView.ShowPredictedAidedAudiogram;
                            soundControl.SimulationEnable = true;
                            SetSoundControlAudiogram();
                        }
                    case TestModality.Speech:
                        // CalibrationSpeech is played silently: Play then only stores the state
                        // and raises the event.
                        if (this.speechConfig.SoundSourceSelection == Shared.Vsm.Logic.SoundControl.SoundSource.CalibrationSpeech)
                        {
                            this.silent = true;
                        }
                        try
                        {
                            ChangeSetup(this.speechConfig.SoundSourceSelection, this.speechConfig.OutputDestination, this.speechConfig.FileSelection, this.speechConfig.CdTrackIndex);
                            break;
                        }
                        catch (FileNotFoundException)
                        {   // invalide file
                            try
                            {
                                this.speechConfig.FileSelection = null;
                            }
                            catch (FileNotFoundException)
                            {   // just as a precaution, this cannot be happening
                            }
                            break;
                        }
                        finally
                        {
                            // set interval of speech mapping measurement to 10 seconds
                            soundControl.FftRate = 10000;
                            soundControl.SimulationEnable = false;
                        }
                    // Environment calibration only switches to silent mode; no source or output is
                    // loaded into the engine here.
                    case TestModality.EnvironmentCalibration:
                        this.silent = true;
                        break;
                    default:
                        // no soundcontrol testmodes
                        break;
                }
                // With the Recording source the engine goes straight into standby, without a
                // Stopped event since sendEvent is false.
                if (SoundSourceSelection(runtimeState.CurrentTestModality) == Shared.Vsm.Logic.SoundControl.SoundSource.Recording)
                {
                    RecordStandBy(false, RecordMode.Playing);
                }
            }
        }

        /// <summary>
        /// Loads a source into the engine. The media configuration file is parsed first; a parse
        /// failure is only rethrown when the source is SelectedFile, and for other sources the
        /// engine is set up without a file. When a sound is found its Level becomes the file input
        /// attenuation. Without an engine nothing happens.
        /// </summary>
        public void ChangeSetup(SoundSource soundSource, OutputSelection outputSelector, String mediaConfigurationFile, int cdTrackIndex)
        {
            if (this.soundControl == null)
            {
                return;
            }
            Sound sound = null;
            try
            {
                sound = InterpreteMediaConfigurationFile(mediaConfigurationFile);
            }
            catch
            {
                if (soundSource == SoundSource.SelectedFile)
                    throw;
            }
            // we still got a soundcontrol here?
            if (this.soundControl != null)
            {
                // Without a parsed sound the engine still gets the source, output and track, with
                // a null file.
                if (sound != null)
                {
                    this.soundControl.ChangeSetup(soundSource, outputSelector, sound.File, cdTrackIndex);
                    this.soundControl.InputAttenuationFile = sound.Level;
                }
                else
                {
                    this.soundControl.ChangeSetup(soundSource, outputSelector, null, cdTrackIndex);
                }
            }
        }

        /// <summary>
        /// Interpretes the media configuration and returns its first sound
        /// </summary>
        /// <param name="mediaConfigurationFile">Mediaconfiguration file to be interpreted.</param>
        /// <returns>The first <see cref="Sound"/> of the configuration, with its file path made absolute</returns>
        /// <exception cref="FileNotFoundException">Thrown when the configuration file does not exist</exception>
        /// <exception cref="InformativeException">Thrown when no <see cref="Sound"/> is found in the configuration file</exception>
        /// <exception cref="InformativeException">Thrown when Configuration could not be retrived from file</exception>
        private Sound InterpreteMediaConfigurationFile(String mediaConfigurationFile)
        {
            // A null or empty path also fails this test, so an unset file selection ends in
            // FileNotFoundException.
            if (!File.Exists(mediaConfigurationFile))
            {
                OdsTrace.Instance.WriteError(String.Format("Media configuration file not found. File : \"{0}\"", mediaConfigurationFile));
                throw new FileNotFoundException(String.Format(OdsResourceManager.Instance.GetString("strMediaConfigurationFileNotFound"), mediaConfigurationFile));
            }
            MediaConfiguration mediaConfiguration;
            try
            {
                // Any deserialization error is folded into the null case below and reported as
                // InformativeException.
                mediaConfiguration = (MediaConfiguration)XmlHelper.GetObject(mediaConfigurationFile, typeof(MediaConfiguration));
            }
            catch
            {
                mediaConfiguration = null;
            }
            if (mediaConfiguration == null)
            {
                OdsTrace.Instance.WriteError(String.Format("Unable to interpret the Media Configuration file {0}", mediaConfigurationFile));
                throw new InformativeException(String.Format(OdsResourceManager.Instance.GetString("strErrorMediaConfigurationFile"), mediaConfigurationFile));
            }
            // not using the sound specified in the list at this moment
            if (mediaConfiguration.Sounds.Count <= 0)
            {
                OdsTrace.Instance.WriteError(String.Format("Media Configuration file does not contain any Sounds. Media Configuration file : {0}", mediaConfiguration));
                throw new InformativeException(String.Format(OdsResourceManager.Instance.GetString("strMediaConfigurationFileNoSounds"), mediaConfigurationFile));
            }
            // Only the first sound is used. Its File is resolved against the folder of the
            // configuration file: for "D:\m\list.xml" and "..\w\a.wav" the result is "D:\w\a.wav".
            // A rooted File is kept by Path.Combine and only normalised by GetFullPath. The
            // returned Sound carries the rewritten path.
            Sound sound = (Sound)mediaConfiguration.Sounds[0];
            // Relative path handling
            String mediaDirectory = Path.Combine(Path.GetDirectoryName(mediaConfigurationFile), sound.File);
            mediaDirectory = Path.GetFullPath(mediaDirectory);
            sound.File = mediaDirectory;
            return sound;
        }

        /// <summary>
        /// Subscribes to the configuration of currentTestModality only, so settings of the other
        /// modalities do not reach the engine. Hls also gets hearing-loss adaptation, environment
        /// compensation, audiogram and FFT events; His gets audiogram, FFT and simulation-settings
        /// events; Speech only source, output, file and track. Any change here must be mirrored in
        /// RemoveEventHandlers, which unsubscribes by the same value.
        /// </summary>
        private void AddEventHandlers()
        {
            switch (currentTestModality)
            {
                case TestModality.Hls:
                    hlsConfig.SoundSourceSelectionChanged += this.LocalSoundSourceSelectionChanged;
                    hlsConfig.OutputDestinationChanged += this.OutputDestinationChanged;
                    hlsConfig.FileSelectionChanged += this.FileSelectionChanged;
                    hlsConfig.CdTrackIndexChanged += this.CdTrackIndexChanged;
                    hlsConfig.HearingLossAdaptationChanged += this.hlsConfig_HearingLossAdaptionChanged;
                    hlsConfig.EnvironmentCompensationChanged += this.hlsConfig_EnvironmentCompensationChanged;
                    this.hlsAudiogram.AudiogramCurveSetPairChanged += this.PlayerControl_AudiogramCurveChanged;
                    hlsConfig.FftSettingsChanged += this.HlsConfig_FftSettingsChanged;
                    break;
                case TestModality.His:
                    hisConfig.SoundSourceSelectionChanged += this.LocalSoundSourceSelectionChanged;
                    hisConfig.OutputDestinationChanged += this.OutputDestinationChanged;
                    hisConfig.FileSelectionChanged += this.FileSelectionChanged;
                    hisConfig.CdTrackIndexChanged += this.CdTrackIndexChanged;
                    this.hisAudiogram.AudiogramCurveSetPairChanged += this.PlayerControl_AudiogramCurveChanged;
                    hisConfig.FftSettingsChanged += this.HisConfig_FftSettingsChanged;
                    hisConfig.SimulationSettingsChanged += this.hisConfig_SimulationSettingsChanged;
                    break;
                case TestModality.Speech:
                    speechConfig.SoundSourceSelectionChanged += this.LocalSoundSourceSelectionChanged;
                    speechConfig.OutputDestinationChanged += this.OutputDestinationChanged;
                    speechConfig.FileSelectionChanged += this.FileSelectionChanged;
                    speechConfig.CdTrackIndexChanged += this.CdTrackIndexChanged;
                    break;
                default:
                    // no sources for the soundcontrol
                    break;
            }
        }

        /// <summary>
        /// Forwarded only when an engine exists; TestModalitySetup also reads the value directly
        /// for Hls.
        /// </summary>
        private void hlsConfig_EnvironmentCompensationChanged(object sender, EventArgs<double> e)
        {
            if (soundControl != null)
            {
                soundControl.OutputCompensationHls = e.Value;
            }
        }

        /// <summary>
        /// Forwarded only when an engine exists; TestModalitySetup also reads the value directly
        /// for Hls.
        /// </summary>
        private void hlsConfig_HearingLossAdaptionChanged(object sender, EventArgs<double> e)
        {
            if (soundControl != null)
            {
                soundControl.HearinglossAdaptation = e.Value;
            }
        }

        /// <summary>
        /// Exact inverse of AddEventHandlers for currentTestModality. It has to run before that
        /// field changes, otherwise the old subscriptions stay in place and the new ones are added
        /// beside them.
        /// </summary>
        private void RemoveEventHandlers()
        {
            switch (currentTestModality)
            {
                case TestModality.Hls:
                    hlsConfig.SoundSourceSelectionChanged -= this.LocalSoundSourceSelectionChanged;
                    hlsConfig.OutputDestinationChanged -= this.OutputDestinationChanged;
                    hlsConfig.FileSelectionChanged -= this.FileSelectionChanged;
                    hlsConfig.CdTrackIndexChanged -= this.CdTrackIndexChanged;
                    hlsConfig.HearingLossAdaptationChanged -= this.hlsConfig_HearingLossAdaptionChanged;
                    hlsConfig.EnvironmentCompensationChanged -= this.hlsConfig_EnvironmentCompensationChanged;
                    this.hlsAudiogram.AudiogramCurveSetPairChanged -= this.PlayerControl_AudiogramCurveChanged;
                    hlsConfig.FftSettingsChanged -= this.HlsConfig_FftSettingsChanged;
                    break;
                case TestModality.His:
                    hisConfig.SoundSourceSelectionChanged -= this.LocalSoundSourceSelectionChanged;
                    hisConfig.OutputDestinationChanged -= this.OutputDestinationChanged;
                    hisConfig.FileSelectionChanged -= this.FileSelectionChanged;
                    hisConfig.CdTrackIndexChanged -= this.CdTrackIndexChanged;
                    this.hisAudiogram.AudiogramCurveSetPairChanged -= this.PlayerControl_AudiogramCurveChanged;
                    hisConfig.FftSettingsChanged -= this.HisConfig_FftSettingsChanged;
                    hisConfig.SimulationSettingsChanged -= this.hisConfig_SimulationSettingsChanged;
                    break;
                case TestModality.Speech:
                    speechConfig.SoundSourceSelectionChanged -= this.LocalSoundSourceSelectionChanged;
                    speechConfig.OutputDestinationChanged -= this.OutputDestinationChanged;
                    speechConfig.FileSelectionChanged -= this.FileSelectionChanged;
                    speechConfig.CdTrackIndexChanged -= this.CdTrackIndexChanged;
                    break;
                default:
                    // no sources for the soundcontrol
                    break;
            }
        }


        /// <summary>
        /// Builds the four curves the simulator uses, each resampled by
        /// ToneAudiogramCurve.CreateCurve at the eleven requiredFrequencies: hearing threshold and
        /// Ucl1 for each ear. When an ear's Ucl1 curve has no visible points, its PredictedMcl1
        /// curve is used in its place. The SimulatorAudiogram takes left threshold, left Ucl1,
        /// right threshold and right Ucl1 in that order.
        /// </summary>
        public SimulatorAudiogram PrepareSimulatorAudiogram(IAudiogramCurveSetPair audiogramCurveSetPair)
        {
            IToneAudiogramCurve ucl1L = null;
            IToneAudiogramCurve htlR = null;
            IToneAudiogramCurve ucl1R = null;
            // Get left ear hearing threshold
            IToneAudiogramCurve htlL = ToneAudiogramCurve.CreateCurve(audiogramCurveSetPair[EarStates.Left][AudiogramCurveType.HearingThreshold], requiredFrequencies);
            // Get left ear "ucl1"
            if (audiogramCurveSetPair[EarStates.Left][AudiogramCurveType.Ucl1].AnyVisiblePoints)
            {
                ucl1L = audiogramCurveSetPair[EarStates.Left][AudiogramCurveType.Ucl1];
            }
            else
            {
                ucl1L = audiogramCurveSetPair[EarStates.Left][AudiogramCurveType.PredictedMcl1];
            }
            ucl1L = ToneAudiogramCurve.CreateCurve(ucl1L, requiredFrequencies);
            // Right ear
            htlR = ToneAudiogramCurve.CreateCurve(audiogramCurveSetPair[EarStates.Right][AudiogramCurveType.HearingThreshold], requiredFrequencies);
            if (audiogramCurveSetPair[EarStates.Right][AudiogramCurveType.Ucl1].AnyVisiblePoints)
            {
                ucl1R = audiogramCurveSetPair[EarStates.Right][AudiogramCurveType.Ucl1];
            }
            else
            {
                ucl1R = audiogramCurveSetPair[EarStates.Right][AudiogramCurveType.PredictedMcl1];
            }
            ucl1R = ToneAudiogramCurve.CreateCurve(ucl1R, requiredFrequencies);
            return new SimulatorAudiogram(htlL, ucl1L, htlR, ucl1R);
        }

        /// <summary>
        /// Hands the current modality's audiogram to the engine: Hls passes the curves directly,
        /// His runs them through the NALNL1 calculators to get instrument settings, and other
        /// modalities leave the engine as is. Nothing happens without an engine.
        /// </summary>
        private void SetSoundControlAudiogram()
        {
            if (soundControl == null)
            {
                return;
            }
            switch (runtimeState.CurrentTestModality)
            {
                case TestModality.Hls:
                    SimulatorAudiogram simulatorAudiogram = PrepareSimulatorAudiogram(this.hlsAudiogram);
                    soundControl.SetAudiogram(simulatorAudiogram);
                    break;
                case TestModality.His:
                    SimulatorAudiogram audiogram = PrepareSimulatorAudiogram(this.hisAudiogram);
                    NALSetup(audiogram);
                    break;
                default:
                    // no audiogram in the other testmodalities
                    break;
            }
        }

        /// <summary>
        /// Recalculates, when of use, the crossover freqs and audiograms.
        /// </summary>
        private void RecalculateSimulationEarstateChanged()
        {
            // Only His uses the binaural flag. A recalculation runs only when the flag the
            // calculators hold differs from the ear selection, e.g. built for Left (Binaural
            // false) while the selection is now LeftAndRight. A null calculator means NALSetup has
            // not run yet, so there is nothing to redo.
            if (currentTestModality == TestModality.His)
            {
                if (nalCalculatorLeft != null && nalCalculatorLeft.NALNL1Parameters.Binaural != (runtimeState.CurrentEarSelection == EarStates.LeftAndRight))
                {
                    SetSoundControlAudiogram();
                }
            }
        }

        /// <summary>
        /// Created together on the first NALSetup and kept, so later calls reuse their parameters
        /// and crossover settings.
        /// </summary>
        private NALNL1 nalCalculatorLeft;
        private NALNL1 nalCalculatorRight;

        /// <summary>
        /// Computes His instrument settings for both ears and passes them to the engine. The first
        /// call creates both calculators and one parameter set from InstrumentSimulatorSetup; later
        /// calls take the left calculator's parameters and change only Binaural, so other setup
        /// changes made after the first call are not picked up. Each calculator gets its own ear's
        /// threshold as Audiogram and the other ear's as AudiogramOtherEar.
        /// </summary>
        private void NALSetup(SimulatorAudiogram simulatorAudiogram)
        {
            IInstrumentSimulatorSetup instrumentSimulatorSetup = readOnlyConfiguration.InstrumentSimulatorSetup;
            NALNL1Parameters parameters;
            // This one makes it look like double calculations, but there could be changes in the audiogramset or earstate
            if (nalCalculatorLeft == null || nalCalculatorRight == null)
            {
                nalCalculatorLeft = new NALNL1();
                nalCalculatorRight = new NALNL1();
                parameters = new NALNL1Parameters();
                // Binaural only for LeftAndRight; Left or Right alone gives false.
                parameters.Binaural = (runtimeState.CurrentEarSelection == EarStates.LeftAndRight) ? true : false;
                parameters.Channels = instrumentSimulatorSetup.NumberOfChannels;
                parameters.DateOfBirth = new DateTime(0);
                parameters.HAType = instrumentSimulatorSetup.HaType;
                parameters.InputLeveldB10 = instrumentSimulatorSetup.InputLevel;
                parameters.Limiting = instrumentSimulatorSetup.Limiting;
                parameters.MicrophoneReferencePosition = instrumentSimulatorSetup.MicrophoneReferencePosition;
                parameters.Orientation = instrumentSimulatorSetup.Orientation;
                parameters.TargetType = instrumentSimulatorSetup.TargetType;
                parameters.Tubing = instrumentSimulatorSetup.Tubing;
                parameters.UseDiscrimination = instrumentSimulatorSetup.UseDiscrimination;
                parameters.Vent = instrumentSimulatorSetup.Vent;
                parameters.WideBandCompressionThreshold = instrumentSimulatorSetup.WidebandCompressionThreshold;
                // Automatic crossover recalculation is on exactly when static crossover
                // frequencies are off.
                parameters.AutoRecalculateCrossOverFrequency = instrumentSimulatorSetup.UseStaticCrossOverFrequencies ? false : true;

                // The first three configured crossover frequencies are copied into one array that
                // both calculators receive.
                if (instrumentSimulatorSetup.UseStaticCrossOverFrequencies)
                {
                    int[] manual = new int[3];
                    for (int n = 0; n < 3; n++)
                    {
                        manual[n] = instrumentSimulatorSetup.CrossOverFrequencies[n];
                    }
                    nalCalculatorLeft.CrossOverFrequency = manual;
                    nalCalculatorRight.CrossOverFrequency = manual;
                }
            }
            else
            {
                parameters = nalCalculatorLeft.NALNL1Parameters;
                parameters.Binaural = (runtimeState.CurrentEarSelection == EarStates.LeftAndRight) ? true : false;
            }
            // Both calculators get the same parameters, so Binaural and the instrument options are
            // the same for the two ears.
            nalCalculatorLeft.NALNL1Parameters = parameters;
            nalCalculatorLeft.Audiogram = simulatorAudiogram.HtlLeft;
            nalCalculatorLeft.AudiogramOtherEar = simulatorAudiogram.HtlRight;
            nalCalculatorLeft.CalculateCrossoverFrequency();
            nalCalculatorRight.NALNL1Parameters = parameters;
            nalCalculatorRight.Audiogram = simulatorAudiogram.HtlRight;
            nalCalculatorRight.AudiogramOtherEar = simulatorAudiogram.HtlLeft;
            nalCalculatorRight.CalculateCrossoverFrequency();
            InstrumentSettings instrumentSettings = new InstrumentSettings();
            OdsTrace.Instance.WriteVerbose("Get NALNL1 results LEFT side");
            int[] result_crossOverFrequency = nalCalculatorLeft.CrossOverFrequency;
            double[] result_compressionThreshold = nalCalculatorLeft.CompressionThreshold;
            double[] result_compressionRatio = nalCalculatorLeft.CompressionRatio;
            double[] result_targetCurve = nalCalculatorLeft.TargetCurve;
            OdsTrace.Instance.WriteVerbose("Get NALNL1 results RIGHT side");
            int[] result_crossOverFrequencyO = nalCalculatorRight.CrossOverFrequency;
            double[] result_compressionThresholdO = nalCalculatorRight.CompressionThreshold;
            double[] result_compressionRatioO = nalCalculatorRight.CompressionRatio;
            double[] result_targetCurveO = nalCalculatorRight.TargetCurve;
            // The layout is fixed at 3 crossover frequencies and 4 compression channels. Attack
            // and release times are copied to both sides.
            for (int n = 0; n < 3; n++)
            {
                instrumentSettings.left.CrossOverFrequency[n] = result_crossOverFrequency[n];
                instrumentSettings.right.CrossOverFrequency[n] = result_crossOverFrequencyO[n];
            }
            for (int n = 0; n < 4; n++)
            {
                instrumentSettings.left.Compression[n].CompressionThreshold = result_compressionThreshold[n];
                instrumentSettings.right.Compression[n].CompressionThreshold = result_compressionThresholdO[n];
                instrumentSettings.left.Compression[n].CompressionRatio = result_compressionRatio[n];
                instrumentSettings.right.Compression[n].CompressionRatio = result_compressionRatioO[n];
                instrumentSettings.left.Reaction[n].attack = hisConfig.HisAdvancedMeasurement.AttackTimes[n];
                instrumentSettings.left.Reaction[n].release = hisConfig.HisAdvancedMeasurement.ReleaseTimes[n];
                instrumentSettings.right.Reaction[n].attack = hisConfig.HisAdvancedMeasurement.AttackTimes[n];
                instrumentSettings.right.Reaction[n].release = hisConfig.HisAdvancedMeasurement.ReleaseTimes[n];
            }
            // The loop length comes from the left target curve, so the right curve and both gain
            // arrays must hold at least that many entries.
            for (int n = 0; n < result_targetCurve.Length; n++)
            {
                instrumentSettings.left.gain[n] = result_targetCurve[n];
                instrumentSettings.right.gain[n] = result_targetCurveO[n];
            }
            soundControl.SetInstrumentSettings(instrumentSettings);
        }

        /// <summary>
        /// Leaves normal operation for calibration: modality handlers are removed so configuration
        /// changes cannot redirect source or output meanwhile, the engine's volumes and file
        /// attenuation are saved, attenuation is set to 0.0 and the graphs are cleared. A set-up
        /// engine is required.
        /// </summary>
        private void EnterCalibrationMode()
        {
            RemoveEventHandlers();
            volumeMemory.LeftVolume = soundControl.CurrentVolume.LeftVolume;
            volumeMemory.RightVolume = soundControl.CurrentVolume.RightVolume;
            this.inputAttenuationMemory = soundControl.InputAttenuationFile;
            soundControl.InputAttenuationFile = 0.0;
            if (soundControl != null)
            {
                soundControl.ClearGraphs();
            }
        }

        /// <summary>
        /// Reverses EnterCalibrationMode: handlers come back, saved volumes and attenuation are
        /// restored, Calibrating is cleared, and TestModalitySetupRequired asks for the modality's
        /// source to be loaded again, since calibration replaced it with the calibration file.
        /// </summary>
        private void ExitCalibrationMode()
        {
            AddEventHandlers();
            if (soundControl != null)
            {
                soundControl.ClearGraphs();
            }
            soundControl.CurrentVolume.LeftVolume = volumeMemory.LeftVolume;
            soundControl.CurrentVolume.RightVolume = volumeMemory.RightVolume;
            soundControl.InputAttenuationFile = inputAttenuationMemory;
            soundControl.Calibrating = false;
            // reset the testmodalities concerning the source in the soundcontrol
            if (TestModalitySetupRequired != null)
            {
                TestModalitySetupRequired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Switches the engine to one calibration file on the given output. A calibration already
        /// running is ended first, so the values saved on entry are the user's and not the previous
        /// calibration's. Simulation is turned off and both volumes start at -100.0 until
        /// CalibrationVolume or its per-ear forms change them.
        /// </summary>
        internal void StartCalibration(String soundFile, OutputSelection outputSelector, EarStates ear, bool UseUncalibratedVolume)
        {
            if (calibration)
            {
                ExitCalibrationMode();
            }
            EnterCalibrationMode();
            calibrationEar = ear;
            soundControl.FileSelection = soundFile;
            soundControl.SoundSourceSelection(Shared.Vsm.Logic.SoundControl.SoundSource.SelectedFile);
            soundControl.OutputSelector = outputSelector;
            soundControl.CurrentSimulationMode = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.None;
            // Calibrating takes the UseUncalibratedVolume choice; PlayCalibrationSound sets it
            // again from its own argument.
            soundControl.Calibrating = UseUncalibratedVolume;
            soundControl.CurrentVolume.LeftVolume = -100.0;
            soundControl.CurrentVolume.RightVolume = -100.0;
            calibration = true;
        }

        internal EarStates CalibrationEar
        {
            get
            {
                return calibrationEar;
            }
        }

        /// <summary>
        /// No-op unless calibration is running; otherwise restores the normal setup through
        /// ExitCalibrationMode.
        /// </summary>
        internal void StopCalibration()
        {
            if (!calibration)
            {
                return;
            }
            ExitCalibrationMode();
            calibration = false;
        }

        public Boolean Calibration
        {
            get { return calibration; }
        }

        /// <summary>
        /// Plays the calibration file in a loop and is ignored outside calibration. Calibrating is
        /// set to the opposite of playCalibrated, so a call without argument sets it to true.
        /// </summary>
        internal void PlayCalibrationSound(bool playCalibrated = false)
        {
            if (!calibration)
            {
                return;
            }
            soundControl.RepeatPlaying = true;
            soundControl.Calibrating = !playCalibrated;
            soundControl.Play();
        }

        /// <summary>
        /// Ignored outside calibration; stops the looping calibration playback without leaving
        /// calibration mode.
        /// </summary>
        internal void StopCalibrationSound()
        {
            if (!calibration)
            {
                return;
            }
            if (soundControl != null)
            {
                soundControl.Stop();
            }
        }

        /// <summary>
        /// Volume of the calibration ear. For LeftAndRight the setter writes the same value to both
        /// ears, e.g. 20.0 becomes left 20.0 and right 20.0.
        /// </summary>
        internal double CalibrationVolume
        {
            get
            {
                return soundControl.CurrentVolume[calibrationEar];
            }
            set
            {
                if (calibrationEar == EarStates.LeftAndRight)
                {
                    soundControl.CurrentVolume[EarStates.Left] = value;
                    soundControl.CurrentVolume[EarStates.Right] = value;
                }
                else
                {
                    soundControl.CurrentVolume[calibrationEar] = value;
                }
            }
        }

        /// <summary>
        /// Direct access to one ear of the engine's volume, independent of calibrationEar.
        /// </summary>
        internal double CalibrationVolumeLeft
        {
            get
            {
                return soundControl.CurrentVolume[EarStates.Left];
            }
            set
            {
                soundControl.CurrentVolume[EarStates.Left] = value;
            }
        }

        internal double CalibrationVolumeRight
        {
            get
            {
                return soundControl.CurrentVolume[EarStates.Right];
            }
            set
            {
                soundControl.CurrentVolume[EarStates.Right] = value;
            }
        }

        /// <summary>
        /// Passes the offset straight to the engine; requires a set-up player.
        /// </summary>
        public void SetCalibrationOffset(OutputSelection outputselection, EarStates ear, double offset)
        {
            soundControl.SetCalibrationOffset(outputselection, ear, offset);
        }

        /// <summary>
        /// While in record standby a request to turn analysis off is ignored, so FFT and VU keep
        /// running for the recording source; turning it on always goes through to an existing
        /// engine.
        /// </summary>
        internal void GenerateFftAndVu(bool on)
        {
            if (recordStandBy && !on)
                return;
            if (soundControl != null)
            {
                soundControl.GenerateFftAndVu(on);
            }
        }

        /// <summary>
        /// Advanced settings are forwarded only when an engine exists; SetupPlayer reads the
        /// current values for each new engine.
        /// </summary>
        private void vsmConfig_FftAdjustChanged(object sender, IntEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.FftAdjust = e.Value;
            }
        }

        private void vsmConfig_VuAdjustChanged(object sender, IntEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.VuAdjust = e.Value;
            }
        }

        private void vsmConfig_ControlUnusedMixerLinesChanged(object sender, BoolEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.ControlUnusedMixerLines = e.State;
            }
        }
        /// <summary>
        /// The ear selection reaches the engine and may require a His recalculation, since the
        /// NALNL1 binaural flag depends on it.
        /// </summary>
        private void runtimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.SimulationEarSelection = e.EarSelection;
                RecalculateSimulationEarstateChanged();
            }
        }

        /// <summary>
        /// Recomputes the His instrument settings from the current His audiogram whenever the
        /// simulation settings change.
        /// </summary>
        private void hisConfig_SimulationSettingsChanged(object sender, EventArgs e)
        {
            SimulatorAudiogram simualtorAudiogram = PrepareSimulatorAudiogram(this.hisAudiogram);
            NALSetup(simualtorAudiogram);
        }

        /// <summary>
        /// Wraps a message into WarningEventArgs; the play-state dispatch uses it with Guid.Empty
        /// for exception messages.
        /// </summary>
        private void GiveWarning(Guid guid, String message)
        {
            WarningEventArgs e = new WarningEventArgs(guid, message);
            GiveWarning(e);
        }

        /// <summary>
        /// Raised only when there are listeners; engine warnings arrive here through
        /// soundControl_Warning.
        /// </summary>
        private void GiveWarning(WarningEventArgs e)
        {
            if (Warning != null)
            {
                Warning(this, e);
            }
        }
        private void soundControl_Warning(object sender, WarningEventArgs e)
        {
            GiveWarning(e);
        }

        /// <summary>
        /// Registered on the Hls or His audiogram by AddEventHandlers; it recomputes for the
        /// modality in runtimeState, not for the sender.
        /// </summary>
        private void PlayerControl_AudiogramCurveChanged(object sender, EventArgs e)
        {
            this.SetSoundControlAudiogram();
        }

        private void soundControl_RepeatPlayingChanged(object sender, BoolEventArgs e)
        {
            if (RepeatPlayingChanged != null)
            {
                RepeatPlayingChanged(this, new EventArgs<bool>(e.State));
            }
        }

        /// <summary>
        /// The drive change is applied to the engine and announced only when an engine exists.
        /// </summary>
        private void vsmConfig_CurrentCdDriveChanged(object sender, CharEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.SelectDrive(e.Value);
                if (CurrentCdDriveChanged != null)
                {
                    CurrentCdDriveChanged(this, new EventArgs<char>(e.Value));
                }
            }
        }

        private void soundControl_CdIsPresentChanged(object sender, BoolEventArgs e)
        {
            this.CdIsPresentChanged(this, e);
        }

        private void soundControl_RemainingTimeChanged(object sender, TimeSpanEventArgs e)
        {
            this.RemainingTimeChanged(this, e);
        }

        private void vsmConfig_SimulationDelayChanged(object sender, IntEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.SimulationDelay = e.Value;
            }
        }

        /// <summary>
        /// The live delay setting is applied as the engine's BufferTime; unlike the simulation and
        /// throughput delays it is not set in SetupPlayer.
        /// </summary>
        private void vsmConfig_LiveDelayChanged(object sender, IntEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.BufferTime = e.Value;
            }
        }

        private void vsmConfig_ThroughputDelayChanged(object sender, IntEventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.ThroughputDelay = e.Value;
            }
        }

        private void soundControl_DataReady(object sender, DataReadyEventArgs e)
        {
            if (DataReady != null)
            {
                DataReady(this, e);
            }
        }

        /// <summary>
        /// The Hls FFT rate is applied to the engine, then FftSettinggsChanged is raised even when
        /// no engine exists.
        /// </summary>
        private void HlsConfig_FftSettingsChanged(object sender, EventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.FftRate = FftRateMs.RateMs(hlsConfig.FftRate);
            }
            if (FftSettinggsChanged != null)
                FftSettinggsChanged(this, e);
        }


        /// <summary>
        /// The His FFT rate is applied to the engine, then FftSettinggsChanged is raised even when
        /// no engine exists.
        /// </summary>
        private void HisConfig_FftSettingsChanged(object sender, EventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.FftRate = FftRateMs.RateMs(hisConfig.FftRate);
            }
            if (FftSettinggsChanged != null)
                FftSettinggsChanged(this, e);
        }

        /// <summary>
        /// A CD content change in any measurement configuration is announced as a CD being present,
        /// always with the value true.
        /// </summary>
        private void config_CdContentChanged(object sender, EventArgs e)
        {
            CdIsPresentChanged(this, new BoolEventArgs(true));
        }

        /// <summary>
        /// Forwards engine play-state reports one at a time. A report that arrives while another is
        /// being dispatched, for example one raised synchronously from within a handler, is queued
        /// instead of being handled recursively, and the first dispatcher drains the queue before
        /// clearing the flag. Exceptions from queued reports become warnings; one from the first
        /// report still propagates after the queue is drained.
        /// </summary>
        private void soundControl_PlayStateChanged(object sender, PlayStateEventArgs e)
        {
            // a synchronoius playStateChanged eventargs can cause stack overflow
            if (Interlocked.Exchange(ref inPlayStateChanged, 1) == 0)
            {
                try
                {
                    sendplayStateChanged(this, e);
                }
                finally
                {
                    while (playStateEventQueue.Count > 0)
                    {
                        try
                        {
                            this.sendplayStateChanged(this, playStateEventQueue.Dequeue() as PlayStateEventArgs);
                        }
                        catch (System.Exception ae)
                        {
                            GiveWarning(System.Guid.Empty, ae.Message);
                        }
                    }
                    inPlayStateChanged = 0;
                }
            }
            else
            {
                playStateEventQueue.Enqueue(e);
            }
        }

        /// <summary>
        /// Reports held back while a dispatch is in progress; the queue is non-generic, so items
        /// are cast back to PlayStateEventArgs.
        /// </summary>
        Queue playStateEventQueue = new Queue();

        /// <summary>
        /// With the Recording source reports go through RecordEvent for standby handling; every
        /// other source passes them straight to PlayStateChanged. The source is taken from
        /// currentTestModality.
        /// </summary>
        private void sendplayStateChanged(object sender, PlayStateEventArgs e)
        {
            if (SoundSourceSelection(currentTestModality) == Shared.Vsm.Logic.SoundControl.SoundSource.Recording)
            {
                RecordEvent(e);
            }
            else
            {
                PlayStateChanged(this, e);
            }
        }


        /// <summary>
        /// Re-raises the engine's talk-over state with this object as sender.
        /// </summary>
        private void soundControl_TalkOverStateChanged(object sender, BoolEventArgs e)
        {
            if (TalkOverStateChanged != null)
            {
                TalkOverStateChanged(this, new EventArgs<bool>(e.State));
            }
        }

        private void soundControl_SimulationModeChanged(object sender, SimulationModeEventArgs e)
        {
            if (SimulationModeChanged != null)
            {
                SimulationModeChanged(this, new EventArgs<bool>(e.NewSimulationMode != BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SimulationMode.None));
            }
        }

        /// <summary>
        /// Applies the new volumes to the engine only when single-speaker output is not active,
        /// since then SingleSpeakerVolume sets both channels; the event is re-raised in every case.
        /// </summary>
        private void vsmConfig_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            if (soundControl != null && !IsSingleSpeaker())
            {
                soundControl.CurrentVolume = e.Value;
            }
            if (CurrentVolumeChanged != null)
            {
                CurrentVolumeChanged(this, e);
            }
        }

        /// <summary>
        /// True only with stored devices marked SingleSpeaker and speaker output in the current
        /// modality; Hls set to Headphone gives false even on a single-speaker device.
        /// </summary>
        private Boolean IsSingleSpeaker()
        {
            return configuration.Devices != null && configuration.Devices.SingleSpeaker && OutputDestination(currentTestModality) == OutputSelection.Speaker;
        }

        /// <summary>
        /// Puts the same value on both channels, e.g. 0.3 becomes left 0.3 and right 0.3, and only
        /// while single-speaker output is active.
        /// </summary>
        private void vsmConfig_SingleSpeakerVolumeChanged(object sender, EventArgs<double> e)
        {
            if (soundControl != null && IsSingleSpeaker())
            {
                soundControl.CurrentVolume = new Volume(e.Value, e.Value);
            }
            if (SingleSpeakerVolumeChanged != null)
            {
                SingleSpeakerVolumeChanged(this, e);
            }
        }

        private void vsmConfig_MicrophoneSensitivityChanged(object sender, EventArgs<double> e)
        {
            if (soundControl != null)
            {
                soundControl.MicrophoneLevel = e.Value;
            }
            if (MicrophoneSensitivityChanged != null)
            {
                MicrophoneSensitivityChanged(this, e);
            }
        }

        /// <summary>
        /// The CD input attenuation reaches the engine only when one exists; SetupPlayer reads the
        /// current value for each new engine.
        /// </summary>
        private void vsmConfig_SoundAttenuationCdChanged(object sender, EventArgs<double> e)
        {
            if (soundControl != null)
            {
                soundControl.InputAttenuationCd = e.Value;
            }
        }

        private void runtimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
        {
            HandleTestmodalityChange(e.CurrentTestModality);
        }

        /// <summary>
        /// Does nothing when the modality is unchanged. Otherwise the old modality's handlers are
        /// removed before currentTestModality changes, the new ones are added, and with an engine
        /// the graphs are cleared and the output selector is set for the new modality.
        /// </summary>
        private void HandleTestmodalityChange(TestModality newTestModality)
        {
            // deal with the change in testmodality
            if (currentTestModality != newTestModality)
            {
                RemoveEventHandlers();
                currentTestModality = newTestModality;
                AddEventHandlers();
                if (soundControl != null)
                {
                    soundControl.ClearGraphs();
                    SetOutputSelection(currentTestModality);
                }
            }
        }

        /// <summary>
        /// Sets the output selector for the soundcontrol based on the current runtime testmodality
        /// </summary>
        private void SetOutputSelection(TestModality testModality)
        {
            if (soundControl == null)
            {
                return;
            }
            // Hls, His and Speech copy their configured output; None leaves the selector as it is;
            // any other modality throws InvalidOperationException.
            switch (testModality)
            {
                case BriteMex.Plugin.Vsm.VsmTypes.TestModality.Hls:
                    soundControl.OutputSelector = hlsConfig.OutputDestination;
                    break;
                case BriteMex.Plugin.Vsm.VsmTypes.TestModality.His:
                    soundControl.OutputSelector = hisConfig.OutputDestination;
                    break;
                case BriteMex.Plugin.Vsm.VsmTypes.TestModality.Speech:
                    soundControl.OutputSelector = speechConfig.OutputDestination;
                    break;
                case TestModality.None:
                    break;
                default:
                    throw new InvalidOperationException(String.Format("testmodality: \"{0}\" not supported!", testModality));
            }
        }

        /// <summary>
        /// Parses the newly selected media configuration and loads its first sound and level into
        /// the engine; parse errors, a missing file included, reach whoever raised the event.
        /// </summary>
        private void FileSelectionChanged(object sender, StringEventArgs e)
        {
            Sound sound = InterpreteMediaConfigurationFile(e.TheString);
            if (sound != null && soundControl != null)
            {
                soundControl.FileSelection = sound.File;
                soundControl.InputAttenuationFile = sound.Level;
            }
        }

        private void CdTrackIndexChanged(object sender, IntEventArgs e)
        {
            soundControl.SelectTrackIndex(e.Value);
        }

        /// <summary>
        /// A source change ends record standby and updates silent mode for Speech, where
        /// CalibrationSpeech plays silently. Switching to Recording puts the engine into standby
        /// without a Stopped event; runtimeState.RecordMode then follows the source, Recording or
        /// Playing. Listeners are told last.
        /// </summary>
        private void LocalSoundSourceSelectionChanged(object sender, SoundSourceSelectionEventArgs e)
        {
            recordStandBy = false;
            if (currentTestModality == BriteMex.Plugin.Vsm.VsmTypes.TestModality.Speech)
            {
                if (e.SoundSourceSelection == BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.CalibrationSpeech)
                {
                    silent = true;
                }
                else
                {
                    silent = false;
                }
            }
            soundControl.SoundSourceSelection(e.SoundSourceSelection);
            if (e.SoundSourceSelection == SoundSource.Recording)
            {
                RecordStandBy(false, RecordMode.Playing);
                runtimeState.RecordMode = Shared.Vsm.Types.RecordMode.Recording;
            }
            else
            {
                runtimeState.RecordMode = Shared.Vsm.Types.RecordMode.Playing;
            }
            if (SoundSourceSelectionChanged != null)
            {
                SoundSourceSelectionChanged(this, new EventArgs<SoundSource>(e.SoundSourceSelection));
            }
        }

        /// <summary>
        /// Applies the newly configured output of the current modality to the engine.
        /// </summary>
        private void OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            soundControl.OutputSelector = e.OutputDestination;
        }


        private void soundControl_PlayingAutoStopped(object sender, EventArgs e)
        {
            PlayingAutoStopped(this, e);
        }

        #region event synchronization

        /// <summary>
        /// A client change deletes any existing recording in the engine.
        /// </summary>
        private void vsmConfig_ClientChanged(object sender, EventArgs e)
        {
            if (soundControl != null)
            {
                soundControl.DeleteRecording();
            }
        }

        /// <summary>
        /// True while the engine is paused in record standby; set by RecordStandBy and cleared by a
        /// source change or by a playing report in RecordEvent.
        /// </summary>
        private bool recordStandBy;

        /// <summary>
        /// Thread target used by RecordEvent to marshal RecordStandBy; when null, Stopped reports
        /// pass through unchanged.
        /// </summary>
        private ISynchronizeInvoke syncObject;

        /// <summary>
        /// Makes Dispose run its body once.
        /// </summary>
        private bool disposed;

        private bool disposing;	// indicates if dispose process is busy

        /// <summary>
        /// One-shot switch: when true, the next Paused report in Recording mode is delivered as
        /// Stopped and the switch is cleared.
        /// </summary>
        private bool sendEvent;

        /// <summary>
        /// Receiver of that one-shot Stopped event: record-state listeners for Recording,
        /// play-state listeners otherwise.
        /// </summary>
        private RecordMode eventReceiver;
        #endregion
    }
}
