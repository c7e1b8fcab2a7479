/*
 * Gives access to the device manager's calibration and monitoring objects and builds the two
 * average FFT curves. It also runs the probe-tube-assistant noise measurement:
 * InitializeParkingSensor must be called before StartParkingSensor or DisposeParkingSensor,
 * because both use _parkingSensorHandler. While that measurement runs, live reference and ear
 * microphone FFT points go to the handler, whose progress events are raised again from this class.
 * Dispose unsubscribes from and releases the owned device, player, storage and configuration
 * objects. CheckProbeStatus stops playback or suppresses one input, depending on which probe is
 * missing, and the firmware handler routes its notice according to the connection mode.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using IxbeVel.MediaConfiguration;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class RemServiceInterface : ServiceInterfaceEventSync, IService, IDeviceControl, ITubeCalibration, IRefMicCalibration, IDeviceHandling, ITargetRules, IProbeTypeProvider, IConfigurationHandler, IStimulusCorrection, IParkingSensor
    {
        /// <summary>
        /// Passes the ear and a fixed true flag to the device manager, so this interface member
        /// always gets the same call variant.
        /// </summary>
        ProbeCalibrationData ITubeCalibration.GetProbeCalibration(EarStates ear)
        {
            return DeviceManager.GetProbeCalibration(ear, true);
        }

        /// <summary>
        /// Wraps averageCurveLeftArray in an FftCurve once and returns that same instance on every
        /// later read, so callers share one object.
        /// </summary>
        public IFftCurve AverageCurveLeft
        {
            get
            {
                if (averageCurveLeft == null)
                {
                    averageCurveLeft = new FftCurve(averageCurveLeftArray);
                }
                // VuValue and Valid are set on every read, not only when the curve is created, so
                // each caller sees the current left VU level.
                averageCurveLeft.VuValue = this.DataHandler.Storage.VUData.VuLeft;
                averageCurveLeft.Valid = true;
                // The verbose trace shows the VU value and the first five curve points, formatted
                // with the invariant culture.
                OdsTrace.Instance.WriteVerbose(string.Format(new CultureInfo(""), "AverageCurveLeft = {0,5}, {1,5}, {2,5}, {3,5}, {4,5}, {5,5}", 
                    averageCurveLeft.VuValue,averageCurveLeft[0],averageCurveLeft[1],averageCurveLeft[2],averageCurveLeft[3],averageCurveLeft[4]));

                return averageCurveLeft;
            }
        }

        /// <summary>
        /// Works like AverageCurveLeft, using the right-side array and VU value, but writes no
        /// trace.
        /// </summary>
        public IFftCurve AverageCurveRight
        {
            get 
            {
                if (averageCurveRight == null)
                {
                    averageCurveRight = new FftCurve(averageCurveRightArray);
                }
                averageCurveRight.VuValue = this.DataHandler.Storage.VUData.VuRight;
                averageCurveRight.Valid = true;
                return averageCurveRight; 
            }
        }

        /// <summary>
        /// These explicit interface auto-properties store values that can only be reached through
        /// an ITubeCalibration reference.
        /// </summary>
        TubeCalibrationResult ITubeCalibration.TubeCalibrationResult
        {
            get;
            set;
        }

        string ITubeCalibration.LastErrorDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Each of these properties reads from DeviceManager on every access, so it returns
        /// whatever object the device manager holds at that moment.
        /// </summary>
        public IProbeTubeMonitoring ProbeTubeMonitoring
        {
            get { return DeviceManager.ProbeTubeMonitoring; }
        }

        public IChirpCalibration ChirpCalibration
        {
            get { return DeviceManager.ChirpCalibrationManager; }
        }

        public ISpeakerRoomCalibration SpeakerRoomCalibration
        {
            get { return DeviceManager.SpeakerRoomCalibration; }
        }

        public ISpeakerRoomCalibration SecondarySpeakerRoomCalibration
        {
            get { return DeviceManager.SecondarySpeakerRoomCalibration; }
        }

        public ISpeechLinkLogger SpeechLinkLogger
        {
            get { return DeviceManager.SpeechLinkLogger; }
        }

        public IOcclusionEffectMeasurement OcclusionEffectMeasurement
        {
            get { return DeviceManager.OcclusionEffectMeasurement; }
        }

        /// <summary>
        /// Playback is stopped first, and only if it is not already stopped. After that the context
        /// changes to ProbeTubeMonitoring; ProbeTubeMonitoring_Stop sets it back to Measurement.
        /// </summary>
        public void ProbeTubeMonitoring_Start()
        {
            if (this.PlayerControl.PlayingState != PlayState.Stop)
            {
                this.PlayerControl.Play(PlayState.Stop);
            }
            playbackContext = PlaybackContext.ProbeTubeMonitoring;
        }

        public void ProbeTubeMonitoring_Stop()
        {
            if (this.PlayerControl.PlayingState != PlayState.Stop)
            {
                this.PlayerControl.Play(PlayState.Stop);
            }
            playbackContext = PlaybackContext.Measurement;
        }
        
        /// <summary>
        /// An existing handler is kept and reused. Each call adds both event subscriptions again,
        /// so each call should be matched by exactly one DisposeParkingSensor, which removes one of
        /// each.
        /// </summary>
        public void InitializeParkingSensor()
        {
            if (_parkingSensorHandler == null)
            {
                _parkingSensorHandler = new ParkingSensorHandler();
            }
            // Saves the current measurement ear so that DisposeParkingSensor can restore it after
            // StartParkingSensor has changed it.
            _tempEarStateParkingSensor = RuntimeState.MeasurementEarSelection;
            Storage.LiveDataChanged += ParkingSensorStorageLiveDataChanged;
            _parkingSensorHandler.ParkingSensorProgress += ParkingSensorProgressChanged;
            _parkingSensorOpened = true;
        }

        /// <summary>
        /// Stops any running playback before unhooking the events, then drops the handler and
        /// restores the ear saved at initialization. After this, StartParkingSensor cannot be
        /// called until InitializeParkingSensor runs again.
        /// </summary>
        public void DisposeParkingSensor()
        {
            if (this.PlayerControl.PlayingState != PlayState.Stop)
            {
                this.PlayerControl.Play(PlayState.Stop);
            }
            _parkingSensorHandler.ParkingSensorProgress -= ParkingSensorProgressChanged;
            Storage.LiveDataChanged -= ParkingSensorStorageLiveDataChanged;
            _parkingSensorHandler = null;
            RuntimeState.SelectMeasurementEar(_tempEarStateParkingSensor);
            _parkingSensorOpened = false;
        }

        /// <summary>
        /// Plays a single sound button: 65 dB broadband noise from internal media for the given
        /// ear, Left by default. A constant chooses white or pink noise, and RepeatPlaying keeps
        /// the sound looping until it is stopped.
        /// </summary>
        public void StartParkingSensor(EarStates ear = EarStates.Left)
        {
            var buttonConfigs = new List<IButtonConfig>();

            var reurConfig = new ReurButtonConfig
            {
                ActiveInSequence = false,
                ButtonFunction = ButtonFunction.Sound,
                SoundLeveldB = 65,
                SpectrumType = SpectrumType.Broadband,
                SoundSource = SoundSource.InternalMedia,
                Sound = ParkingSensor.Constants.UseWhiteNoiseStimulus ? MediaConfigurations.GetSound("White Noise.wav") : MediaConfigurations.GetSound("Pink Noise.wav"),
                McfId = ParkingSensor.Constants.UseWhiteNoiseStimulus ?"White Noise.wav" : "Pink Noise.wav",
                DurationTime = 0,
                MeasurementEarSelection = ear
            };

            buttonConfigs.Add(reurConfig);

            TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeAssistent.MeasurementStarted");
            var mp = new MeasurementProperties(FittingMode.Initial)
            {
                RepeatPlaying = true,
                RouteMeasurementToBothEars = false,
                SequenceActive = false
            };

            // Resetting the handler before playback makes progress start from a clean state for
            // this run. The ear is selected before Play is called.
            _parkingSensorHandler.Reset();
            RuntimeState.SelectMeasurementEar(ear);
            this.PlayerControl.Play(PlayState.Measurement, buttonConfigs, mp);
        }

        /// <summary>
        /// Unlike the other stop paths, this one sends Stop without checking the current play
        /// state.
        /// </summary>
        public void StopParkingSensor()
        {
            this.PlayerControl.Play(PlayState.Stop);
        }

        /// <summary>
        /// Raises the event again with this object as sender; the null check skips it when nothing
        /// is subscribed.
        /// </summary>
        private void ParkingSensorProgressChanged(object sender, ParkingSensorProgressArgs e)
        {
            if (ParkingSensorProgress != null) ParkingSensorProgress(this, e);
        }

        private void ParkingSensorStorageLiveDataChanged(object sender, BriteMex.Plugin.EventArgs<EarStates> e)
        {
            // Any value other than EarStates.Left maps to Ear.Right.
            var ear = e.Value == EarStates.Left ? Ear.Left : Ear.Right;

            if (_parkingSensorHandler != null)
            {
                // The storage lookups are inside the lambda, so the reference and ear microphone
                // FFT points are read when SyncObject runs the action, not when the event arrives.
                SyncObject.Invoke(new System.Action(() => _parkingSensorHandler.UpdateParkingSenor(
                    Storage[ear].Record.LiveMeasurementData[MicIndex.ErmRef].cB.FftPoints,
                    Storage[ear].Record.LiveMeasurementData[MicIndex.ErMic].cB.FftPoints)), null);
            }

            // Builds a list of (frequency, dB) pairs from the Reug curve of the first calibration
            // record. For example, i = 1 pairs freqs[1] with the cB value at index 1 converted to
            // dB. Index 0 is skipped, and freqs must have at least cB.Length entries.
            if (Configuration.RemViewSettings.ShowReugGraphOnParkingSensorDialog)
            {
                var reugCurve = new List<Tuple<int, int>>();

                var reugData =
                    Storage[ear].Record[TestType.CalibrationRecord][0].Measurement[StorageCurveType.Reug];

                int[] freqs = CurveType.CurveTypes.GetFrequencies(reugData.Resolution);
                for (int i = 1; i < reugData.cB.Length; i++)
                {
                    reugCurve.Add(new Tuple<int, int>(freqs[i], RemMath.cBTodB(reugData.cB.FftPoints[i])));
                }

                // The curve event is raised through SyncObject in the same way as the handler
                // update.
                SyncObject.Invoke(new System.Action(() =>
                {
                    if (ParkingSensorReugCurveUpdated != null)
                        ParkingSensorReugCurveUpdated(this, reugCurve);
                }), null);
            }
        }

        /// <summary>
        /// Opens WPF help on the dialog's help keyword.
        /// </summary>
        public void LaunchHelp()
        {
            BriteMex.Utility.HelpLogger.ShowHelpWpf(
                "ProbeTube Assistant Dialog",
                BriteMex.Utility.HelpNamespaceProvider.HelpNamespace,
                HelpInfo.strHelpKeywordParkingSensor);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. The disposing flag is true only while
        /// the teardown below runs, and it is exposed through Disposing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposing = true;
                disposed = true;
                GC.SuppressFinalize(this);
                Trace.WriteLine("> Plugin.Rem.Logic.ServiceInterface.RemServiceInterface disposal");

                // Every subscription is removed before deviceManager.Dispose, so no handler of
                // this class runs on events raised during that dispose.
                if (deviceManager != null)
                {
                    deviceManager.OnDisconnected -= directOnDisconnect;
                    LocalOnDisconnectAsync -= deviceManager_OnDisconnected;
                    deviceManager.OnConnected -= directOnConnect;
                    LocalOnConnectAsync -= deviceManager_OnConnected;
                    deviceManager.OnDeviceFound -= deviceManager_OnDeviceFound;
                    deviceManager.OnDeviceError -= deviceManager_OnDeviceError;
                    deviceManager.OnDeviceObjectChanged -= deviceManager_OnDeviceObjectChanged;
                    deviceManager.OnFWUpgradeProgress -= deviceManager_OnFWUpgradeProgress;
                    deviceManager.OnNewFWAvailable -= deviceManager_OnNewFWAvailable;
                    deviceManager.OnDeviceScanProgress -= deviceManager_OnDeviceScanProgress;
                    deviceManager.OnRequestLicenseKey -= deviceManager_RequestLicenseKey;
                    deviceManager.OnDataReady -= relay_DataReady;
                    deviceManager.OnRoomCalibrationChanged -= deviceManager_OnRoomCalibrationChanged;
                    deviceManager.StopMeasurementBecauseUclReached -= deviceManager_stopMeasurementBecauseUclReached;

                    // The hit box connection subscription is on the device object reached through
                    // DcHitBox.
                    deviceManager.DcHitBox.Device.ConnectedChanged -= directOnHitBox_ConnectedChanged;
                    LocalOnHitBoxConnectAsync -= deviceManager_LocalOnHitBoxConnectAsync;
                    LocalOnHitBoxDisconnectAsync -= deviceManager_LocalOnHitBoxDisconnectAsync;

                    deviceManager.Dispose();
                }
                deviceManager = null;

                if (playerControl != null)
                {
                    playerControl.PlayStateChangedSync -= playerControl_PlayStateChanged;
                    playerControl.Warning -= RelayWarning;
                    playerControl.Dispose();
                }
                playerControl = null;

                if (localFftHelper != null)
                {
                    localFftHelper.Dispose();
                    localFftHelper = null;
                }

                if (runtimeState != null)
                {
                    runtimeState.Dispose();
                    runtimeState = null;
                }

                if (dataHandler != null)
                {
                    dataHandler.Dispose();
                    dataHandler = null;
                }

                // Configuration events, including the view settings' options event, are removed
                // before the configuration object is disposed.
                if (configuration != null)
                {
                    configuration.SendNotification -= configuration_SendNotification;
                    configuration.RefreshEarState -= RefreshEarState;
                    configuration.RemViewSettings.OptionsChangedId -= RemViewSettings_OptionsChanged;
                    configuration.Dispose();
                    configuration = null;
                }

                if (imcCommandHandler != null)
                {
                    imcCommandHandler.Dispose();
                }

                // Setting SendNotification and DataReady to null after the base dispose drops
                // every outside subscriber to those events.
                base.Dispose();
                SendNotification = null;
                DataReady = null;
                Trace.WriteLine("< Plugin.Rem.Logic.ServiceInterface.RemServiceInterface disposed");

                disposing = false;
            }
        }

        /// <summary>
        /// Returns true only while Dispose is running its body.
        /// </summary>
        internal override bool Disposing 
        { 
            get { return disposing; }
        }

        /// <summary>
        /// Whether to enable or disable left and right inputs.
        /// </summary>
        /// <param name="probeStatus">Current probe status</param>
        private void CheckProbeStatus(ProbeStatus probeStatus)
        {
            // Playback stops when no probe is present or when the probe for the selected ear is
            // missing. Otherwise only the missing side is suppressed: MissingRight with the Left
            // ear gives suppressRightData true, suppressLeftData false, and playback continues.
            if (probeStatus == ProbeStatus.None
                || (probeStatus == ProbeStatus.MissingLeft && RuntimeState.MeasurementEarSelection == EarStates.Left)
                || (probeStatus == ProbeStatus.MissingRight && RuntimeState.MeasurementEarSelection == EarStates.Right))
            {
                // Missing left or right probe
                playerControl.Play(PlayState.Stop);
            }
            else
            {
                // Enable input
                if (probeStatus == ProbeStatus.MissingLeft)
                    suppressLeftData = true;
                else
                    suppressLeftData = false;
                if (probeStatus == ProbeStatus.MissingRight)
                    suppressRightData = true;
                else
                    suppressRightData = false;
            }

            // Warnings
            EarStates faultySide = EarStates.Invalid;
            // MissingProbeString sets faultySide through ref. If it stays Invalid, no warning is
            // given.
            string probeString = DeviceManagerBase.MissingProbeString(probeStatus, RuntimeState.MeasurementEarSelection, ref faultySide);
            if (faultySide != EarStates.Invalid)
            {
                // The warning uses an empty Guid when the faulty side is the ear being measured,
                // and a fixed Guid when it is the other ear.
                if (faultySide == RuntimeState.MeasurementEarSelection)
                {
                    GiveWarning(ErrorCode.WarnHiNotConn, Guid.Empty, probeString);
                }
                else 
                {
                    GiveWarning(ErrorCode.WarnHiNotConn, new Guid("0251ac68-5c44-4220-aac8-032e2b55fd14"), probeString);
                }
            }
        }

        /// <summary>
        /// While a configuration connection is active, the notice only signals OnConnectedReceived
        /// and pumps pending window messages. Otherwise it goes to the IMC command handler in
        /// ImcMode, or is raised as NewFirmwareAvailable.
        /// </summary>
        private void deviceManager_OnNewFWAvailable(object sender, NewFWAvailableEventArgs e)
        {
            if (configurationConnectionActive)
            {
                OnConnectedReceived.Set();
                Application.DoEvents();
            }
            else
            {
                if (ImcMode)
                {
                    imcCommandHandler.NewFreeFitFirmwareAvailable(e);
                }
                else
                {
                    NewFirmwareAvailable(this, e);
                }
            }
        }
    }
}
