/*
 * Drives playback, recording and speaker calibration through four RemSoundControl instances, two
 * per speaker: LocalSetup takes the main player from the _1 controls and an optional second-signal
 * player from the _2 controls. SetupPlayer must run first, because it builds all four controls
 * from a DeviceConfiguration and wires their events back here. Play with a button list may run a
 * chirp calibration first. The chirp's end, and every auto-stop of the current primary player,
 * calls PlayNext, which plays the next button or ends the sequence. Play-state events pass through
 * a reentrancy-guarded queue into sendplayStateChanged, which separates record, replay, LTASS and
 * ordinary reports and holds them back during a chirp.
 */
using MessageBoxWithLink = BriteMex.Plugin.Vsm.UI.Process.MessageBoxWithLink;
using ExceptionHandler = BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using SaveFlags = BriteMex.Plugin.Rem.Data.Configuration.ButtonSaveFlags;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class PlayerControl : PlayerControlEventSync, IPlayerControl, IPlayerControlBase, IDSDeviceHandlerProvider, IDisposable, ISetVuData
    {
        #region Private Members

        // declare delegate object type
        public delegate void DelegateRecordStandBy(bool sendEvent, RecordMode eventReceiver);
        /// <summary>
        /// Used to call SelectBehaviour through SyncObject.Invoke, so the asymmetry dialog opens on
        /// the sync object's thread rather than on the thread that finished the chirp.
        /// </summary>
        private delegate BinauralCheckBehavior SelectBehaviourDelegate(double overallDiffRms, double frequencyBandMaxDiff);

        /// <summary>
        /// The four controls are rebuilt by SetupPlayer. LocalSetup picks the main player from
        /// primary_1 or secondary_1 and the optional second-signal player from primary_2 or
        /// secondary_2. Recording, calibration mode and most settings callbacks use primary_1
        /// alone.
        /// </summary>
        private RemSoundControl _primarySpeakerSoundControl_1;
        private RemSoundControl _primarySpeakerSoundControl_2;
        private RemSoundControl _secondarySpeakerSoundControl_1;
        private RemSoundControl _secondarySpeakerSoundControl_2;

        private ReadOnly _readOnlyConfiguration;
        private PersistedConfiguration _persistedConfiguration;
        private RuntimeState _runtimeState;
        private ReurMeasurement _reurConfig;
        private ReorMeasurement _reorConfig;
        private RearMeasurement _rearConfig;
        private FreeStyleMeasurement _freeStyleConfig;
        private RemMeasurement _remConfig;

        //Calibration 
        private Volume _currentVolume = new Volume();
        /// <summary>
        /// Level in dB last set through ChangeLevel, where CalcFileInputAtt turns it into a file
        /// attenuation for the current Sound.
        /// </summary>
        private int _currentLevel_dB = 65;
        private IChirpCalibration _chirpCalibration;
        private NoiseReductionMeasurement _noiseReductionConfig;

        #region application cache
        private IxbeVel.MediaConfiguration.MediaConfigurationCache _mediaConfigurationCache;
        #endregion

        TestModality _currentTestModality;
        private RoomCalibration _roomCalibration;
        private RoomCalibration _secondaryRoomCalibration;

        /// <summary>
        /// Fixed buffer size given to every control in SetupCommonSoundControl. The All settings
        /// notification applies it again, whatever throughput delay the configuration holds.
        /// </summary>
        private const int _throughputDelayDefault = 18;
        private const int _fftAdjustDefault = 2;
        private bool _sendEvent;
        private RecordMode _eventReceiver;
        /// <summary>
        /// Set by Resume so that the next Playing event from the primary player is reported as
        /// Resumed. It is cleared when a new list starts or a replay runs.
        /// </summary>
        private bool _resumeActive;

        /// <summary>
        /// True from PlayChirp until the chirp's end is handled. While it is set,
        /// OnPlayStateChanged and RemainingTimeChanged drop their events, and an auto-stop sends no
        /// Stopped report.
        /// </summary>
        private bool _chirpCalibrationOngoing;
        /// <summary>
        /// Set just before PlayNext is invoked after a chirp or an auto-stop. A manual stop during
        /// that gap emits a Playing then a Stopped report, and any Playing report passing
        /// PlayStateChanged clears the flag.
        /// </summary>
        private bool _inTransitionBetweenTwoStimuli;

        private AppliedReurType _appliedOeg;
        private AppliedRecdType _appliedRecd;
        private ISoundPresenter _probePresenter;
        private IProbeTypeProvider _probeTypeProvider;
        private BriteMex.Plugin.Rem.Logic.ServiceInterface.RemServiceInterface _serviceInterface;

        private List<IButtonConfig> _buttonConfigList;
        /// <summary>
        /// Set by a Stopped request in the four-argument Play, so the following PlayNext ends the
        /// sequence instead of starting the next button. It is cleared when playing starts or the
        /// sequence ends.
        /// </summary>
        private bool _stopSequence;
        private const string recordingFileName = "PMM_Recording.wav";
        /// <summary>
        /// Index into _buttonConfigList of the running button. Play with a list sets it to -1, so
        /// the first PlayNext moves it to 0.
        /// </summary>
        private int _playListIndex;
        private MeasurementProperties _measurementProperties;
        private ISynchronizeInvoke _syncObject;
        private bool _repeatPlayingLocal;
        /// <summary>
        /// Player for the running button's second signal, or null. LocalSetup chooses it, and play,
        /// stop, pause and repeat settings are mirrored to it.
        /// </summary>
        private RemSoundControl _secondarySoundPlayer;
        private OutputSelection _outputSelectorMemory;
        private Volume _volumeMemory = new Volume();
        private RMS _rms = new RMS();
        /// <summary>
        /// Reused buffers for the binaural check: GetBinauralCheckStatus copies the room
        /// calibration into the 161-point arrays and reduces them to 21 bands in the R21 arrays.
        /// </summary>
        private int[] _leftR21 = new int[21];
        private int[] _rightR21 = new int[21];
        private int[] _left161 = new int[161];
        private int[] _right161 = new int[161];
        /// <summary>
        /// Guards the one-time subscriptions in SetupPlayer, so repeated setups do not attach the
        /// configuration, client and modality handlers twice.
        /// </summary>
        private bool _firstSetup = true;

        #endregion Private Members

        /// <summary>
        /// Only stores its collaborators; no sound control exists until SetupPlayer runs. The
        /// service object is cast to both IProbeTypeProvider and RemServiceInterface, so its type
        /// must provide both or the constructor throws InvalidCastException.
        /// </summary>
        internal PlayerControl(ReadOnly readOnlyConfiguration, PersistedConfiguration configuration, RuntimeState runtimeState,
            RemMeasurement remConfig, ReurMeasurement reurConfig, ReorMeasurement reorConfig, RearMeasurement rearConfig,
            NoiseReductionMeasurement noiseReductionConfig, FreeStyleMeasurement freeStyleConfig,
            IxbeVel.MediaConfiguration.MediaConfigurationCache mediaConfigurationCache,
            IChirpCalibration chirpCalibration, BriteMex.Plugin.Rem.ISoundPresenter probePresenter, object service, object auricalHitDevice)
        {
            _readOnlyConfiguration = readOnlyConfiguration;
            _persistedConfiguration = configuration;
            _runtimeState = runtimeState;
            _reurConfig = reurConfig;
            _reorConfig = reorConfig;
            _rearConfig = rearConfig;
            _remConfig = remConfig;
            _noiseReductionConfig = noiseReductionConfig;
            _freeStyleConfig = freeStyleConfig;
            _mediaConfigurationCache = mediaConfigurationCache;

            //COPY from persisted configuration. 
            _roomCalibration = _persistedConfiguration.RoomCalibration;
            _secondaryRoomCalibration = _persistedConfiguration.SecondaryRoomCalibration;
            _chirpCalibration = chirpCalibration;

            _probePresenter = probePresenter;
            _probeTypeProvider = (IProbeTypeProvider)service;
            _serviceInterface = (RemServiceInterface)service;

            // Returned unchanged by GetDSDeviceHandler for the AuricalHit device type.
            _auricalHitDevice = auricalHitDevice;
        }

        #region Events

        /// <summary>
        /// Raised by remConfig_CurrentVolumeChanged with the new volume on both channels, whether
        /// or not a CD is playing.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<BriteMex.SoundUtility.Volume>> CurrentVolumeChanged;

        public event EventHandler<EventArgs<double>> MicrophoneSensitivityChanged;

        /// <summary>
        /// Forwarded only from the current primary player's RepeatPlayingChanged.
        /// </summary>
        public event EventHandler<EventArgs<bool>> RepeatPlayingChanged;

        /// <summary>
        /// Raised through GiveWarning for sound-control warnings, recording start failures, a
        /// missing recording for Repeat, failed chirps outside IMC mode and exceptions from queued
        /// play-state events. Nothing is raised when no handler is attached.
        /// </summary>
        public event WarningEventHandler Warning;

        /// <summary>
        /// This Event is triggerred from the chirp calibration used by the PlayerControl class.
        /// </summary>
        public event EventHandler<EventArgs<CalibrationResult>> ChirpCalibrationEnded;

        /// <summary>
        /// Raised with the bare PlayState by the PlayStateChanged override in play mode and by the
        /// PlayingAutoStopped override when the primary player stops by itself.
        /// </summary>
        public event EventHandler<EventArgs<PlayState>> WorkerThreadPlayStateChanged;

        /// <summary>
        /// Raised from LocalSetup each time a player is configured: true for an MPOMeasurementStart
        /// button, false otherwise. A button with a second signal therefore raises it twice.
        /// </summary>
        public event EventHandler<EventArgs<bool>> MPOMeasurementStatusUpdated;

        #endregion

        #region IPlayerControl Members

        public char[] AvailableCdDrives()
        {
            return AudioCD.GetCDDriveLetters();
        }

        public void TalkOver(bool on)
        {
            throw new NotImplementedException("TalkOver");
        }

        /// <summary>
        /// Reads and writes the value held in the REM configuration; no sound control is touched
        /// here.
        /// </summary>
        public double CurrentVolume
        {
            get
            {
                return _remConfig.CurrentVolume;
            }

            set
            {
                _remConfig.CurrentVolume = value;
            }
        }

        public double MicrophoneLevel
        {
            get
            {
                return _remConfig.MicrophoneSensitivity;
            }

            set
            {
                _remConfig.MicrophoneSensitivity = value;
            }
        }

        private object _auricalHitDevice;

        /// <summary>
        /// Switches primary_1 into recording. It becomes _primarySoundPlayer, so PlayingState and
        /// the sender filters follow it, and a playback still running in play mode is stopped
        /// first. Start failures are not rethrown: an InformativeException becomes a Warning event
        /// and anything else an exception dialog.
        /// </summary>
        public void Record(PlayState newState)
        {
            if (_primarySpeakerSoundControl_1 == null)
            {
                throw new InvalidOperationException(StringResource.strPlayerNotSetup);
            }
            _primarySoundPlayer = _primarySpeakerSoundControl_1;

            if (_primarySpeakerSoundControl_1.CurrentRecordMode != RecordMode.Record && _primarySpeakerSoundControl_1.State != PlayState.Stopped)
            {
                _primarySpeakerSoundControl_1.Stop();
            }
            // With RecordMode set to Record, the PlayStateChanged override and
            // sendplayStateChanged route later state events to RecordStateChanged instead of the
            // play path.
            _runtimeState.RecordMode = RecordMode.Record;
            switch (newState)
            {
                case PlayState.Playing:
                    {
                        try
                        {
                            this.RecordStart();
                            _primarySpeakerSoundControl_1.CurrentContext = RemSoundControl.Context.OtherMeasurement;
                            _primarySpeakerSoundControl_1.Play();
                        }
                        catch (Shared.Vsm.Types.InformativeException ie)
                        {
                            GiveWarning(ErrorCode.RecordingNotWorking, Guid.Empty, ie.Message);
                        }
                        catch (Exception e)
                        {
                            ExceptionHandler.ShowExceptionDialog(ErrorCode.RecordingNotWorking, e, true);
                        }
                        break;
                    }
                case PlayState.Stopped:
                    {
                        // The control is stopped first. RecordStop then detaches VU output and
                        // sends an empty VuData, so listeners receive an empty reading.
                        _primarySpeakerSoundControl_1.Stop();
                        this.RecordStop();
                        break;
                    }
                case PlayState.Paused:
                    {
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// Every recording goes to the same file name in the temporary folder, so a new recording
        /// is written to the same path as the previous one. VU and FFT generation are switched on
        /// for the input.
        /// </summary>
        private void RecordStart()
        {
            _primarySpeakerSoundControl_1.InputVuInterface = this;
            _primarySpeakerSoundControl_1.SoundSourceSelection = SoundSource.Recording;
            _primarySpeakerSoundControl_1.CurrentRecordMode = RecordMode.Record;
            _primarySpeakerSoundControl_1.RecordingFile = Path.Combine(Path.GetTempPath(), recordingFileName);
            _primarySpeakerSoundControl_1.GenerateFftAndVu(true);
        }

        /// <summary>
        /// Leaves primary_1 paused in record mode with VU and FFT generation running, and stores
        /// the two arguments in the matching fields.
        /// </summary>
        private void RecordStandBy(bool sendEvent, RecordMode eventReceiver)
        {
            _eventReceiver = eventReceiver;
            _sendEvent = sendEvent;

            _primarySpeakerSoundControl_1.CurrentRecordMode = RecordMode.Record;
            _runtimeState.RecordMode = RecordMode.Record;
            _primarySpeakerSoundControl_1.Pause();
            _primarySpeakerSoundControl_1.GenerateFftAndVu(true);
        }

        /// <summary>
        /// Reverses the VU wiring of RecordStart. The empty VuData goes through UpdateVuData to the
        /// VuDataChanged listeners.
        /// </summary>
        private void RecordStop()
        {
            _primarySpeakerSoundControl_1.InputVuInterface = null;
            _primarySpeakerSoundControl_1.GenerateFftAndVu(false);
            this.UpdateVuData(new VuData());
        }

        public bool Simulation
        {
            get
            {
                throw new NotImplementedException("Simulation");
            }

            set
            {
                throw new NotImplementedException("Simulation");
            }
        }

        private bool dontSaveMeasurement;

        /// <summary>
        /// Cleared by LocalPlay at every button start. While it is true,
        /// CreatePlayStateInfoEventArg reports save as false, whatever SaveMeasurement decided.
        /// </summary>
        public bool DontSaveMeasurement
        {
            get
            {
                return this.dontSaveMeasurement;
            }

            set
            {
                this.dontSaveMeasurement = value;
            }
        }

        /// <summary>
        /// Matches the persisted speaker, secondary speaker, headphone and microphone entries
        /// against the devices present now; a role whose device is not found stays null in the
        /// result. Roles are resolved in the order speaker, secondary, headphone, because each
        /// later role checks whether it got the same device as an earlier one and clones it before
        /// setting its own channels. Nothing is written back to the persisted configuration.
        /// </summary>
        public DeviceConfiguration GetValidatedDeviceConfiguration()
        {
            //Get Render devices ...
            DeviceConfiguration renderConfiguration = new DeviceConfiguration(this);

            DSDevice device = null;
            var renderDevices = GetRenderDevices();
            if (renderDevices != null)
            {
                if (this._persistedConfiguration.Devices != null && this._persistedConfiguration.Devices.SpeakerDevice != null)
                {
                    device = DSDev.GetRenderDevice(renderDevices, this._persistedConfiguration.Devices.SpeakerDevice);
                    if (device != null)
                    {
                        device.SelectedSpeakerChannels = this._persistedConfiguration.Devices.SpeakerDevice.SelectedSpeakerChannels;
                        renderConfiguration.SpeakerDevice = device;
                    }

                }

                if (this._persistedConfiguration.Devices != null && this._persistedConfiguration.Devices.SecondarySpeakerDevice != null)
                {
                    device = DSDev.GetRenderDevice(renderDevices, this._persistedConfiguration.Devices.SecondarySpeakerDevice);
                    if (device != null)
                    {
                        // When both speaker roles resolve to one device, the secondary's channel
                        // selection is set on the clone instead of the object already held as
                        // SpeakerDevice.
                        if (DSDev.CompareDevices(renderConfiguration.SpeakerDevice, device, true))
                        {
                            device = device.Clone();
                        }
                        device.SelectedSpeakerChannels = this._persistedConfiguration.Devices.SecondarySpeakerDevice.SelectedSpeakerChannels;
                        renderConfiguration.SecondarySpeakerDevice = device;
                    }
                }

                if (this._persistedConfiguration.Devices != null && this._persistedConfiguration.Devices.HeadphoneDevice != null)
                {
                    device = DSDev.GetRenderDevice(renderDevices, this._persistedConfiguration.Devices.HeadphoneDevice);
                    if (device != null)
                    {
                        if (DSDev.CompareDevices(renderConfiguration.SpeakerDevice, device, true) || DSDev.CompareDevices(renderConfiguration.SecondarySpeakerDevice, device, true))
                        {
                            device = device.Clone();
                        }

                        device.SelectedSpeakerChannels = this._persistedConfiguration.Devices.HeadphoneDevice.SelectedSpeakerChannels;
                        renderConfiguration.HeadphoneDevice = device;
                    }
                }

                // The AuricalHit speaker comes from a fixed definition rather than the persisted
                // devices and is set to the left channel. SetupPlayer clones it with the right
                // channel for the secondary controls.
                device = DSDev.GetRenderDevice(renderDevices, DeviceConfiguration.AuricalHitSpeakerDeviceDefinition);
                if (device != null)
                {
                    device.SelectedSpeakerChannels = SpeakerChannels.Left;
                    renderConfiguration.AuricalHitSpeakerDevice = device;
                }
            }

            //Get Capture devices ...
            var captureDevices = GetCaptureDevices();
            // The microphone is resolved only when capture devices can be listed and a microphone
            // was persisted; otherwise MicrophoneDevice is left unset.
            if (captureDevices != null && this._persistedConfiguration.Devices != null && this._persistedConfiguration.Devices.MicrophoneDevice != null)
            {
                var microphoneDevice = DSDev.GetCaptureDevice(captureDevices, this._persistedConfiguration.Devices.MicrophoneDevice);
                if (microphoneDevice != null)
                {
                    renderConfiguration.MicrophoneDevice = microphoneDevice;
                }
            }

            //Finish ...
            return renderConfiguration;
        }

        /// <summary>
        /// Two pin lists match when both are null, or when both have the same count and the same
        /// FriendlyName at each position. Order matters, so the same pins in another order do not
        /// match, and string.Compare here is case-sensitive.
        /// </summary>
        private static bool CompareDeviceInputs(List<BriteMex.SoundUtility.DSPin> list1, List<BriteMex.SoundUtility.DSPin> list2)
        {
            if (list1 == null && list2 == null)
                return true;

            if (list1 == null || list2 == null)
                return false;

            if (list1.Count != list2.Count)
                return false;

            for (int i = 0; i < list1.Count; i++)
            {
                if (string.Compare(list1[i].FriendlyName, list2[i].FriendlyName) != 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Last configuration passed to SetupPlayer. PlayerIsSetup and SecondarySpeakerAvailable
        /// read it.
        /// </summary>
        DeviceConfiguration _deviceConfiguration;

        public DeviceConfiguration DeviceConfiguration
        {
            get
            {
                return this._deviceConfiguration;
            }
        }

        /// <summary>
        /// Rebuilds all four sound controls for the given devices and must run before Record, Play
        /// or calibration. Each old control is unhooked and disposed before its replacement is
        /// created. Each new one is configured between BeginUpdate and EndUpdate in a try/finally,
        /// so the update ends even if a step throws. The new configuration is persisted before the
        /// controls are built.
        /// </summary>
        public void SetupPlayer(DeviceConfiguration deviceConfiguration)
        {
            // The devices persisted so far, which the speaker change checks below compare with.
            DeviceConfiguration persistedDevices = this._persistedConfiguration.Devices;
            _deviceConfiguration = deviceConfiguration;
            if (deviceConfiguration != null)
            {
                this._persistedConfiguration.Devices = deviceConfiguration;
            }

            // Subscriptions to configuration, client and test-modality changes are made once per
            // instance. The current modality is cached here so HandleTestmodalityChange and
            // ChirpCalibrationRequired work from it.
            if (this._firstSetup)
            {
                this._firstSetup = false;
                this._remConfig.OptionsChangedId += this.remConfig_OptionsChangedId;
                this._remConfig.ClientChanged += this.remConfig_ClientChanged;

                this._currentTestModality = this._runtimeState.CurrentTestModality;
                this._runtimeState.testModalityChanged += this.runtimeState_TestModalityChanged;
            }

            //Dispose the primary speaker sound control
            if (this._primarySpeakerSoundControl_1 != null)
            {
                this.RemoveSoundControlEvents(this._primarySpeakerSoundControl_1);
                this._primarySpeakerSoundControl_1.Dispose();
                this._primarySpeakerSoundControl_1 = null;
            }

            //Create a new primary speaker sound control
            this._primarySpeakerSoundControl_1 = new RemSoundControl(
				deviceConfiguration, this._readOnlyConfiguration.DebugValidation, this.soundControl_Warning, this._probePresenter
            );
            this._primarySpeakerSoundControl_1.BeginUpdate();
            try
            {
                this.SetupCommonSoundControl(this._primarySpeakerSoundControl_1);
                this.SetupPrimarySpeakerSoundControl(this._primarySpeakerSoundControl_1);
            }
            finally
            {
                this._primarySpeakerSoundControl_1.EndUpdate();
            }

            //Dispose the secondary speaker sound control for primary speaker
            if (this._primarySpeakerSoundControl_2 != null)
            {
                this.RemoveSoundControlEvents(this._primarySpeakerSoundControl_2);
                this._primarySpeakerSoundControl_2.Dispose();
                this._primarySpeakerSoundControl_2 = null;
            }

            //Create a new secondary speaker sound control for primary speaker
            this._primarySpeakerSoundControl_2 = new RemSoundControl(
				deviceConfiguration.SpeakerDevice, deviceConfiguration.AuricalHitSpeakerDevice, this._readOnlyConfiguration.DebugValidation, this.soundControl_Warning
            );
            // primary_2 is built from the speaker and AuricalHit devices and gets the same primary
            // room calibration and offsets as primary_1, so a second signal on the primary speaker
            // plays with matching corrections.
            this._primarySpeakerSoundControl_2.BeginUpdate();
            try
            {
                this.SetupCommonSoundControl(this._primarySpeakerSoundControl_2);
                this.SetupPrimarySpeakerSoundControl(this._primarySpeakerSoundControl_2);
            }
            finally
            {
                this._primarySpeakerSoundControl_2.EndUpdate();
            }

            //If we've changed the speaker, reset the calibration offset.
            if (persistedDevices == null ||
                persistedDevices.SpeakerDevice == null ||
                deviceConfiguration == null ||
                deviceConfiguration.SpeakerDevice == null ||
                persistedDevices.SpeakerDevice.DeviceName != deviceConfiguration.SpeakerDevice.DeviceName)
            {
                // For example, a first setup with no persisted speaker, or a switch to a speaker
                // with a different DeviceName, marks the primary speaker calibration as not
                // calibrated.
                this._persistedConfiguration.SpeakerCalibration.IsCalibrated = false;
            }

            //Dispose the primary speaker sound control for secondary speaker
            if (this._secondarySpeakerSoundControl_1 != null)
            {
                this.RemoveSoundControlEvents(this._secondarySpeakerSoundControl_1);
                this._secondarySpeakerSoundControl_1.Dispose();
                this._secondarySpeakerSoundControl_1 = null;
            }

            //Create a new primary speaker sound control for secondary speaker
            DSDevice specialAuricalHitSpeakerDevice = (null != deviceConfiguration.AuricalHitSpeakerDevice) ? deviceConfiguration.AuricalHitSpeakerDevice.Clone() : null;
            // Both secondary controls share one clone of the AuricalHit device set to the right
            // channel. The left-channel object given to primary_2 is not changed.
            if (null != specialAuricalHitSpeakerDevice)
            {
                specialAuricalHitSpeakerDevice.SelectedSpeakerChannels = SpeakerChannels.Right;
            }
            this._secondarySpeakerSoundControl_1 = new RemSoundControl
                (deviceConfiguration.SecondarySpeakerDevice, specialAuricalHitSpeakerDevice, this._readOnlyConfiguration.DebugValidation, this.soundControl_Warning);
            this._secondarySpeakerSoundControl_1.BeginUpdate();
            try
            {
                this.SetupCommonSoundControl(this._secondarySpeakerSoundControl_1);
                this.SetupSecondarySpeakerSoundControl(this._secondarySpeakerSoundControl_1);
                // Both secondary controls are put in play mode explicitly; recording is only
                // started on primary_1.
                this._secondarySpeakerSoundControl_1.CurrentRecordMode = RecordMode.Play;
            }
            finally
            {
                this._secondarySpeakerSoundControl_1.EndUpdate();
            }

            //Dispose the secondary speaker sound control for secondary speaker
            if (this._secondarySpeakerSoundControl_2 != null)
            {
                this.RemoveSoundControlEvents(this._secondarySpeakerSoundControl_2);
                this._secondarySpeakerSoundControl_2.Dispose();
                this._secondarySpeakerSoundControl_2 = null;
            }

            //Create a new secondary speaker sound control for secondary speaker
            this._secondarySpeakerSoundControl_2 = new RemSoundControl
                (deviceConfiguration.SecondarySpeakerDevice, specialAuricalHitSpeakerDevice, this._readOnlyConfiguration.DebugValidation, this.soundControl_Warning);
            this._secondarySpeakerSoundControl_2.BeginUpdate();
            try
            {
                this.SetupCommonSoundControl(this._secondarySpeakerSoundControl_2);
                this.SetupSecondarySpeakerSoundControl(this._secondarySpeakerSoundControl_2);
                this._secondarySpeakerSoundControl_2.CurrentRecordMode = RecordMode.Play;
            }
            finally
            {
                this._secondarySpeakerSoundControl_2.EndUpdate();
            }

            //If we've changed the speaker, reset the calibration offset.
            if (persistedDevices == null ||
                !persistedDevices.SecondarySpeakerEnabled ||
                deviceConfiguration == null ||
                !deviceConfiguration.SecondarySpeakerEnabled ||
                persistedDevices.SecondarySpeakerDevice.DeviceName != deviceConfiguration.SecondarySpeakerDevice.DeviceName)
            {
                // The secondary calibration is also marked as not calibrated whenever the
                // secondary speaker is disabled before or after this setup, not only when its
                // DeviceName changes.
                this._persistedConfiguration.SecondarySpeakerCalibration.IsCalibrated = false;
            }

            // Removing the handler before adding it keeps exactly one subscription on the chirp
            // calibration, however often SetupPlayer runs.
            this._chirpCalibration.CalibrationEnded -= this.chirpCalibration_CalibrationEnded;
            this._chirpCalibration.CalibrationEnded += this.chirpCalibration_CalibrationEnded;
        }

        /// <summary>
        /// Raw FFT offsets come per ear from the secondary speaker calibration. LTASS offsets come
        /// from the shared hit-box calibration, the same values the primary controls get.
        /// </summary>
        private void SetupSecondarySpeakerSoundControl(RemSoundControl secondarySpeakerSoundControl)
        {
            secondarySpeakerSoundControl.RoomCalibration = this._secondaryRoomCalibration;
            secondarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.RawFft, Ear.Left, this._persistedConfiguration.SecondarySpeakerCalibration[EarStates.Left].CalibrationOffset);
            secondarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.RawFft, Ear.Right, this._persistedConfiguration.SecondarySpeakerCalibration[EarStates.Right].CalibrationOffset);
            secondarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.LTASS, Ear.Left, this._persistedConfiguration.HitBoxCalibration[EarStates.Left].CalibrationOffset);
            secondarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.LTASS, Ear.Right, this._persistedConfiguration.HitBoxCalibration[EarStates.Right].CalibrationOffset);
        }

        /// <summary>
        /// Same as the secondary setup, but with the primary room calibration and the primary
        /// speaker offsets; the LTASS offsets are again the shared hit-box values.
        /// </summary>
        private void SetupPrimarySpeakerSoundControl(RemSoundControl primarySpeakerSoundControl)
        {
            primarySpeakerSoundControl.RoomCalibration = this._roomCalibration;
            primarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.RawFft, Ear.Left, this._persistedConfiguration.SpeakerCalibration[EarStates.Left].CalibrationOffset);
            primarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.RawFft, Ear.Right, this._persistedConfiguration.SpeakerCalibration[EarStates.Right].CalibrationOffset);
            primarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.LTASS, Ear.Left, this._persistedConfiguration.HitBoxCalibration[EarStates.Left].CalibrationOffset);
            primarySpeakerSoundControl.SetCalibrationOffset(OutputSelection.LTASS, Ear.Right, this._persistedConfiguration.HitBoxCalibration[EarStates.Right].CalibrationOffset);
        }

        #region Setup SoundControl

        /// <summary>
        /// Settings common to all four controls. Events are attached here, so every control created
        /// in SetupPlayer reports to this class, and RemoveSoundControlEvents detaches the same six
        /// handlers before disposal.
        /// </summary>
        private void SetupCommonSoundControl(RemSoundControl currentSoundControl)
        {
            currentSoundControl.ForceMono = this._readOnlyConfiguration.ForceMono;
            currentSoundControl.BufferSize = _throughputDelayDefault;
            currentSoundControl.FftAdjust = _fftAdjustDefault;
            currentSoundControl.InputVuInterface = this;
            currentSoundControl.ControlUnusedMixerLines = this._remConfig.AdvancedSettings.ControlUnusedMixerLines;
            currentSoundControl.CurrentContext = RemSoundControl.Context.OtherMeasurement;

            this.AddSoundControlEvents(currentSoundControl);
            currentSoundControl.MicrophoneLevel = this._remConfig.MicrophoneSensitivity;
        }

        private void AddSoundControlEvents(RemSoundControl currentSoundControl)
        {
            currentSoundControl.ContextEvents.PlayStateChanged += this.soundControl_PlayStateChanged;
            currentSoundControl.ContextEvents.RepeatPlayingChanged += this.soundControl_RepeatPlayingChanged;
            currentSoundControl.ContextEvents.CdIsPresentChanged += this.CdIsPresentChanged;
            currentSoundControl.ContextEvents.RemainingTimeChanged += this.RemainingTimeChanged;
            // PlayingAutoStopped has two handlers. The PlayingAutoStopped override forwards a
            // worker-thread Stopped and the base handling. soundControl_PlayingAutoStopped stops
            // the other players and moves to the next button. Both ignore controls other than the
            // current primary player.
            currentSoundControl.ContextEvents.PlayingAutoStopped += this.PlayingAutoStopped;
            currentSoundControl.ContextEvents.PlayingAutoStopped += this.soundControl_PlayingAutoStopped;
        }

        private void RemoveSoundControlEvents(RemSoundControl currentSoundControl)
        {
            currentSoundControl.ContextEvents.PlayStateChanged -= this.soundControl_PlayStateChanged;
            currentSoundControl.ContextEvents.RepeatPlayingChanged -= this.soundControl_RepeatPlayingChanged;
            currentSoundControl.ContextEvents.CdIsPresentChanged -= this.CdIsPresentChanged;
            currentSoundControl.ContextEvents.RemainingTimeChanged -= this.RemainingTimeChanged;
            currentSoundControl.ContextEvents.PlayingAutoStopped -= this.PlayingAutoStopped;
            currentSoundControl.ContextEvents.PlayingAutoStopped -= this.soundControl_PlayingAutoStopped;
        }

        #endregion Setup SoundControl

        public bool IsChirpCalibrating()
        {
            return this._chirpCalibration.Calibrating;
        }

        // callback from Client that have changed
        private void remConfig_ClientChanged(
            ref IxbeVel.MeasurementMetaData.Interface.Client client,
            List<ClientDetails> modifiedDetails)
        {
            // A client change deletes the recording held by primary_1; the changed details are not
            // inspected.
            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.DeleteRecording();
            }
        }

        // called by the chirpCalibration class when ended
        private void chirpCalibration_CalibrationEnded(object sender, EventArgs<CalibrationResult> e)
        {
            // Handles the end of a primary or secondary chirp, and forwards ChirpCalibrationEnded
            // first in every case, even after an abort. On failure or a stop request, the ongoing
            // flag is cleared before the Stopped report, because OnPlayStateChanged drops reports
            // while it is set. The message is shown only outside IMC mode. On success, the
            // spectrum correction is settled and PlayNext starts the secondary chirp or the first
            // button.
            bool success = e.Value.Success;
            if (this.ChirpCalibrationEnded != null)
            {
                this.ChirpCalibrationEnded(this, e);
            }

            if (!this._chirpCalibrationOngoing)
            {
                // If chirp calibration has been aborted we do not want 
                // to start sending vu data and chirp.
                return;
            }

            OdsTrace.Instance.WriteVerbose("ChirpCalibration Ended");

            if (!success || this._stopSequence == true)
            {
                this._chirpCalibrationOngoing = false;
                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Stopped, false, true)));
                if (!this._serviceInterface.ImcMode)
                    DisplayMessage(e.Value.ErrorCode, e.Value.ErrorMessage);
            }
            else
            {
                HandleSpectrumCorrection();

                this._chirpCalibrationOngoing = false;
                this._inTransitionBetweenTwoStimuli = true;
                // ISynchronizeInvoke.Invoke blocks until PlayNext has run on the sync object's
                // thread.
                this.SyncObject.Invoke((ThreadStart)delegate
                {
                    this.PlayNext();
                }, null);
            }

        }

        /// <summary>
        /// A chirp spectrum correction survives only when all of these hold: both ears carry a
        /// WI100WB, WI100N or WI100Auto probe; the first button measures binaurally; the configured
        /// behaviour is not NoAction; a limit is exceeded; and the behaviour applied is
        /// MusicalAnalysis or Force. In every other case the correction arrays are zeroed.
        /// MusicalAnalysis also splits the list into per-ear runs, and Force sets the list to null.
        /// </summary>
        private void HandleSpectrumCorrection()
        {
            if (this._probeTypeProvider.AttachedProbeType[EarStates.Left] == ProbeType.WI100WB ||
                this._probeTypeProvider.AttachedProbeType[EarStates.Left] == ProbeType.WI100N ||
                this._probeTypeProvider.AttachedProbeType[EarStates.Left] == ProbeType.WI100Auto)
            {
                if (this._probeTypeProvider.AttachedProbeType[EarStates.Right] == ProbeType.WI100WB ||
                    this._probeTypeProvider.AttachedProbeType[EarStates.Right] == ProbeType.WI100N ||
                    this._probeTypeProvider.AttachedProbeType[EarStates.Right] == ProbeType.WI100Auto)
                {
                    if (this._buttonConfigList[0].MeasurementEarSelection == EarStates.Binaural &&
                        this._remConfig.BinauralCheckBehavior != BinauralCheckBehavior.NoAction)
                    {
                        //Calculate the spectrum correction based on left and right channel Room Calibration
                        this.CalculateSpectrumCorrection();

                        double maxDifferencePerFrequencyBand = 0.0;
                        double leftChirpRms = 0;
                        double rightChirpRms = 0;
                        double signalDifferenceInRMSOverRange = 0;
                        BinauralCheckStatus status = GetBinauralCheckStatus(out maxDifferencePerFrequencyBand, out leftChirpRms, out rightChirpRms, out signalDifferenceInRMSOverRange);
                        BinauralCheckBehavior behavior = BinauralCheckBehavior.NoAction;
                        // Statuses are compared by order (InsideLimits below ExceedingFirstLimit
                        // below ExceedingSecondLimit), so any exceeded limit enters this switch.
                        // With AskUser the user's answer decides; MusicalAnalysis and Force are
                        // applied as configured.
                        if (status > BinauralCheckStatus.InsideLimits)
                        {
                            switch (this._remConfig.BinauralCheckBehavior)
                            {
                                case BinauralCheckBehavior.AskUser:
                                    // The dialog needs the sync object's thread, so
                                    // SelectBehaviour is called through Invoke with the overall
                                    // RMS difference divided by ten and the largest band
                                    // difference.
                                    behavior = (BinauralCheckBehavior)this.SyncObject.Invoke(
                                        new PlayerControl.SelectBehaviourDelegate(this.SelectBehaviour),
                                        new object[] { signalDifferenceInRMSOverRange / 10, maxDifferencePerFrequencyBand });
                                    break;
                                case BinauralCheckBehavior.MusicalAnalysis:
                                    behavior = this._remConfig.BinauralCheckBehavior;
                                    break;
                                case BinauralCheckBehavior.Force:
                                    behavior = BinauralCheckBehavior.Force;
                                    break;
                            }
                        }

                        if (behavior == BinauralCheckBehavior.NoAction)
                        {
                            ClearSpectrumCorrection();
                        }

                        UpdateButtonConfigList(behavior);

                        return;
                    }
                }
            }

            ClearSpectrumCorrection();
        }

        /// <summary>
        /// One 161-point correction per ear. The arrays are filled and cleared in place and never
        /// replaced, so a reference taken from ChirpSpectrumCorrection always shows the latest
        /// values.
        /// </summary>
        private Dictionary<Ear, int[]> chirpSpectrumCorrection = new Dictionary<Ear, int[]>()
        {
        {Ear.Left, new int[161]},
        {Ear.Right, new int[161]}
        };

        /// <summary>
        /// Each point is the binaural room calibration minus that ear's room calibration. For
        /// instance, binaural 120 and left 100 at one point give a left correction of 20 there.
        /// </summary>
        private void CalculateSpectrumCorrection()
        {
            foreach (Ear ear in Enum.GetValues(typeof(Ear)))
            {
                for (int i = 0; i < chirpSpectrumCorrection[ear].Length; i++)
                {
                    chirpSpectrumCorrection[ear][i] = this.RoomCalibration[EarStates.Binaural][i] - this.RoomCalibration[ToEarStates(ear)][i];
                }
            }
        }

        private void ClearSpectrumCorrection()
        {
            Array.Clear(chirpSpectrumCorrection[Ear.Left], 0, chirpSpectrumCorrection[Ear.Left].Length);
            Array.Clear(chirpSpectrumCorrection[Ear.Right], 0, chirpSpectrumCorrection[Ear.Right].Length);
        }

        public Dictionary<Ear, int[]> ChirpSpectrumCorrection
        {
            get
            {
                return chirpSpectrumCorrection;
            }
        }

        private void DisplayMessage(ErrorCode errorCode, string message)
        {
            this.GiveWarning(errorCode, Guid.Empty, message);
        }


        /// <summary>
        /// Decides from the running button's save flags whether its Stopped report asks for saving.
        /// An auto-stop saves when the on-sound-end flag matching the spectrum type (frequency,
        /// time or UTTFOT) is set. A manual stop needs the manual frequency or time flag, or, in
        /// IMC mode during Verification with microphone input, the on-sound-end time flag. A
        /// frequency button with only ManualSaveFreq saves on a manual stop but not on an
        /// auto-stop.
        /// </summary>
        private bool SaveMeasurement(bool playerAutoStopped)
        {
            bool saveMeasurement = false;
            IButtonConfig buttonConfig = this.GetRunningButtonConfig();
            if (buttonConfig != null)
            {
                if (playerAutoStopped)
                {
                    saveMeasurement = (((buttonConfig.SaveFlags & SaveFlags.OnSoundEndSaveFreq) == SaveFlags.OnSoundEndSaveFreq && buttonConfig.SpectrumType == SpectrumType.Otoplan_SpectrumFrequency) ||
                                       ((buttonConfig.SaveFlags & SaveFlags.OnSoundEndSaveTime) == SaveFlags.OnSoundEndSaveTime && buttonConfig.SpectrumType == SpectrumType.Oth_SpectrumTime) ||
                                       ((buttonConfig.SaveFlags & SaveFlags.OnSoundEndSaveUTTFOT) == SaveFlags.OnSoundEndSaveUTTFOT && buttonConfig.SpectrumType == SpectrumType.UTTFOT));
                }
                else
                {
                    saveMeasurement = (((buttonConfig.SaveFlags & SaveFlags.ManualSaveFreq) == SaveFlags.ManualSaveFreq && buttonConfig.SpectrumType == SpectrumType.Otoplan_SpectrumFrequency) ||
                                       ((buttonConfig.SaveFlags & SaveFlags.ManualSaveTime) == SaveFlags.ManualSaveTime && buttonConfig.SpectrumType == SpectrumType.Oth_SpectrumTime) ||
                                       ((buttonConfig.SaveFlags & SaveFlags.OnSoundEndSaveTime) == SaveFlags.OnSoundEndSaveTime && buttonConfig.SpectrumType == SpectrumType.Oth_SpectrumTime && _runtimeState.CurrentTestModality == TestModality.Verification && buttonConfig.SoundSource == SoundSource.FromMicrophone && _serviceInterface.ImcMode == true));
                }
            }

            return saveMeasurement;
        }

        /// <summary>
        /// Mark that the next event from the primary player was caused by InitiateReplay or
        /// InitiateLTASSMeasurement. sendplayStateChanged then restarts playback instead of ending
        /// the measurement.
        /// </summary>
        bool replayActive = false;
        bool lTASSsequenceOngoing = false;
        double lTASSDuration;

        /// <summary>
        /// Runs when the current primary player reaches its end by itself. The other players are
        /// stopped. Unless a chirp is in progress, a Stopped report goes out with the auto-stop
        /// save decision and lastInSequence worked out from the list position. PlayNext then runs
        /// on the sync thread.
        /// </summary>
        private void soundControl_PlayingAutoStopped(object sender, System.EventArgs e)
        {
            if (sender != this._primarySoundPlayer)
            {
                return;
            }

            StopAllPlayers();

            OdsTrace.Instance.WriteVerbose("Autoplaying stopped - 6");
            if (this._chirpCalibrationOngoing == true)
            {
                OdsTrace.Instance.WriteVerbose("Autoplaying stopped - chirpCalibrationOngoing");
            }
            else
            {
                bool saveMeasurement = SaveMeasurement(true);

                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Stopped, saveMeasurement, null)));
            }
            //used when no more play item is set. NextPlay will do a real stop.
            this._inTransitionBetweenTwoStimuli = true;
            this.SyncObject.Invoke((ThreadStart)delegate
            {
                this.PlayNext();
            }, null);
        }

        /// <summary>
        /// Stops every control that is not the current primary player. When called from the
        /// auto-stop handler, the primary player has already stopped on its own.
        /// </summary>
        private void StopAllPlayers()
        {
            if (this._primarySpeakerSoundControl_1 != null && this._primarySpeakerSoundControl_1 != this._primarySoundPlayer)
            {
                this._primarySpeakerSoundControl_1.Stop();
            }

            if (this._primarySpeakerSoundControl_2 != null && this._primarySpeakerSoundControl_2 != this._primarySoundPlayer)
            {
                this._primarySpeakerSoundControl_2.Stop();
            }

            if (this._secondarySpeakerSoundControl_1 != null && this._secondarySpeakerSoundControl_1 != this._primarySoundPlayer)
            {
                this._secondarySpeakerSoundControl_1.Stop();
            }

            if (this._secondarySpeakerSoundControl_2 != null && this._secondarySpeakerSoundControl_2 != this._primarySoundPlayer)
            {
                this._secondarySpeakerSoundControl_2.Stop();
            }
        }

        /// <summary>
        /// Dispatches one setting change by id, unboxing ValueObject to the type each handler
        /// expects. The All case reads from the sender cast to RemMeasurement and reapplies
        /// mixer-line control, the fixed default throughput delay, volume and microphone
        /// sensitivity; CD attenuation is not part of it. Other ids are ignored.
        /// </summary>
        private void remConfig_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            MeasurementSettingsNotificationID settings = e.Id;
            switch (settings)
            {
                case MeasurementSettingsNotificationID.ControlUnusedMixerLines:
                    this.remConfig_ControlUnusedMixerLinesChanged((bool)e.ValueObject);
                    break;
                case MeasurementSettingsNotificationID.ThroughputDelay:
                    this.remConfig_ThroughputDelayChanged((int)e.ValueObject);
                    break;
                case MeasurementSettingsNotificationID.CurrentVolume:
                    this.remConfig_CurrentVolumeChanged((double)e.ValueObject);
                    break;
                case MeasurementSettingsNotificationID.MicrophoneSensitivity:
                    this.remConfig_MicrophoneSensitivityChanged((double)e.ValueObject);
                    break;
                case MeasurementSettingsNotificationID.SoundAttenuationCd:
                    this.remConfig_SoundAttenuationCdChanged((double)e.ValueObject);
                    break;
                case MeasurementSettingsNotificationID.All:
                    RemMeasurement remConfig = (RemMeasurement)sender;
                    this.remConfig_ControlUnusedMixerLinesChanged(remConfig.AdvancedSettings.ControlUnusedMixerLines);
                    this.remConfig_ThroughputDelayChanged(_throughputDelayDefault);
                    this.remConfig_CurrentVolumeChanged(remConfig.CurrentVolume);
                    this.remConfig_MicrophoneSensitivityChanged(remConfig.MicrophoneSensitivity);
                    break;
            }
        }


        /// <summary>
        /// Gets if PlayerControl is setup.
        /// </summary>
        public bool PlayerIsSetup
        {
            // Requires primary_1 and a stored device configuration with a speaker. A setup whose
            // configuration has no SpeakerDevice still reports false.
            get
            {
                if ((this._primarySpeakerSoundControl_1 != null) &&
                    this._deviceConfiguration != null &&
                    this._deviceConfiguration.SpeakerDevice != null)
                {
                    return true;
                }
                return false;
            }
        }

        public List<BriteMex.SoundUtility.DSDevice> GetRenderDevices()
        {
            return SoundControlBase.GetDeviceList(SoundControlBase.DeviceType.Render);
        }

        public List<BriteMex.SoundUtility.DSDevice> GetCaptureDevices()
        {
            return SoundControlBase.GetDeviceList(SoundControlBase.DeviceType.Capture);
        }

        /// <summary>
        /// Playing always restarts primary_1 over the whole sound (-1, -1 give no start position or
        /// length). Stop and pause go to the current primary player and, if one is set, to the
        /// second-signal player.
        /// </summary>
        public void Play(PlayState newState)
        {
            if (newState == PlayState.Playing)
            {
                _primarySoundPlayer = _primarySpeakerSoundControl_1;
                
                this.Play(newState, -1, -1, this._primarySoundPlayer);
            }
            else
            {
                this.Play(newState, -1, -1, this._primarySoundPlayer);
                if (this._secondarySoundPlayer != null)
                {
                    this.Play(newState, -1, -1, this._secondarySoundPlayer);
                }
            }
        }


        /// <summary>
        /// Acts only while playing or paused: it flags a replay and stops. sendplayStateChanged
        /// turns the resulting Stopped event into an intermediate report plus RunResetPlay.
        /// </summary>
        public void InitiateReplay()
        {
            if (this.PlayingState == PlayState.Playing ||
                this.PlayingState == PlayState.Paused)
            {
                this.replayActive = true;
                this.Play(PlayState.Stopped);
            }
        }

        /// <summary>
        /// Plays the running button again without repeat playing. A noise-reduction button with an
        /// odd index first moves to the even index below it, for example 3 becomes 2.
        /// </summary>
        private void RunResetPlay()
        {
            this.replayActive = false;
            this._resumeActive = false;

            IButtonConfig buttonConfig = this._buttonConfigList[this._playListIndex];
            if ((buttonConfig is NoiseReductionButtonConfig) && buttonConfig.ButtonIndex % 2 == 1)
            {
                buttonConfig.SetButtonIndex(buttonConfig.ButtonIndex - 1);
            }

            // Route the button config down to the replaying session, where the original UTTFOT is run again
            LocalPlay(PlayState.Playing, buttonConfig, false);
        }

        /// <summary>
        /// Acts only while playing: it stores the LTASS duration and stops, so the Stopped event
        /// leads to RunLTASSMeasurement.
        /// </summary>
        public void InitiateLTASSMeasurement(double durationLTASS)
        {
            if (this.PlayingState == PlayState.Playing)
            {
                this.lTASSsequenceOngoing = true;
                this.lTASSDuration = durationLTASS;
                this.Play(PlayState.Stopped);
            }
        }

        /// <summary>
        /// Plays a clone of the running button with the LTASS duration and the frequency spectrum
        /// type. The list still holds the unchanged button, so GetRunningButtonConfig keeps
        /// returning it. The flag is cleared before LocalPlay, so the next stop is handled as an
        /// ordinary one.
        /// </summary>
        private void RunLTASSMeasurement()
        {
            IButtonConfig buttonConfig = this.CloneRunningButtonConfig();
            if (buttonConfig != null)
            {
                buttonConfig.DurationTime = this.lTASSDuration;
                buttonConfig.SpectrumType = SpectrumType.Otoplan_SpectrumFrequency;
                this.lTASSsequenceOngoing = false;
                LocalPlay(PlayState.Playing, buttonConfig, false);
            }
        }

        /// <summary>
        /// Starts a sequence. Replay, LTASS, resume and secondary-chirp state is reset, every
        /// button takes the ear selection from the runtime state, and the index goes to -1. For
        /// Playing, a primary chirp runs first when required, and its end continues with PlayNext.
        /// Otherwise the open-REM spectrum correction is settled and PlayNext starts at once. Any
        /// other state goes to the single-state Play.
        /// </summary>
        public void Play(PlayState newState, List<IButtonConfig> buttonConfigList, MeasurementProperties measurementProperties)
        {
            this._secondaryChirpInitiated = false;
            OdsTrace.Instance.WriteVerbose("Play - 1");

            this.lTASSsequenceOngoing = false;
            this.replayActive = false;
            this._resumeActive = false;

            this.RepeatPlayingLocal = measurementProperties.RepeatPlaying;
            this._measurementProperties = measurementProperties;

            this._playListIndex = -1;

            foreach (IButtonConfig it in buttonConfigList)
            {
                it.MeasurementEarSelection = _runtimeState.MeasurementEarSelection;
            }
            this._buttonConfigList = buttonConfigList;


            if (newState == PlayState.Playing)
            {
                this._stopSequence = false;

                _primarySoundPlayer = _primarySpeakerSoundControl_1;

                if (PrimaryChirpCalibrationRequired(buttonConfigList) == true)
                {
                    PlayChirp(buttonConfigList, false);
                    return;
                }

                if (_remConfig.FittingDetails.UseOpenRemCalibration)
                {
                    HandleSpectrumCorrection();
                }

                PlayNext();
            }
            else
            {
                this.Play(newState); // for the case when CalibrationVolume is modified        
            }
        }

        /// <summary>
        /// User offsets given to each player in LocalSetup, added point by point to the P2S table
        /// when that applies. A new value takes effect for the next player configured.
        /// </summary>
        BriteMex.Plugin.Rem.Data.StateStore.IntVector161 _offsetValues = new BriteMex.Plugin.Rem.Data.StateStore.IntVector161();

        public BriteMex.Plugin.Rem.Data.StateStore.IntVector161 OffsetValues
        {
            get
            {
                return this._offsetValues;
            }
            set
            {
                this._offsetValues = value;
            }
        }

        /// <summary>
        /// Compares the left and right chirp room calibration in the range 500Hz..2000Hz,
        /// both per frequency band and as overall RMS difference, against the binaural check limits.
        /// </summary>
        /// <returns>the worst limit status found</returns>
        private BinauralCheckStatus GetBinauralCheckStatus(out double maxDifferencePerFrequencyBand, out double leftChirpRms, out double rightChirpRms, out double rmsPowerDifferenceInRange)
        {
            BinauralCheckStatus status1 = BinauralCheckStatus.InsideLimits;
            BinauralCheckStatus status2 = BinauralCheckStatus.InsideLimits;

            StringBuilder freqStr = null;
            StringBuilder leftSpecStr = null;
            StringBuilder rightSpecStr = null;
            StringBuilder diffSpecStr = null;
            double diffVal;

            maxDifferencePerFrequencyBand = 0;
            CurveTypes.R21 startRange = CurveTypes.R21.f_500_Hz;
            CurveTypes.R21 stopRange = CurveTypes.R21.f2000_Hz;

            double powerL = 0.0d;
            double powerR = 0.0d;

            rmsPowerDifferenceInRange = 0.0d;

            // The room calibration is copied into reusable buffers and reduced from 161 points to
            // the 21 bands used below.
            Array.Copy(((IntVector161)this.RoomCalibration[EarStates.Left]).Data, _left161, _left161.Length);
            Array.Copy(((IntVector161)this.RoomCalibration[EarStates.Right]).Data, _right161, _right161.Length);

            ProtocolHandler.Convert161To21Resolution(_left161, _leftR21);
            ProtocolHandler.Convert161To21Resolution(_right161, _rightR21);

            int nrLoevens = 0;
            // All bands up to 10 kHz are written to the trace lines, but only 500 Hz to 2000 Hz
            // take part in the limit checks and power sums.
            for (CurveTypes.R21 it = 0; it <= CurveTypes.R21.f10000_Hz; ++it)
            {
                if (leftSpecStr == null)
                {
                    freqStr = new StringBuilder("Chirp Freq : ");
                    leftSpecStr = new StringBuilder("Chirp left : ");
                    rightSpecStr = new StringBuilder("Chirp right: ");
                    diffSpecStr = new StringBuilder("Chirp err  : ");
                }

                freqStr.Append(String.Format("{0,6}", CurveTypes.r21Values[it]));
                leftSpecStr.Append(String.Format("{0,6:##0.0}", _leftR21[(int)it] / 10.0d));
                rightSpecStr.Append(String.Format("{0,6:##0.0}", _rightR21[(int)it] / 10.0d));
                diffSpecStr.Append(String.Format("{0,6:##0.0}", (_leftR21[(int)it] - _rightR21[(int)it]) / 20.0d));

                if (it >= startRange && it <= stopRange)
                {
                    // Values are in tenths of a dB, and the band difference is half of |left -
                    // right|. For example, left 60 and right 20 give 20, which the error trace
                    // line shows as 2.0.
                    diffVal = Math.Abs((_leftR21[(int)it] - _rightR21[(int)it]) / 2.0d);

                    if (diffVal > maxDifferencePerFrequencyBand)
                    {
                        maxDifferencePerFrequencyBand = diffVal;
                    }

                    // The second limit is tested first, and the first limit only raises status2
                    // while it is below ExceedingSecondLimit, so a later band can never lower an
                    // earlier, worse result.
                    if (diffVal > this._readOnlyConfiguration.BinauralCheckLimits.SecondLimitFrequencyBand[(int)it])
                    {
                        status2 = BinauralCheckStatus.ExceedingSecondLimit;
                    }
                    else if (diffVal > this._readOnlyConfiguration.BinauralCheckLimits.FirstLimitFrequencyBand[(int)it] && status2 < BinauralCheckStatus.ExceedingSecondLimit)
                    {
                        status2 = BinauralCheckStatus.ExceedingFirstLimit;
                    }

                    ++nrLoevens;

                    // 10^(0.01 * v) turns a level v in tenths of a dB into linear power. For v =
                    // 100 (10 dB), this adds 10.
                    powerL += Math.Pow(10.0d, 0.01 * _leftR21[(int)it]);
                    powerR += Math.Pow(10.0d, 0.01 * _rightR21[(int)it]);
                }
            }

            freqStr.Append(" Hz");
            leftSpecStr.Append(" dB");
            rightSpecStr.Append(" dB");
            diffSpecStr.Append(" dB");

            // Back to tenths of a dB: a summed power of 10 gives 100 * log10(10) = 100, that is
            // 10.0 dB. The int cast drops fractions.
            leftChirpRms = (int)(100 * Math.Log10(powerL));
            rightChirpRms = (int)(100 * Math.Log10(powerR));
            rmsPowerDifferenceInRange = Math.Abs((leftChirpRms - rightChirpRms));

            OdsTrace.Instance.WriteVerbose(string.Format("Chirp in range {0} - {1} RmsDifference: {2:0.0} dB MaxPerBandDifference: {3:0.0} dB", startRange, stopRange, rmsPowerDifferenceInRange / 10.0, maxDifferencePerFrequencyBand / 10.0));

            // The absolute RMS difference is checked against the overall limits; the method
            // returns the worse of this status and the per-band status.
            if (rmsPowerDifferenceInRange > this._readOnlyConfiguration.BinauralCheckLimits.SecondLimitOverallRMS)
            {
                status1 = BinauralCheckStatus.ExceedingSecondLimit;
            }
            else if (rmsPowerDifferenceInRange > this._readOnlyConfiguration.BinauralCheckLimits.FirstLimitOverallRMS)
            {
                status1 = BinauralCheckStatus.ExceedingFirstLimit;
            }

            LogTrackingAnalyst(maxDifferencePerFrequencyBand);

            if (leftSpecStr != null)
            {
                OdsTrace.Instance.WriteVerbose(freqStr.ToString());
                OdsTrace.Instance.WriteVerbose(leftSpecStr.ToString());
                OdsTrace.Instance.WriteVerbose(rightSpecStr.ToString());
                OdsTrace.Instance.WriteVerbose(diffSpecStr.ToString());
            }

            return status1 > status2 ? status1 : status2;
        }

        /// <summary>
        /// Tracks the largest band difference in buckets of 20. For example, 35 is below 40 and
        /// lands in the 21-40 bucket, and anything from 120 up lands in the last bucket.
        /// </summary>
        private static void LogTrackingAnalyst(double maxDifferencePerFrequencyBand)
        {
            if (maxDifferencePerFrequencyBand < 20)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.00-20cB");
            }
            else if (maxDifferencePerFrequencyBand < 40)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.21-40cB");
            }
            else if (maxDifferencePerFrequencyBand < 60)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.41-60cB");
            }
            else if (maxDifferencePerFrequencyBand < 80)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.61-80cB");
            }
            else if (maxDifferencePerFrequencyBand < 100)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.81-100cB");
            }
            else if (maxDifferencePerFrequencyBand < 120)
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.101-120cB");
            }
            else
            {
                TrackingAnalyst.Instance.TrackFeature("PmmBinauralDiffSpecificFreq.120+cB");
            }
        }

        /// <summary>
        /// Shows a three-choice dialog and maps answer 0, 1 or 2 to NoAction, MusicalAnalysis or
        /// Force. Any other returned index leaves NoAction.
        /// </summary>
        private BinauralCheckBehavior SelectBehaviour(double overallDiffRms, double frequencyBandMaxDiff)
        {
            BinauralCheckBehavior selectedBeahavior = BinauralCheckBehavior.NoAction;
            switch (MultipleChoiceDialog.Show(StringResource.strAsymmetryDetected, StringResource.strAsymmetryExceedLimit, 2,
                          GetEnumString(BinauralCheckBehavior.NoAction),
                          GetEnumString(BinauralCheckBehavior.MusicalAnalysis),
                          GetEnumString(BinauralCheckBehavior.Force), null, null, null, null, false))
            {
                case 0:
                    selectedBeahavior = BinauralCheckBehavior.NoAction;
                    break;
                case 1:
                    selectedBeahavior = BinauralCheckBehavior.MusicalAnalysis;
                    break;
                case 2:
                    selectedBeahavior = BinauralCheckBehavior.Force;
                    break;
            }

            return selectedBeahavior;
        }

        /// <summary>
        /// A null list makes the following PlayNext take its end-of-sequence branch.
        /// MusicalAnalysis replaces the list with a per-ear sequence.
        /// </summary>
        private void UpdateButtonConfigList(BinauralCheckBehavior selectedBehaviour)
        {
            switch (selectedBehaviour)
            {
                case BinauralCheckBehavior.NoAction:
                    break;
                case BinauralCheckBehavior.MusicalAnalysis:
                    this._buttonConfigList = SetupSequentialList(EarStates.Left);
                    break;
                case BinauralCheckBehavior.Force:
                    this._buttonConfigList = null;
                    break;
            }
        }

        /// <summary>
        /// Doubles the list into ear pairs. Each button is kept for the first ear and followed by a
        /// clone for the other ear, so [A, B] becomes [A left, A' right, B left, B' right]. The
        /// listed buttons are changed in place, and each must implement ICloneable or the cast
        /// throws.
        /// </summary>
        private List<IButtonConfig> SetupSequentialList(EarStates firstEar)
        {
            EarStates lastEar;
            if (firstEar == EarStates.Left)
            {
                lastEar = EarStates.Right;
            }
            else
            {
                lastEar = EarStates.Left;
            }

            int originalCount = this._buttonConfigList.Count;
            List<IButtonConfig> retVal = new List<IButtonConfig>(this._buttonConfigList.Count * 2);
            for (int i = 0; i < originalCount * 2; i++)
            {
                if (i % 2 == 0)
                {
                    retVal.Add(this._buttonConfigList[i / 2]);
                    retVal[i].MeasurementEarSelection = firstEar;
                }
                else
                {
                    retVal.Add((IButtonConfig)((ICloneable)this._buttonConfigList[i / 2]).Clone());
                    retVal[i].MeasurementEarSelection = lastEar;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Starts the chirp on secondary_1 or primary_1 for the first button's ear. Repeat playing
        /// is switched off first. The ongoing flag is set before the calibration starts, so
        /// play-state reports during the chirp are dropped.
        /// </summary>
        private void PlayChirp(List<IButtonConfig> buttonConfigList, bool calibrateSecondarySpeaker)
        {
            OdsTrace.Instance.WriteVerbose("Play Chirp - 2");

            this.RepeatPlaying = false;
            this._chirpCalibrationOngoing = true;
            this._chirpCalibration.PerformCalibration(calibrateSecondarySpeaker ? this._secondarySpeakerSoundControl_1 : this._primarySpeakerSoundControl_1,
                                                          this._persistedConfiguration, this._readOnlyConfiguration, buttonConfigList[0].MeasurementEarSelection, calibrateSecondarySpeaker);
        }

        /// <summary>
        /// Advances the sequence. A required secondary chirp starts at most once per list, before
        /// any button plays, and its end calls PlayNext again. Otherwise the index moves on. With a
        /// button left and no stop request, that button plays; if not, the flags are cleared and a
        /// final Stopped report goes out. A failing button also ends with Stopped, and
        /// InformativeException and MissingComponentException get no dialog here.
        /// </summary>
        private void PlayNext()
        {
            if (!this._secondaryChirpInitiated && SecondaryChirpCalibrationRequired(this._buttonConfigList) == true)
            {
                this._secondaryChirpInitiated = true;
                PlayChirp(this._buttonConfigList, true);
                return;
            }

            OdsTrace.Instance.WriteVerbose("Playnext - 7");

            IButtonConfig buttonConfig = null;

            this._playListIndex++;
            if (this._buttonConfigList != null && this._playListIndex < this._buttonConfigList.Count)
            {
                buttonConfig = this._buttonConfigList[this._playListIndex];
            }

            if (buttonConfig != null && this._stopSequence == false)
            {
                try
                {
                    this.LocalPlay(PlayState.Playing, buttonConfig, this.RepeatPlayingLocal);
                }
                catch (Exception e)
                {
                    if (!(e is BriteMex.Plugin.Shared.Vsm.Types.InformativeException) && !(e is MissingComponentException))
                    {
                        ExceptionHandler.ShowExceptionDialog(ErrorCode.LocalPlay, e, true);
                    }

                    this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Stopped, false, true)));
                }
            }
            else
            {
                //used when no more play item is set. NextPlay will do a real stop.
                this._inTransitionBetweenTwoStimuli = false;
                this._stopSequence = false;
                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Stopped, false, true)));
            }
        }

        /// <summary>
        /// Decides from the first button only. There is no chirp in Verification, none for Reur,
        /// Rear or Reor when open REM calibration is used, and none for a record button or a button
        /// with SuppressChirp. An empty or missing list does require one.
        /// </summary>
        private bool ChirpCalibrationRequired(List<IButtonConfig> buttonConfigList)
        {
            IButtonConfig buttonConfig = null;

            if (this._currentTestModality == TestModality.Verification)
            {
                return false;
            }

            if (this._remConfig.FittingDetails.UseOpenRemCalibration)
            {
                if (this._currentTestModality == TestModality.Reur ||
                    this._currentTestModality == TestModality.Rear ||
                    this._currentTestModality == TestModality.Reor)
                {
                    return false;
                }
            }

            if (buttonConfigList != null && buttonConfigList.Count > 0)
            {
                buttonConfig = buttonConfigList[0];
            }

            if (buttonConfig == null)
            {
                return true;
            }

            if (buttonConfig.ButtonFunction == ButtonFunction.RecordOnOff)
            {
                return false;
            }

            // Other applications need to be able to control the chirp
            // Thus method of VSM data has been introduced (SuppressChirp)
            if (buttonConfig.SuppressChirp)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A chirp is needed for a speaker only when a chirp is required at all and that speaker
        /// plays something in the list.
        /// </summary>
        public bool SecondaryChirpCalibrationRequired(List<IButtonConfig> buttonConfigList)
        {
            if (ChirpCalibrationRequired(buttonConfigList) == false) return false;

            return SpeakerInUse(buttonConfigList, true);
        }

        public bool PrimaryChirpCalibrationRequired(List<IButtonConfig> buttonConfigList)
        {
            if (ChirpCalibrationRequired(buttonConfigList) == false) return false;

            return SpeakerInUse(buttonConfigList, false);
        }

        /// <summary>
        /// Without a usable secondary speaker, the primary speaker counts as in use and the
        /// secondary as not. Otherwise the primary is in use when any button has primary front
        /// routing, or secondary front routing with the second signal on. The secondary is in use
        /// when any button has primary rear routing, or secondary rear routing with the second
        /// signal on.
        /// </summary>
        public bool SpeakerInUse(List<IButtonConfig> buttonConfigList, bool secondarySpeaker)
        {
            if (secondarySpeaker == false)
            {
                if (this.SecondarySpeakerAvailable == false) return true;

                return buttonConfigList.Any(x =>
                    RoutingHelper.PrimaryFrontRouting(x.Routing) ||
                    (RoutingHelper.SecondaryFrontRouting(x.Routing) && x.UseSecondarySignal));
            }

            if (this.SecondarySpeakerAvailable == false) return false;

            return buttonConfigList.Any(x =>
                RoutingHelper.PrimaryRearRouting(x.Routing) ||
                (RoutingHelper.SecondaryRearRouting(x.Routing) && x.UseSecondarySignal));
        }
        /// <summary>
        /// Reset by Play with a list and set when the secondary chirp starts, so PlayNext runs it
        /// at most once per sequence.
        /// </summary>
        bool _secondaryChirpInitiated;
        /// <summary>
        /// The secondary speaker counts as available when the stored device configuration enables
        /// it or the fitting mode is InSitu.
        /// </summary>
        private bool SecondarySpeakerAvailable { get { return DeviceConfiguration.SecondarySpeakerEnabled || this._remConfig.FittingDetails.FittingMode == FittingMode.InSitu; } }

        /// <summary>
        /// Configures the players for one button and starts them. Saving is re-enabled, and the
        /// applied Reur and Recd types are captured for the reports; an ExternalSource button
        /// always reports a Field Recd type.
        /// </summary>
        private void LocalPlay(PlayState newState, IButtonConfig buttonConfig, bool repeatPlaying)
        {
            LocalSetup(buttonConfig, repeatPlaying);

            IxbeVel.MediaConfiguration.Sound sound = buttonConfig.Sound;

            this.DontSaveMeasurement = false;
            this._appliedOeg = this._remConfig.FittingDetails.AppliedReur;
            if (buttonConfig.ButtonFunction == ButtonFunction.ExternalSource)
            {
                this._appliedRecd = new AppliedRecdType(TAppliedRecd.Field);
            }
            else
            {
                this._appliedRecd = this._remConfig.FittingDetails.AppliedRecd;
            }

			double timeLeft = sound.Duration;
			switch (buttonConfig.ButtonFunction)
			{
				case ButtonFunction.RecordOnOff:
					break;
				case ButtonFunction.Repeat:
					{
						timeLeft = this._primarySpeakerSoundControl_1.RecordingLength.TotalSeconds;
						break;
					}
			}

			// A duration of 0, or one longer than the sound, plays the whole sound; otherwise
			// playback starts at 0 and runs for the duration in milliseconds. A 10 s sound with
			// DurationTime 4.5 plays 4500 ms, while DurationTime 12 plays all 10 s. A Repeat
			// button compares against the recording length instead.
			if(buttonConfig.DurationTime == 0 ||
				timeLeft < (int)buttonConfig.DurationTime)
			{
				this.Play(newState, -1, -1, this._primarySoundPlayer);

				if (this._secondarySoundPlayer != null)
				{
					this.Play(newState, -1, -1, this._secondarySoundPlayer);
				}
			}
			else
			{
				this.Play(newState, 0, (int)(buttonConfig.DurationTime * 1000), this._primarySoundPlayer);

				if (this._secondarySoundPlayer != null)
				{
					this.Play(newState, 0, (int)(buttonConfig.DurationTime * 1000), this._secondarySoundPlayer);
				}
			}
		}

        /// <summary>
        /// Applies one state to one control. A missing control is ignored for Stopped but throws
        /// for other states. A running recording is stopped and the control switched to play mode
        /// first. Stopped sets _stopSequence. During the gap between two stimuli it also emits a
        /// Playing and a Stopped report, and the first of these clears the transition flag in
        /// PlayStateChanged.
        /// </summary>
        private void Play(PlayState newState, int startPosition, int duration, RemSoundControl currentSoundControl)
        {
            OdsTrace.Instance.WriteVerbose("Play -1");
            if (currentSoundControl == null)
            {
                if (newState == PlayState.Stopped)
                {
                    return;
                }
                throw new InvalidOperationException(StringResource.strPlayerNotSetup);
            }

            if (currentSoundControl.CurrentRecordMode == RecordMode.Record && currentSoundControl.State != PlayState.Stopped)
            {
                currentSoundControl.Stop();
            }

            this._runtimeState.RecordMode = RecordMode.Play;
            currentSoundControl.CurrentRecordMode = RecordMode.Play;

            switch (newState)
            {
                case PlayState.Playing:
                    {
                        this._stopSequence = false;
                        currentSoundControl.CurrentContext = RemSoundControl.Context.OtherMeasurement;
                        currentSoundControl.Play(startPosition, duration);
                        break;
                    }
                case PlayState.Stopped:
                    {
                        OdsTrace.Instance.WriteVerbose(string.Format("Play -2 chirpCalibrationOngoing = {0}, inTransitionBetweenTwoStimuli = {1}", this._chirpCalibrationOngoing, this._inTransitionBetweenTwoStimuli));
                        this._stopSequence = true;
                        currentSoundControl.Stop();
                        if (this._inTransitionBetweenTwoStimuli)
                        {
                            this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Playing, false, true)));
                            this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Stopped, false, true)));
                        }

                        if (this.SoundSourceSelection(this._runtimeState.CurrentTestModality) == SoundSource.Recording)
                        {
                            this.RecordStandBy(true, RecordMode.Record);
                        }
                        break;
                    }
                case PlayState.Paused:
                    {
                        currentSoundControl.Pause();
                        break;
                    }
            }
        }

        /// <summary>
        /// Acts only from Paused. The flag makes sendplayStateChanged report the next Playing from
        /// the primary player as Resumed. Play is called on SoundControl, which is primary_1.
        /// </summary>
        public void Resume()
        {
            if (this.PlayingState == PlayState.Paused)
            {
                this._resumeActive = true;
                this.SoundControl.Play();
            }
        }

        /// <summary>
        /// Returns Stopped when no primary player is chosen or primary_1 is in record mode, so a
        /// recording is never reported as playback. Otherwise it returns the primary player's own
        /// state.
        /// </summary>
        public PlayState PlayingState
        {
            get
            {
                if (this._primarySoundPlayer == null)
                {
                    return PlayState.Stopped;
                }

                if (this._primarySpeakerSoundControl_1.CurrentRecordMode == RecordMode.Record)
                {
                    return PlayState.Stopped;
                }

                return this._primarySoundPlayer.State;
            }
        }

        /// <summary>A copy of the running button configuration (the LTASS run changes its copy), null when none runs.</summary>
        public IButtonConfig CloneRunningButtonConfig()
        {
            IButtonConfig buttonConfig = this.GetRunningButtonConfig();
            return buttonConfig == null ? null : (IButtonConfig)buttonConfig.Clone();
        }

        /// <summary>
        /// Returns null before the first PlayNext (index -1), after the list is exhausted, and
        /// after a forced binaural result set the list to null.
        /// </summary>
        public IButtonConfig GetRunningButtonConfig()
        {
            if (this._buttonConfigList != null && this._playListIndex >= 0 && this._playListIndex < this._buttonConfigList.Count)
            {
                return this._buttonConfigList[this._playListIndex];
            }
            return null;
        }

        /// <summary>
        /// Emits a SnapShot report that asks for saving. With applyNewIndexBeforeStop, the running
        /// button gets the new index first and the report carries it; without a new index or a
        /// running button, nothing is emitted. Otherwise the report goes out with the current index
        /// and the button is renumbered afterwards.
        /// </summary>
        public void SnapShot(int? newIndex, bool applyNewIndexBeforeStop)
        {
            if (applyNewIndexBeforeStop)
            {
                if (newIndex.HasValue)
                {
                    IButtonConfig buttonConfig = this.GetRunningButtonConfig();
                    if (buttonConfig != null)
                    {
                        buttonConfig.SetButtonIndex(newIndex.Value);
                        this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.SnapShot, true, false)));
                    }
                }
            }
            else
            {
                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.SnapShot, true, false)));
                if (newIndex.HasValue)
                {
                    IButtonConfig buttonConfig = this.GetRunningButtonConfig();
                    if (buttonConfig != null)
                    {
                        buttonConfig.SetButtonIndex(newIndex.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the report from the running button. Without a button, the report is last in
        /// sequence with ear None. When sequenceEnded is null, lastInSequence is true only for
        /// Stopped on the final button: index 2 of 3 gives 2 + 1 == 3, so true. An external-source
        /// button also takes the probe presenter's Identifier here.
        /// </summary>
        private PlayStateInfo CreatePlayStateInfoEventArg(PlayState playState, bool saveMeasurement, bool? sequenceEnded)
        {
            EarStates measurementEar;
            bool lastInSequence = true;
            IButtonConfig buttonConfig = this.GetRunningButtonConfig();
            bool save = this.DontSaveMeasurement ? false : saveMeasurement;

            if (buttonConfig != null)
            {
                if (!sequenceEnded.HasValue)
                {
                    lastInSequence = this._playListIndex + 1 == this._buttonConfigList.Count && playState == PlayState.Stopped;
                }
                else
                {
                    lastInSequence = sequenceEnded.Value;
                }
            }

            measurementEar = buttonConfig == null ? EarStates.None : buttonConfig.MeasurementEarSelection;

            if (buttonConfig != null && buttonConfig.ButtonFunction == ButtonFunction.ExternalSource && buttonConfig.SoundSource == SoundSource.ExternalSource)
            {
                buttonConfig.Identifier = this._probePresenter.Identifier;
            }

            return new PlayStateInfo(playState, save, lastInSequence, buttonConfig, measurementEar, this._appliedOeg, this._appliedRecd, this._measurementProperties);
        }

        /// <summary>
        /// Every report passes here, and all are dropped while a chirp calibration is ongoing. For
        /// this reason, callers clear that flag before reporting a chirp's end.
        /// </summary>
        private void OnPlayStateChanged(EventArgs<PlayStateInfo> e)
        {
            OdsTrace.Instance.WriteVerbose("OnPlaystateChanged - 8 playstate = " + e.Value.PlayState.ToString());
            if (this._chirpCalibrationOngoing)
            {
                OdsTrace.Instance.WriteVerbose("PlayerControl.OnPlayStateChanged - chirpCalibrationOngoing");
                return;
            }

            OdsTrace.Instance.WriteVerbose("OnPlaystateChanged - 10 playstate = " + e.Value.PlayState.ToString());
            this.PlayStateChanged(this, e);
        }

        /// <summary>
        /// In play mode, the state goes to WorkerThreadPlayStateChanged and then to the base
        /// handling; in record mode, only the bare state reaches RecordStateChanged. A Playing
        /// report also ends the between-stimuli transition.
        /// </summary>
        protected internal override void PlayStateChanged(object sender, EventArgs<PlayStateInfo> e)
        {
            if (e.Value.PlayState == PlayState.Playing)
            {
                this._inTransitionBetweenTwoStimuli = false;
            }

            if (this._runtimeState.RecordMode == RecordMode.Play)
            {
                this.OnWorkerThreadPlayStateChanged(e.Value.PlayState);
                base.PlayStateChanged(sender, e);
                return;
            }

            this.RecordEvent(new EventArgs<PlayState>(e.Value.PlayState));
        }

        private void OnWorkerThreadPlayStateChanged(PlayState playState)
        {
            if (this.WorkerThreadPlayStateChanged != null)
            {
                this.WorkerThreadPlayStateChanged(this, new EventArgs<PlayState>(playState));
            }
        }

        /// <summary>
        /// Only the current primary player's auto-stop is forwarded; a second-signal player ending
        /// on its own is ignored.
        /// </summary>
        protected internal override void PlayingAutoStopped(object sender, System.EventArgs e)
        {
            if (sender != this._primarySoundPlayer)
            {
                return;
            }

            this.OnWorkerThreadPlayStateChanged(PlayState.Stopped);
            base.PlayingAutoStopped(sender, e);
        }

        /// <summary>
        /// The counterpart of PlayingState: primary_1's state while it is in record mode, and
        /// Stopped otherwise.
        /// </summary>
        public PlayState RecordingState
        {
            get
            {
                if (this._primarySpeakerSoundControl_1 == null)
                {
                    return PlayState.Stopped;
                }

                if (this._primarySpeakerSoundControl_1.CurrentRecordMode == RecordMode.Play)
                {
                    return PlayState.Stopped;
                }

                return this._primarySpeakerSoundControl_1.State;
            }
        }

        /// <summary>
        /// A Stopped recording state first pushes an empty VuData, then listeners are told.
        /// </summary>
        private void OnRecordStateChanged(EventArgs<PlayState> e)
        {
            if (e.Value == PlayState.Stopped)
            {
                this.UpdateVuData(new VuData());
            }

            this.RecordStateChanged(this, e);
        }

        private void RecordEvent(EventArgs<PlayState> e)
        {
            this.OnRecordStateChanged(e);
        }

        public bool RecordingExists
        {
            get
            {
                return this._primarySpeakerSoundControl_1 != null && this._primarySpeakerSoundControl_1.RecordingExists;
            }
        }

        /// <summary>
        /// Chirp ends, auto-stops and the AskUser dialog all call Invoke on this object, so it has
        /// to be assigned before a sequence runs. SupplySyncObject does nothing here, so this
        /// setter is the only source.
        /// </summary>
        public override ISynchronizeInvoke SyncObject
        {
            get
            {
                return this._syncObject;
            }
            set
            {
                this._syncObject = value;
            }
        }

        public override void SupplySyncObject()
        {
        }

        /// <summary>
        /// Taken from the measurement properties in Play with a list and handed to each button's
        /// players by PlayNext.
        /// </summary>
        public bool RepeatPlayingLocal
        {
            get
            {
                return this._repeatPlayingLocal;
            }
            set
            {
                this._repeatPlayingLocal = value;
            }
        }

        /// <summary>
        /// Reads the primary player's flag. The setter writes both players and is ignored until a
        /// primary player has been chosen.
        /// </summary>
        public bool RepeatPlaying
        {
            get
            {
                if (this._primarySoundPlayer == null)
                {
                    return false;
                }
                return this._primarySoundPlayer.RepeatPlaying;
            }
            set
            {
                if (this._primarySoundPlayer == null)
                {
                    return;
                }

                this._primarySoundPlayer.RepeatPlaying = value;
                if (this._secondarySoundPlayer != null)
                {
                    this._secondarySoundPlayer.RepeatPlaying = value;
                }
            }
        }

        private SoundSource SoundSourceSelection(TestModality testModality)
        {
            return SoundSource.File;
        }

        /// <summary>
        /// Chooses the players for a button. Only ReproduceFile buttons can use the secondary
        /// speaker: primary front routing keeps primary_1, and any other routing uses secondary_1
        /// when available. A second-signal player exists only for ReproduceFile with
        /// UseSecondarySignal: primary_2 for secondary front routing, otherwise secondary_2 when
        /// available, else primary_2.
        /// </summary>
        private void LocalSetup(IButtonConfig buttonConfig, bool repeatPlaying)
        {
            if (buttonConfig.ButtonFunction == ButtonFunction.ReproduceFile)
            {
                if (RoutingHelper.PrimaryFrontRouting(buttonConfig.Routing) == true)
                {
                    this._primarySoundPlayer = this._primarySpeakerSoundControl_1;
                }
                else
                {
                    if (this.SecondarySpeakerAvailable)
                    {
                        this._primarySoundPlayer = this._secondarySpeakerSoundControl_1;
                    }
                    else
                    {
                        this._primarySoundPlayer = this._primarySpeakerSoundControl_1;
                    }
                }
            }
            else
            {
                this._primarySoundPlayer = this._primarySpeakerSoundControl_1;
            }

            this._secondarySoundPlayer = null;

            if (buttonConfig.UseSecondarySignal == true && buttonConfig.ButtonFunction == ButtonFunction.ReproduceFile)
            {
                if (RoutingHelper.SecondaryFrontRouting(buttonConfig.Routing) == true)
                {
                    this._secondarySoundPlayer = this._primarySpeakerSoundControl_2;
                }
                else
                {
                    if (this.SecondarySpeakerAvailable)
                    {
                        this._secondarySoundPlayer = this._secondarySpeakerSoundControl_2;
                    }
                    else
                    {
                        this._secondarySoundPlayer = this._primarySpeakerSoundControl_2;
                    }
                }
            }

            this.LocalSetup(this._primarySoundPlayer, buttonConfig, buttonConfig.McfId, buttonConfig.SoundLeveldB);
			this._primarySoundPlayer.RepeatPlaying = repeatPlaying;
			if(this._secondarySoundPlayer != null)
			{
				// The second signal uses its own MCF id and plays at the button level plus its
				// relative level, for example 65 dB + (-10 dB) = 55 dB.
				this.LocalSetup(this._secondarySoundPlayer, buttonConfig, buttonConfig.McfSecondaryId, buttonConfig.SoundLeveldB + buttonConfig.SecondaryRelativeSoundLeveldB);
				this._secondarySoundPlayer.RepeatPlaying = repeatPlaying;
			}
        }

        /// <summary>
        /// Configures one player between BeginUpdate and EndUpdate, then applies the source, file
        /// and level through ChangeSetup. InSitu fitting measures through the LTASS output, and
        /// every other mode through the raw FFT. Errors from ChangeSetup are shown in a dialog and
        /// rethrown.
        /// </summary>
        private void LocalSetup(RemSoundControl currentSoundPlayer, IButtonConfig buttonConfig, string mcfId, double soundLevel_db)
        {
            SoundSource soundSource = SoundSource.File;
            OutputSelection outputSelector = this._measurementProperties.FittingMode == FittingMode.InSitu ?
                OutputSelection.LTASS :
                OutputSelection.RawFft;

            int cdTrackIndex = 0;

            // Raised for every configured player, not once per button.
            if (this.MPOMeasurementStatusUpdated != null)
            {
                bool state = (buttonConfig.ButtonFunction == ButtonFunction.MPOMeasurementStart);
                this.MPOMeasurementStatusUpdated(this, new EventArgs<bool>(state));
            }


            IxbeVel.MediaConfiguration.Sound sound = null;

            double vocalEffortCorrect = 0d;

            currentSoundPlayer.BeginUpdate();
            try
            {
                switch (buttonConfig.ButtonFunction)
                {
                    case ButtonFunction.CdReproductionOnOff:
                        {
                            soundSource = SoundSource.Cd;

                            currentSoundPlayer.InputAttenuationCd = this._remConfig.SoundAttenuationCd;
                            currentSoundPlayer.UseInputAttenuation = true;

                            sound = this._mediaConfigurationCache.GetSound(mcfId);

                            currentSoundPlayer.SelectDrive(this._remConfig.CdDrive);
                            cdTrackIndex = buttonConfig.CdTrackIndex;

                            this._currentVolume.LeftVolume = this._remConfig.CurrentVolume;
                            this._currentVolume.RightVolume = this._remConfig.CurrentVolume;
                            break;
                        }
                    case ButtonFunction.RecordOnOff:
                        {
                            soundSource = SoundSource.FromMicrophone;
                            break;
                        }
                    case ButtonFunction.Repeat:
                        {
                            // A Repeat without a recording warns and throws InformativeException.
                            // The finally block still ends the update, and PlayNext shows no
                            // further dialog for this type.
                            if (!currentSoundPlayer.RecordingExists)
                            {
                                this.DisplayMessage(ErrorCode.RepeatingRecordingNotExists, StringResource.strNoRecording);

                                throw new BriteMex.Plugin.Shared.Vsm.Types.InformativeException(StringResource.strNoRecording);
                            }

                            // The replayed sound is a clone of the button's sound that points at
                            // the recording file, with the recording's RMS truncated to int and
                            // its length.
                            sound = (IxbeVel.MediaConfiguration.Sound)buttonConfig.Sound.Clone();
                            sound.SoundFilename = currentSoundPlayer.RecordingFile;
                            sound.LevelRMS = (int)currentSoundPlayer.RecordingRms;
                            sound.Duration = currentSoundPlayer.RecordingLength.TotalSeconds;
                            break;
                        }
                    case ButtonFunction.ExternalSource:
                        {
                            soundSource = buttonConfig.SoundSource;
                            break;
                        }
                    case ButtonFunction.ReproduceFile:
                    case ButtonFunction.MPOMeasurementStart:
                    default:
                        {
                            soundSource = SoundSource.File;

                            currentSoundPlayer.UseInputAttenuation = false;

                            sound = this._mediaConfigurationCache.GetSound(mcfId);
                            break;
                        }
                }

                currentSoundPlayer.MeasurementEar = buttonConfig.MeasurementEarSelection;

                var applyVocalEffort = this._serviceInterface.ApplyVocalEffort(buttonConfig);

                if (sound != null && applyVocalEffort)
                {

                    // VocalEffortCorrectionValues is stored on primary_1, so this writes to
                    // primary_1. The finally block then copies the values to the player being
                    // configured.
                    VocalEffortCorrectionValues = BriteMex.Plugin.Rem.Logic.DspLibrary.VocalEffortCalc.CalcVocalEffortCorrection((int)buttonConfig.SoundLeveldB);

                    RMS dbCalc = new RMS();

                    Curve curveToUse = new Curve(new CBCurve((int[])buttonConfig.Sound.CurveLTASS21.Clone()));

                    // vocalEffortCorrect is the change in the LTASS curve's RMS, divided by ten,
                    // that the vocal-effort shaping causes, and it is subtracted from the level
                    // passed to ChangeSetup. For example, 65.0 before and 68.0 after give 3.0, so
                    // 65 dB becomes 62. The int cast truncates, so 65 - 2.5 also gives 62.
                    double mold = dbCalc.GetValue(curveToUse, SpectrumType.Otoplan_SpectrumFrequency) / 10.0d;


                    VocalEffortCalc.ApplyVocalEffort(curveToUse, (int)buttonConfig.SoundLeveldB);

                    vocalEffortCorrect = dbCalc.GetValue(curveToUse, SpectrumType.Otoplan_SpectrumFrequency) / 10.0d - mold;
                }
                else
                {
                    // Without a sound, or when vocal effort does not apply, correction values for
                    // level 0 are used and vocalEffortCorrect stays 0.
                    VocalEffortCorrectionValues = BriteMex.Plugin.Rem.Logic.DspLibrary.VocalEffortCalc.CalcVocalEffortCorrection(0);
                }

				// When P2S applies and the user offsets have as many points as the P2S table, each
				// point of a new vector is the user offset plus the table value, for example 5 +
				// (-12) = -7. Otherwise, the user offsets are passed as they are.
				if(this._serviceInterface.ApplyP2S())
				{
					if (OffsetValues.Count == Data.Constants.P2S.cB.Length)
					{
						IntVector161 userOffset = new IntVector161();
						for (int i = 0; i < OffsetValues.Count; ++i)
						{
							userOffset[i] = OffsetValues[i] + Data.Constants.P2S.cB.FftPoints[i];
						}

						currentSoundPlayer.OffsetValues = userOffset;
					}
					else
					{
						currentSoundPlayer.OffsetValues = OffsetValues;
					}
				}
				else
				{
					currentSoundPlayer.OffsetValues = OffsetValues;
				}

                var sb = new System.Text.StringBuilder("PlayerControl Offset: ");
                for (int i = 0; i < currentSoundPlayer.OffsetValues.Count; ++i)
                {
                    sb.Append(String.Format("{0};", currentSoundPlayer.OffsetValues[i]));
                }

                OdsTrace.Instance.WriteVerbose(sb.ToString());
            }
            finally
            {
                // Runs even when a case above throws, so the player does not stay in update mode.
                currentSoundPlayer.VocalEffortCorrectionValues = this.VocalEffortCorrectionValues;

                currentSoundPlayer.EndUpdate();

            }
            try
            {
                ChangeSetup(currentSoundPlayer, soundSource, outputSelector, sound, (int)(soundLevel_db - vocalEffortCorrect), cdTrackIndex);
                
            }
            catch (Exception e)
            {
                // A MissingComponentException whose install info has a URL shows the link dialog
                // and is rethrown without the generic dialog. Without a URL, it falls through to
                // the generic dialog like any other error.
                if (e is MissingComponentException)
                {
                    ComponentInstallInfo info = ((MissingComponentException)e).InstallInfo;
                    if (info.Url != null)
                    {
                        MessageBoxWithLink dlg = new MessageBoxWithLink(info.Title, 
														info.LeadingText, 
														info.LinkText, 
														info.TrailingText,
                                                       info.Url);
                        dlg.ShowDialog();
                        throw e;
                    }
                }
                ExceptionHandler.ShowExceptionDialog(ErrorCode.LocalPlay, e, true);
                throw e;
            }
        }

        /// <summary>
        /// Desired level in tenths of a dB from the last ChangeSetup, for example 62 dB stored as
        /// 620.
        /// </summary>
        private int _levelSpl;
        public int LevelSPL
        {
            get
            {
                return this._levelSpl;
            }
        }

        /// <summary>
        /// Turns the source into a volume for the control: a CD uses the stored left volume,
        /// microphone and external input use 0, and a file uses the attenuation from
        /// CalcFileInputAtt. The sound becomes the current Sound, which ChangeLevel uses later;
        /// without a sound, the signal type defaults to Speech. _levelSpl is stored even when the
        /// control is null.
        /// </summary>
        private void ChangeSetup(RemSoundControl currentSoundControl, SoundSource soundSource, OutputSelection outputSelector, IxbeVel.MediaConfiguration.Sound sound, int desiredLeveldB, int cdTrackIndex)
        {
            this._levelSpl = desiredLeveldB * 10;

            double fullScaleLevelRMS = _readOnlyConfiguration.Calibration.FullScaleLevelRMS;
            double soundVolume = -110;

            if (currentSoundControl == null)
            {
                return;
            }

            this.Sound = sound;


            currentSoundControl.SignalType = sound == null ? IxbeVel.MediaConfiguration.SignalType.Speech : sound.SignalType;

            switch (soundSource)
            {
                case SoundSource.Cd:
                    {
                        soundVolume = this._currentVolume.LeftVolume;
                        break;
                    }
                case SoundSource.FromMicrophone:
                case SoundSource.ExternalSource:
                    {
                        soundVolume = 0;
                        break;
                    }
                default:
                    {
                        soundVolume = CalcFileInputAtt(fullScaleLevelRMS, sound, desiredLeveldB);
                        break;
                    }
            }

            currentSoundControl.ChangeSetup(soundSource, outputSelector, sound == null ? null : sound.SoundFilename, new Volume(soundVolume, soundVolume), cdTrackIndex);
        }


        public IxbeVel.MediaConfiguration.Sound Sound
        {
            get
            {
                return _sound;
            }
            set
            {
                _sound = value;
            }
        }

        private bool _disposed;

        private bool _disposing;
        private IxbeVel.MediaConfiguration.Sound _sound;

        /// <summary>
        /// Disposes the four controls and both REM device handlers once; repeated calls do nothing.
        /// Only primary_1's recording is deleted, because recording is only started on primary_1.
        /// The configuration references are set to null, so the object must not be used after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if (!this._disposed)
            {
                // Set first and never cleared; the Disposing override reports it.
                this._disposing = true;
                this._disposed = true;
                if (this._primarySpeakerSoundControl_1 != null)
                {
                    this._primarySpeakerSoundControl_1.DeleteRecording();
                    this._primarySpeakerSoundControl_1.Dispose();
                    this._primarySpeakerSoundControl_1 = null;
                }

                if (this._secondarySpeakerSoundControl_1 != null)
                {
                    this._secondarySpeakerSoundControl_1.Dispose();
                    this._secondarySpeakerSoundControl_1 = null;
                }

                if (this._primarySpeakerSoundControl_2 != null)
                {
                    this._primarySpeakerSoundControl_2.Dispose();
                    this._primarySpeakerSoundControl_2 = null;
                }

                if (this._secondarySpeakerSoundControl_2 != null)
                {
                    this._secondarySpeakerSoundControl_2.Dispose();
                    this._secondarySpeakerSoundControl_2 = null;
                }


                if (_sparcREMDevice != null)
                {
                    _sparcREMDevice.Dispose();
                    _sparcREMDevice = null;
                }

                if (_dragonflyREMDevice != null)
                {
                    _dragonflyREMDevice.Dispose();
                    _dragonflyREMDevice = null;
                }

                this._persistedConfiguration = null;
                this._runtimeState = null;
                this._reurConfig = null;
                this._rearConfig = null;
                this._reorConfig = null;
                this._remConfig = null;
                this._noiseReductionConfig = null;
                GC.SuppressFinalize(this);
            }
        }

        internal override bool Disposing { get { return this._disposing; } }

        /// <summary>
        /// Each control is given this class as InputVuInterface at setup, and every reading passed
        /// here is raised as VuDataChanged.
        /// </summary>
        public void UpdateVuData(VuData vuData)
        {
            this.VuDataChanged(this, new EventArgs<VuData>(vuData));
        }

        private SparcRemDevice _sparcREMDevice;
        private SparcRemDevice _dragonflyREMDevice;

        /// <summary>
        /// Handlers are created on first request and then shared: the three SparcREM types return
        /// one instance, and the three DragonflyREM types return another built with true. Dispose
        /// releases both. Other types yield null.
        /// </summary>
        public object GetDSDeviceHandler(DSDeviceType deviceType)
        {
            switch (deviceType)
            {
                case DSDeviceType.AuricalHit:
                    {
                        return _auricalHitDevice;
                    }
                case DSDeviceType.SparcREM1:
                case DSDeviceType.SparcREM2:
                case DSDeviceType.SparcREM3:
                    {
                        if (_sparcREMDevice == null)
                        {
                            _sparcREMDevice = new SparcRemDevice(false);
                        }
                        return _sparcREMDevice;
                    }
                case DSDeviceType.DragonflyREM1:
                case DSDeviceType.DragonflyREM2:
                case DSDeviceType.DragonflyREM3:
                    {
                        if (_dragonflyREMDevice == null)
                        {
                            _dragonflyREMDevice = new SparcRemDevice(true);
                        }
                        return _dragonflyREMDevice;
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        public IDSDeviceHandlerProvider GetDeviceHandlerProvider()
        {
            return this;
        }

        private void soundControl_Warning(object sender, WarningEventArgs e)
        {
            GiveWarning(e);
        }

        private void GiveWarning(ErrorCode errorCode, Guid guid, string message)
        {
            var args = new WarningEventArgs(errorCode, guid, message);
            GiveWarning(args);
        }

        private void GiveWarning(WarningEventArgs e)
        {
            if (this.Warning != null)
            {
                this.Warning(this, e);
            }
        }

        /// <summary>
        /// Loads a media configuration file and returns its first sound, with File made absolute
        /// relative to the file's own folder. For example, media/set.mcf with File snd/a.wav gives
        /// the full path of media/snd/a.wav. A missing file throws FileNotFoundException after the
        /// call stack is traced. A file that cannot be read or holds no sounds throws
        /// InformativeException.
        /// </summary>
        public IxbeVel.MediaConfiguration.Sound InterpreteMediaConfigurationFile(string mediaConfigurationFile)
        {
            // Check if the file exist first.
            if (!File.Exists(mediaConfigurationFile))
            {
                OdsTrace.Instance.WriteError(String.Format("Media configuration file not found. File : \"{0}\"", mediaConfigurationFile));
                System.Diagnostics.StackTrace callStack = new System.Diagnostics.StackTrace();
                OdsTrace.Instance.WriteError("Stack trace = " + callStack.ToString());

                throw new FileNotFoundException(String.Format(StringResource.strMediaConfigurationFileNotFound, mediaConfigurationFile));
            }

            IxbeVel.MediaConfiguration.MediaConfiguration mediaConfiguration;
            try
            {
                mediaConfiguration =
                    (IxbeVel.MediaConfiguration.MediaConfiguration)
                        XmlHelper.GetObject(mediaConfigurationFile,
                                            typeof(IxbeVel.MediaConfiguration.MediaConfiguration));
            }
            catch
            {
                // Every deserialisation error becomes null, so the check below reports them all
                // with one message.
                mediaConfiguration = null;
            }

            if (mediaConfiguration == null)
            {
                OdsTrace.Instance.WriteError(String.Format("Unable to interpret the Media Configuration file {0}",
                                                           mediaConfigurationFile));
                throw new InformativeException(String.Format(StringResource.strErrorMediaConfigurationFile,
                                                             mediaConfigurationFile));
            }

            if (mediaConfiguration.Sounds.Count <= 0)
            {
                OdsTrace.Instance.WriteError(String.Format("Media Configuration file does not contain any Sounds. Media Configuration file : {0}", mediaConfigurationFile));
                throw new InformativeException(String.Format(StringResource.strMediaConfigurationFileNoSounds, mediaConfigurationFile));
            }

            var sound = mediaConfiguration.Sounds[0];
            var soundfileFullPath = Path.Combine(Path.GetDirectoryName(mediaConfigurationFile), sound.File);
            soundfileFullPath = Path.GetFullPath(soundfileFullPath);
            sound.File = (soundfileFullPath);
            return sound;
        }

        /// <summary>
        /// Chooses the sound level in tenths of a dB. Noise and the music signal types use the peak
        /// level; all others use the RMS level minus its RMS offset, so LevelRMS -180 with offset
        /// 20 gives -200.
        /// </summary>
        public static double CalcFileInputAtt(double fullScaleLevelRMS_dB, IxbeVel.MediaConfiguration.Sound sound, int desiredLevel_dB)
        {
            int channelUsed;

            if (sound.Category == IxbeVel.MediaConfiguration.Category.Noise ||
                sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Music ||
                sound.SignalType == IxbeVel.MediaConfiguration.SignalType.AllForegandoMusic ||
                sound.SignalType == IxbeVel.MediaConfiguration.SignalType.SpeechInTubesMusic)
            {
                channelUsed = sound.LevelPeak;

            }
            else
            {
                channelUsed = sound.LevelRMS - sound.LevelRMSOffset;
            }

            return CalcFileInputAtt(fullScaleLevelRMS_dB, channelUsed, desiredLevel_dB);
        }

        /// <summary>
        /// The attenuation is -(full scale + sound level - desired). With full scale 100 dB, a
        /// sound at -200 (-20.0 dB) and desired 65, this gives -(100 - 20 - 65) = -15. The desired
        /// level's sign is dropped first, so -65 acts like 65.
        /// </summary>
        public static double CalcFileInputAtt(double fullScaleLevelRMS_dB, int soundLevelRMS_cB, int desiredLevel_dB)
        {
            desiredLevel_dB = Math.Abs(desiredLevel_dB);

            double soundRms = soundLevelRMS_cB / 10.0;

            return (fullScaleLevelRMS_dB + soundRms - desiredLevel_dB) * -1;

        }

        /// <summary>
        /// Null falls back to the persisted room calibration. Outside calibration mode, the value
        /// is pushed to both primary controls, and primary_2 first copies primary_1's output
        /// selector; in calibration mode, only the field changes.
        /// </summary>
        public RoomCalibration RoomCalibration
        {
            get
            {
                return this._roomCalibration;
            }
            set
            {
                this._roomCalibration = (value == null) ? (_persistedConfiguration.RoomCalibration) : value;

                if (!this._calibration)
                {
                    if (this._primarySpeakerSoundControl_1 != null)
                        this._primarySpeakerSoundControl_1.RoomCalibration = this._roomCalibration;
                    if (this._primarySpeakerSoundControl_2 != null)
                    {
                        if (this._primarySpeakerSoundControl_1 != null)
                            this._primarySpeakerSoundControl_2.OutputSelector = this._primarySpeakerSoundControl_1.OutputSelector;
                        this._primarySpeakerSoundControl_2.RoomCalibration = this._roomCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules for the secondary speaker's two controls, with the persisted secondary room
        /// calibration as the fallback.
        /// </summary>
        public RoomCalibration SecondaryRoomCalibration
        {
            get
            {
                return this._secondaryRoomCalibration;
            }
            set
            {
                this._secondaryRoomCalibration = (value == null) ? (_persistedConfiguration.SecondaryRoomCalibration) : value;

                if (!this._calibration)
                {
                    if (this._secondarySpeakerSoundControl_1 != null)
                        this._secondarySpeakerSoundControl_1.RoomCalibration = this._secondaryRoomCalibration;
                    if (this._secondarySpeakerSoundControl_2 != null)
                    {
                        if (this._secondarySpeakerSoundControl_1 != null)
                            this._secondarySpeakerSoundControl_2.OutputSelector = this._secondarySpeakerSoundControl_1.OutputSelector;
                        this._secondarySpeakerSoundControl_2.RoomCalibration = this._secondaryRoomCalibration;
                    }
                }
            }
        }

        public bool Calibration
        {
            get
            {
                return this._calibration;
            }
        }

        /// <summary>
        /// Saves primary_1's volumes and the output selection for ExitCalibrationMode. With RawFft,
        /// the room calibration goes back to the persisted one. On the first StartCalibration,
        /// _calibration is still false at this point, so the setter also pushes that calibration to
        /// both primary controls.
        /// </summary>
        private void EnterCalibrationMode(OutputSelection outputSelector)
        {
            this._volumeMemory.LeftVolume = this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume;
            this._volumeMemory.RightVolume = this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume;
            this._outputSelectorMemory = outputSelector;
            this._primarySpeakerSoundControl_1.CurrentContext = RemSoundControl.Context.Calibration;
            if (outputSelector == OutputSelection.RawFft)
            {
                this.RoomCalibration = null; // this uses this._persistedConfiguration.RoomCalibration.
            }
            if (this._primarySpeakerSoundControl_1 != null)
                this._primarySpeakerSoundControl_1.ClearGraphs();
        }

        /// <summary>
        /// Restores the saved volumes and switches off both calibration states on primary_1. For
        /// RawFft, it reapplies the current room calibration to primary_1.
        /// </summary>
        private void ExitCalibrationMode()
        {
            if (this._primarySpeakerSoundControl_1 != null)
                this._primarySpeakerSoundControl_1.ClearGraphs();

            this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume = this._volumeMemory.LeftVolume;
            this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume = this._volumeMemory.RightVolume;
            this._primarySpeakerSoundControl_1.Calibrating = false;
            this._primarySpeakerSoundControl_1.CalibrationModeActive = false;
            if (this._outputSelectorMemory == OutputSelection.RawFft)
            {
                this._primarySpeakerSoundControl_1.RoomCalibration = this._roomCalibration;
            }
        }

        bool _calibration = false;
        private EarStates _calibrationEar = EarStates.Unknown;

        /// <summary>
        /// Starting again while already calibrating first exits the previous mode. The ear decides
        /// which channels CalibrationVolume changes. Both channels start at -100 and the file is
        /// selected, but nothing plays until PlayCalibrationSound.
        /// </summary>
        internal void StartCalibration(string soundFile, OutputSelection outputSelector, EarStates ear, bool UseUncalibratedVolume)
        {
            if (this._calibration)
                ExitCalibrationMode();

            this._calibrationEar = ear;
            this._primarySpeakerSoundControl_1.OutputSelector = outputSelector;
            EnterCalibrationMode(outputSelector);
            this._primarySpeakerSoundControl_1.SoundSourceSelection = SoundSource.File;
            this._primarySpeakerSoundControl_1.FileSelection = soundFile;
            this._primarySpeakerSoundControl_1.Calibrating = UseUncalibratedVolume;
            this._primarySpeakerSoundControl_1.CalibrationModeActive = true;
            this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume = -100.0d;
            this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume = -100.0d;
            this._calibration = true;
        }

        internal EarStates CalibrationEar
        {
            get
            {
                return this._calibrationEar;
            }
        }

        internal void StopCalibration()
        {
            if (!this._calibration)
                return;
            ExitCalibrationMode();
            this._calibration = false;
        }

        /// <summary>
        /// Plays the calibration file in a loop until StopCalibrationSound; ignored outside
        /// calibration mode.
        /// </summary>
        internal void PlayCalibrationSound()
        {
            if (!this._calibration) return;
            this._primarySpeakerSoundControl_1.RepeatPlaying = true;
            this._primarySpeakerSoundControl_1.Play();
        }

        internal void StopCalibrationSound()
        {
            if (!this._calibration) return;
            if (this._primarySpeakerSoundControl_1 != null)
                this._primarySpeakerSoundControl_1.Stop();
        }

        internal double GetCalibrationVolume(EarStates ear)
        {
            return this._primarySpeakerSoundControl_1.CurrentVolume[ear];
        }

        /// <summary>
        /// Left and Binaural set the left channel, and Right and Binaural the right. Any other ear,
        /// such as Unknown before the first start, changes nothing.
        /// </summary>
        internal double CalibrationVolume
        {
            set
            {
                if (this._calibrationEar == EarStates.Left || this._calibrationEar == EarStates.Binaural)
                    this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume = value;
                if (this._calibrationEar == EarStates.Right || this._calibrationEar == EarStates.Binaural)
                    this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume = value;
            }
        }

        internal double CalibrationVolumeLeft
        {
            get
            {
                return this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume;
            }
            set
            {
                this._primarySpeakerSoundControl_1.CurrentVolume.LeftVolume = value;
            }
        }

        internal double CalibrationVolumeRight
        {
            get
            {
                return this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume;
            }
            set
            {
                this._primarySpeakerSoundControl_1.CurrentVolume.RightVolume = value;
            }
        }


        /// <summary>
        /// Applies one offset to both controls of the chosen speaker, so the main and second signal
        /// stay matched.
        /// </summary>
        public void SetCalibrationOffset(OutputSelection outputselection, Ear ear, double offset, bool secondaryCalibration)
        {
            if (secondaryCalibration)
            {
                this._secondarySpeakerSoundControl_1.SetCalibrationOffset(outputselection, ear, offset);
                this._secondarySpeakerSoundControl_2.SetCalibrationOffset(outputselection, ear, offset);
            }
            else
            {
                this._primarySpeakerSoundControl_1.SetCalibrationOffset(outputselection, ear, offset);
                this._primarySpeakerSoundControl_2.SetCalibrationOffset(outputselection, ear, offset);
            }
        }

        /// <summary>
        /// Converts the level into an attenuation for the current Sound and applies it to both
        /// channels of primary_1. Sound is set by ChangeSetup when a button is configured.
        /// </summary>
        private void ChangeLevel(int level)
        {
            this._currentLevel_dB = level;
            double soundVol = CalcFileInputAtt(this._readOnlyConfiguration.Calibration.FullScaleLevelRMS, this.Sound, this._currentLevel_dB);

            level = Math.Abs(level);

            this._currentVolume.LeftVolume = soundVol;
            this._currentVolume.RightVolume = soundVol;

            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.CurrentVolume = this._currentVolume;
            }
        }

        #endregion IPlayerControl Members

        #region Callbacks

        /// <summary>
        /// The new volume reaches primary_1 only while it plays from CD, so file playback keeps its
        /// computed attenuation. The event is raised in every case.
        /// </summary>
        private void remConfig_CurrentVolumeChanged(double volume)
        {
            Volume newVolume = new Volume(volume, volume);
            if (this._primarySpeakerSoundControl_1 != null && this._primarySpeakerSoundControl_1.SoundSourceSelection == SoundSource.Cd)
            {
                this._primarySpeakerSoundControl_1.CurrentVolume = newVolume;
            }

            if (this.CurrentVolumeChanged != null)
            {
                this.CurrentVolumeChanged(this, new EventArgs<Volume>(newVolume));
            }
        }

        private void remConfig_SoundAttenuationCdChanged(double attenuation)
        {
            this._primarySpeakerSoundControl_1.InputAttenuationCd = attenuation;
        }

        /// <summary>
        /// Sorts one play-state event from the primary player. In record mode it goes to
        /// RecordStateChanged. A pending LTASS run or replay sends an intermediate report that is
        /// not last in sequence and restarts playback, with LTASS checked first. Stopped is
        /// reported as ending the sequence with the manual save decision. Playing after Resume
        /// becomes Resumed, and anything else is reported with lastInSequence worked out from the
        /// list.
        /// </summary>
        private void sendplayStateChanged(object sender, EventArgs<BriteMex.SoundUtility.PlayState> e)
        {
            if (this._runtimeState.RecordMode == RecordMode.Record)
            {
                this.RecordEvent(e);
                return;
            }

            if (this.lTASSsequenceOngoing || this.replayActive)
            {
                if (this.lTASSsequenceOngoing)
                {
                    this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(e.Value, false, false)));
                    this.RunLTASSMeasurement();
                    return;
                }

                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(e.Value, false, false)));
                this.RunResetPlay();
                return;
            }

            if (e.Value == PlayState.Stopped)
            {
                bool saveMeasurement = this.SaveMeasurement(false);
                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(e.Value, saveMeasurement, true)));
                return;
            }

            if (this._resumeActive && e.Value == PlayState.Playing)
            {
                this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(PlayState.Resumed, false, null)));
                return;
            }

            this.OnPlayStateChanged(new EventArgs<PlayStateInfo>(this.CreatePlayStateInfoEventArg(e.Value, false, null)));
        }

        /// <summary>
        /// The flag is 1 while an event is being handled, and events that arrive in the meantime
        /// wait in the queue.
        /// </summary>
        int _inPlayStateChanged;
        Queue _playStateEventQueue = new Queue();

        /// <summary>
        /// The first caller swaps the flag from 0 to 1, handles its event and then drains the queue
        /// in its finally block. Events raised during handling, including those caused by restarts
        /// inside it, are therefore processed afterwards in arrival order instead of nested. A
        /// queued event that throws becomes a Warning, and an exception from the first event still
        /// waits for the queue to drain before it propagates.
        /// </summary>
        private void soundControl_PlayStateChanged(object sender, EventArgs<BriteMex.SoundUtility.PlayState> e)
        {
            if (sender != this._primarySoundPlayer)
            {
                return;
            }

            if (Interlocked.Exchange(ref this._inPlayStateChanged, 1) == 0)
            {
                try
                {
                    try
                    {
                        this.sendplayStateChanged(this, e);
                    }
                    finally
                    {
                        while (this._playStateEventQueue.Count > 0)
                        {
                            try
                            {
                                EventArgs<BriteMex.SoundUtility.PlayState> state = this._playStateEventQueue.Dequeue() as EventArgs<BriteMex.SoundUtility.PlayState>;
                                this.sendplayStateChanged(this, state);
                            }
                            catch (Exception ex)
                            {
                                this.GiveWarning(ErrorCode.RecordPlayException, Guid.Empty, ex.Message);
                            }
                        }
                    }
                }
                finally
                {
                    this._inPlayStateChanged = 0;
                }
            }
            else
            {
                this._playStateEventQueue.Enqueue(e);
            }
        }

        private void soundControl_RepeatPlayingChanged(object sender, EventArgs<bool> e)
        {
            if (sender != this._primarySoundPlayer)
            {
                return;
            }

            if (this.RepeatPlayingChanged != null)
            {
                this.RepeatPlayingChanged(this, e);
            }
        }

        /// <summary>
        /// primary_1 gets the new sensitivity when it exists; the event is raised in either case.
        /// </summary>
        private void remConfig_MicrophoneSensitivityChanged(double value)
        {
            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.MicrophoneLevel = value;
            }
            if (this.MicrophoneSensitivityChanged != null)
            {
                this.MicrophoneSensitivityChanged(this, new EventArgs<double>(value));
            }
        }

        private void runtimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
        {
            this.HandleTestmodalityChange(e.CurrentTestModality);
        }

        /// <summary>
        /// Clears the graphs of primary_1 and secondary_1 only when the modality really changes.
        /// The cached value also drives ChirpCalibrationRequired.
        /// </summary>
        private void HandleTestmodalityChange(TestModality newTestModality)
        {
            if (this._currentTestModality == newTestModality)
            {
                return;
            }

            this._currentTestModality = newTestModality;

            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.ClearGraphs();
            }
            if (this._secondarySpeakerSoundControl_1 != null)
            {
                this._secondarySpeakerSoundControl_1.ClearGraphs();
            }
        }

        private void remConfig_ControlUnusedMixerLinesChanged(bool value)
        {
            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.ControlUnusedMixerLines = value;
            }
        }

        /// <summary>
        /// Only primary_1 takes the new buffer size, cast from int to uint.
        /// </summary>
        private void remConfig_ThroughputDelayChanged(int value)
        {
            if (this._primarySpeakerSoundControl_1 != null)
            {
                this._primarySpeakerSoundControl_1.BufferSize = (uint)value;
            }
        }

        /// <summary>
        /// Remaining-time updates are held back while the chirp plays.
        /// </summary>
        protected override void RemainingTimeChanged(object sender, EventArgs<System.TimeSpan> e)
        {
            if (this._chirpCalibrationOngoing)
            {
                return;
            }
            base.RemainingTimeChanged(sender, e);
        }

        /// <summary>
        /// primary_1, the control that Record, calibration mode, Resume and
        /// VocalEffortCorrectionValues use directly.
        /// </summary>
        public RemSoundControl SoundControl
        {
            get
            {
                return _primarySpeakerSoundControl_1;
            }
        }

        public RemSoundControl SecondarySoundControl
        {
            get
            {
                return _secondarySpeakerSoundControl_1;
            }
        }

        /// <summary>
        /// Stored on primary_1, so every player's correction passes through it in LocalSetup. The
        /// setter writes only when != reports a difference.
        /// </summary>
        public IntVector21 VocalEffortCorrectionValues
        {
            get
            {
                return this.SoundControl.VocalEffortCorrectionValues;
            }
            set
            {
                // Optimization: only update if differnent
                if (this.SoundControl.VocalEffortCorrectionValues != value)
                {
                    this.SoundControl.VocalEffortCorrectionValues = value;
                }
            }
        }

        #endregion Callbacks
    }
}
