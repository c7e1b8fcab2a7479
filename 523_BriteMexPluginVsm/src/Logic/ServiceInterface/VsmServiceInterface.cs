/*
 * Implements the VSM plug-in's service object, a single class that offers measurement, device
 * connection, audiogram editing and four calibration procedures (reference microphone, tube,
 * headphone and speaker) through several interfaces. The configuration and runtime state are built
 * in the constructor, while the data handler, device manager, FFT and VU helpers and player
 * control are created on first use and shared by all members. Measurement data comes either from
 * the device manager (speech mapping, occlusion) or from the simulator helpers (hearing level and
 * hearing-in-noise scans). It passes through relay_DataReady, which strips the channels of missing
 * probes before raising DataReady. Player state changes drive Measure, which starts, resumes or
 * stops the matching source. Device events are re-raised as this object's events, except in
 * local-connect mode: there, connect, disconnect and firmware events only release the wait in
 * ConnectLocal, and device errors release it as well as warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.SoundUtility;
using WarningEventArgs = BriteMex.Plugin.Shared.Vsm.Types.WarningEventArgs;
using BoolEventArgs = BriteMex.Plugin.Shared.Vsm.Types.BoolEventArgs;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    public class VsmServiceInterface : ServiceInterfaceEventSync, IService, IServiceBase, IMeasure, IDeviceControl, IDisposable,
        IRefMicCalibration, IHeadphoneCalibration, ITubeCalibration, ISpeakerCalibration
    {
        /// <summary>
        /// Fixed ids for the expired-calibration warnings raised in deviceManager_OnConnected; the
        /// same ids are passed to ExceptionHandler.EnableWarning when a probe's calibration date is
        /// found valid.
        /// </summary>
        private static readonly Guid bothEarCalibrationWarningId = new Guid("87cd780b-e34a-4844-843e-e5a47d76c8ed");
        private static readonly Guid leftEarCalibrationWarningId = new Guid("f7901842-b6dd-4503-aaec-3951946fc769");
        private static readonly Guid rightEarCalibrationWarningId = new Guid("7954630c-ae02-40bc-aa75-8f9cae4bd7ee");
        /// <summary>
        /// Per-ear rolling window of the most recent VU readings in dB during automatic speaker
        /// calibration. ISpeakerCalibration.StartCalibration gives each list capacity 3, and
        /// UpdateList drops the oldest entry once the count reaches capacity, so GetVUAverage
        /// always averages at most three readings.
        /// </summary>
        private readonly Dictionary<EarStates, List<double>> vuAvg = new Dictionary<EarStates, List<double>>();
        /// <summary>
        /// Per-ear results of the 6 dB step test. It is cleared at each speaker calibration start
        /// because the MicTest step fills it with Dictionary.Add, which would throw on a key left
        /// over from an earlier run.
        /// </summary>
        private readonly Dictionary<EarStates, SideMicTest> micTest = new Dictionary<EarStates, SideMicTest>();
        /// <summary>
        /// The capacity of 10 acts as the window size. SpeakerCalibrationDataReady only advances
        /// its state machine once Count equals Capacity, and SetNewCalibrationVolume clears the
        /// list in automatic mode, so ten fresh readings are needed after every volume change.
        /// </summary>
        private readonly List<double> vuHistory = new List<double>(10); // List<double> that represents the history of the VU meter values.
        private ISynchronizeInvoke syncObject;
        private IWin32Window tmpOwnerWindow;
        /// <summary>
        /// Environment.TickCount taken at speaker calibration start; SpeakerCalibrationDataReady
        /// ends the run with Noisy once more than 20000 ms have passed since then.
        /// </summary>
        private int tick = 0;
        /// <summary>
        /// Probe calibrations read from the device on the first reference-microphone calibration of
        /// each ear. Later starts for that ear write the cached data back before measuring, and
        /// IRefMicCalibration.SaveProbeCalibration discards both caches.
        /// </summary>
        internal ProbeCalibrationData InitialProbeCalLeft = null;
        internal ProbeCalibrationData InitialProbeCalRight = null;
        internal bool AutomaticSpeakerCalibration = false;
        /// <summary>
        /// Marker value for a speaker offset that has not been computed yet; the two offsets keep
        /// it until CalculateNewSpeakerCalibrationOffset assigns them, and StoreCalibOffset writes
        /// whatever they currently hold.
        /// </summary>
        internal const int UndefInt = -32767;
        internal double SpeakerCalibrationOffsetLeft = UndefInt;
        internal double SpeakerCalibrationOffsetRight = UndefInt;
        /// <summary>
        /// True while SpeakerCalibrationDataReady is attached to DeviceManager.OnDataReady, so
        /// repeated automatic starts subscribe only once and StopCalibration detaches only when
        /// attached.
        /// </summary>
        internal bool AdvisedForDataReady = false;
        /// <summary>
        /// Current step of the automatic speaker calibration state machine; reset to OutOfRange at
        /// each start, and Finished makes SpeakerCalibrationDataReady ignore all further data.
        /// </summary>
        private SCProgress scProgress = SCProgress.OutOfRange;

        // SpeakerCalibration things
        private const double DESIRED_LEVEL_dB = 70;
        /// <summary>
        /// Window around DESIRED_LEVEL_dB in which coarse 6 dB stepping stops and the microphone
        /// test begins; RANGE_HI also caps the opposite ear's level before the run is reported as
        /// Asymmetric.
        /// </summary>
        private const double RANGE_LO = 65.0;
        private const double RANGE_HI = 75.0;
        /// <summary>
        /// Every value in vuHistory must lie within this many dB of the current average for the
        /// level to count as stable.
        /// </summary>
        private const double MAX_DIFF = 1.0;
        /// <summary>
        /// Used as the upper bound on the calibration volume: if the player volume has risen to 20
        /// dB or more, automatic calibration ends with Noisy.
        /// </summary>
        private const double INITIAL_ATTENUATION_dB = 20.0;
        /// <summary>
        /// Subtracted, with 85 added back, from a raw speaker offset before the clipping and
        /// reserve checks in CalculateNewSpeakerCalibrationOffset.
        /// </summary>
        private const double FS_RMS_dB = 110.0;
        private const double REFERENCE_dB = 65.0;
        /// <summary>
        /// The configuration is created first because RuntimeState is built from it; every other
        /// collaborator is created on first use through the lazy properties further down.
        /// </summary>
        public VsmServiceInterface()
        {
            configuration = new Data.Configuration.Configuration();
            // Configuration notifications are relayed through this object's SendNotification by
            // configuration_SendNotification; Dispose detaches this handler.
            configuration.SendNotification += configuration_SendNotification;
            runtimeState = new RuntimeState(configuration);
            iRuntimeState = runtimeState;
            // Hands VsmMeasurement the CD drive lookup from VsmSoundControl as a delegate.
            VsmMeasurement.AvalailableCdDrivesMethod = new GetAvailableCdDrivesDelegate(VsmSoundControl.AvailableCDDrives);
        }

        /// <summary>
        /// Relays notifications raised by the configuration and, as wired in the DataHandler
        /// getter, by the data handler. Copying the delegate to a local first means an
        /// unsubscription between the null check and the call cannot cause a null invocation.
        /// </summary>
        void configuration_SendNotification(object sender, NotificationEventArgs e)
        {
            var handler = this.SendNotification;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        /// <summary>
        /// The setter also pushes the value into an already created player control; a player
        /// created later gets it in the PlayerControl getter, so setting and creation may happen in
        /// either order.
        /// </summary>
        public override ISynchronizeInvoke SyncObject
        {
            get { return syncObject; }
            set
            {
                syncObject = value;
                if (playerControl != null)
                {
                    playerControl.SyncObject = value;
                }
            }
        }

        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// Asks the host for a sync object by sending a GetSyncObject request through
        /// SendNotification and reading what a handler filled in during that call. Nothing happens
        /// if a sync object is already set or nobody listens, and a null answer leaves SyncObject
        /// unchanged.
        /// </summary>
        public override void SupplySyncObject()
        {
            if (SyncObject == null &&
                SendNotification != null)
            {
                GetSyncObject syncObject = new GetSyncObject();
                SendNotification(null, new NotificationEventArgs(syncObject));

                if (syncObject.SyncObject != null)
                {
                    SyncObject = syncObject.SyncObject;
                }
            }
        }
        /// <summary>
        /// Raised by TryConnectAction when no OTOair device is found; the handler reports the
        /// user's choice through the dialog result in the event arguments.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> RequestNoOtoairFoundDialog;
        public IVsmData VsmData
        {
            get
            {
                return DataHandler.VsmData;
            }
        }

        public IAudiogramData AudiogramData
        {
            get
            {
                return DataHandler.AudiogramData;
            }
        }
        public IDataHandler IDataHandler { get { return DataHandler; } }
        public Data.Configuration.IRuntimeState RuntimeState { get { return iRuntimeState; } }
        public Data.Configuration.Configuration Configuration { get { return configuration; } }
        /// <summary>
        /// Built on first access from the configuration sections, the HLS and HIS audiogram data
        /// and the shared FFT and VU helpers, which also forces creation of the data handler. Its
        /// four event handlers are attached once here and detached in Dispose.
        /// </summary>
        public IPlayerControl PlayerControl
        {
            get
            {
                if (playerControl == null)
                {
                    playerControl = new PlayerControl(
                        Configuration.ReadOnlyConfiguration,
                        Configuration.PersistedConfiguration,
                        iRuntimeState,
                        Configuration.HlsMeasurementSettings,
                        Configuration.HisMeasurementSettings,
                        Configuration.HisViewSettings,
                        Configuration.SpeechMappingMeasurementSettings,
                        Configuration.VsmMeasurementSettings,
                        DataHandler.AudiogramData[TestModality.HearingLevelScan],
                        DataHandler.AudiogramData[TestModality.HearingInNoiseScan],
                        FftHelper,
                        OutputVuHelper);
                    playerControl.PlayStateChangedSync += playerControl_PlayStateChanged;
                    playerControl.RecordStateChangedSync += playerControl_RecordStateChanged;
                    playerControl.FftSettinggsChanged += playerControl_FftSettinggsChanged;
                    playerControl.Warning += playerControl_Warning;
                    playerControl.SyncObject = SyncObject;
                }

                return playerControl;
            }
        }

        public bool CreateNewAction(DataType noahDataType, bool useExistingData, bool bothSides)
        {
            return DataHandler.CreateNewAction(noahDataType, useExistingData, bothSides);
        }

        /// <summary>
        /// Returns the configured speech letters unchanged for the normal view or when the set is
        /// empty; otherwise converts them for the ear using the current test modality's audiogram
        /// relative to the normal audiogram.
        /// </summary>
        public ISymbolPoints GetSpeechLetters(bool normal, EarStates ear)
        {
            ISymbolPoints speechLetters = configuration.ReadOnlyConfiguration.SpeechLetters;

            if (normal)
            {
                return speechLetters;
            }

            if (speechLetters.Count < 1)
            {
                return speechLetters;
            }

            return
                AudiogramUtility.GetConvertedSpeechLetters(
                    ear,
                    speechLetters,
                    DataHandler.AudiogramData[RuntimeState.CurrentTestModality],
                    DataHandler.AudiogramData.NormalAudiogram);
        }

        /// <summary>
        /// Same rule as GetSpeechLetters, applied to the configured speech banana curve.
        /// </summary>
        public IToneAudiogramCurve GetSpeechBanana(bool normal, EarStates ear)
        {
            var speechBanana = configuration.ReadOnlyConfiguration.SpeechBanana;

            if (normal)
            {
                return speechBanana;
            }

            if (speechBanana.Count < 1)
            {
                return speechBanana;
            }

            return
                AudiogramUtility.ConvertedBanana(
                    ear,
                    speechBanana,
                    DataHandler.AudiogramData[RuntimeState.CurrentTestModality],
                    DataHandler.AudiogramData.NormalAudiogram);
        }

        #region IService Members

        /// <summary>
        /// The headphone, tube and speaker calibration interfaces are returned only once the player
        /// is set up, otherwise null; callers must check the result before use.
        /// </summary>
        IHeadphoneCalibration IService.HeadPhoneCalibration
        {
            get
            {
                return PlayerControl.PlayerIsSetup ? (IHeadphoneCalibration)this : null;
            }
        }

        /// <summary>
        /// Unlike the other calibration interfaces, this one sets the player up on demand from the
        /// validated device configuration, and returns null only when no valid configuration
        /// exists.
        /// </summary>
        IRefMicCalibration IServiceBase.RefMicCalibration
        {
            get
            {
                if (!PlayerControl.PlayerIsSetup)
                {
                    DeviceConfiguration validatedDeviceConfiguration = PlayerControl.GetValidatedDeviceConfiguration();
                    if (validatedDeviceConfiguration != null)
                    {
                        PlayerControl.SetupPlayer(validatedDeviceConfiguration);
                    }
                    else
                    {
                        return null;
                    }
                }
                return this;
            }
        }

        ITubeCalibration IServiceBase.TubeCalibration
        {
            get
            {
                return PlayerControl.PlayerIsSetup ? (ITubeCalibration)this : null;
            }
        }

        ISpeakerCalibration IService.SpeakerCalibration
        {
            get
            {
                return PlayerControl.PlayerIsSetup ? (ISpeakerCalibration)this : null;
            }
        }

        public event DataReadyEventHandler DataReady;

        /// <summary>
        /// Clears peak-hold curves in both the device path and the simulator FFT helper, so the
        /// reset applies whichever source currently feeds the display.
        /// </summary>
        public void ResetPeakHold()
        {
            DeviceManager.ResetFftPeakCurves();
            FftHelper.ResetFftPeakCurves();
        }

        /// <summary>
        /// Narrows the ear to save by the channels suppressed after a probe check. Example:
        /// selection Both with suppressLeftData gives Right; if suppressRightData is also set,
        /// Right then becomes None. Selection Left with only suppressLeftData gives None.
        /// </summary>
        public void SaveMeasurement()
        {
            EarStates ear = runtimeState.CurrentEarSelection;
            if (suppressLeftData)
            {
                if (ear == EarStates.Both || ear == EarStates.Right)
                {
                    ear = EarStates.Right;
                }
                else
                {
                    ear = EarStates.None;
                }
            }

            if (suppressRightData)
            {
                if (ear == EarStates.Both || ear == EarStates.Left)
                {
                    ear = EarStates.Left;
                }
                else
                {
                    ear = EarStates.None;
                }
            }

            // Speech mapping saves a live FFT curve labelled with the sound source name, plus a
            // snapshot suffix in snapshot mode; occlusion saves an unlabelled occlusion curve; any
            // other modality throws.
            switch (runtimeState.CurrentTestModality)
            {
                case TestModality.SpeechMapping:
                    // The label is the display text of the selected sound source, produced by
                    // SoundSourceConverter.
                    string desc = new SoundSourceConverter().ConvertToString(typeof(SoundSource), Configuration.SpeechMappingMeasurementSettings.SoundSourceSelection);

                    if (configuration.SpeechMappingMeasurementSettings.SnapShotMode)
                    {
                        desc += OdsResourceManager.Instance.GetString("strSnapshotLegendText");
                    }

                    DataHandler.SaveMeasurement(MeasurementType.LiveFft, ear, desc, configuration.SpeechMappingMeasurementSettings.SnapShotMode);
                    break;
                case TestModality.Occlusion:
                    DataHandler.SaveMeasurement(MeasurementType.Occlusion, ear, String.Empty, false);
                    break;
                default:
                    throw new UnsupportedTestModalityException();
            }
        }

        public void RequestEditingPermission(EarStates ear)
        {
            DataHandler.RequestEditingPermission(ear);
        }

        public bool IsFull()
        {
            return DataHandler.VsmData.IsFull(MeasurementType.LiveFft, runtimeState.CurrentEarSelection);
        }

        public void DeleteAllFftCurves(EarStates ear)
        {
            DataHandler.DeleteAllFftCurves(ear);
        }

        public void DeleteFftCurve(DateTime timeStamp, EarStates ear)
        {
            DataHandler.DeleteFftCurve(timeStamp, ear);
        }

        /// <summary>
        /// Maps the current modality to the measurement type whose curve gets the legend text;
        /// modalities other than speech mapping and occlusion throw.
        /// </summary>
        public void SetLegendText(DateTime timeStamp, string legendText)
        {
            switch (runtimeState.CurrentTestModality)
            {
                case TestModality.SpeechMapping:
                    DataHandler.SetLegendText(MeasurementType.LiveFft, timeStamp, legendText);
                    break;
                case TestModality.Occlusion:
                    DataHandler.SetLegendText(MeasurementType.Occlusion, timeStamp, legendText);
                    break;
                default:
                    throw new UnsupportedTestModalityException();
            }
        }

        public void ChangeAudiogram(EarStates ear, AudiogramCurveType curveType, int frequency, int level, AudiogramCurveOperation operation)
        {
            // External curves are rejected here; every other curve type is changed in the
            // audiogram of the current test modality.
            if (curveType == AudiogramCurveType.External)
            {
                throw new UnsupportedCurveTypeException();
            }

            DataHandler.ChangeAudiogramCurve(iRuntimeState.CurrentTestModality, ear, curveType, frequency, level, null, operation);
        }

        /// <summary>
        /// Reloads the simulation curve of the active scan modality; only the hearing level and
        /// hearing-in-noise scans have one, so any other modality throws.
        /// </summary>
        public void ReloadSimulationAudiogram()
        {
            switch (iRuntimeState.CurrentTestModality)
            {
                case TestModality.HearingLevelScan:
                    DataHandler.ReloadHlsCurve();
                    break;
                case TestModality.HearingInNoiseScan:
                    DataHandler.ReloadHisCurve();
                    break;
                default:
                    throw new UnsupportedTestModalityException();
            }
        }

        public void RepairConnection()
        {
            // The selected-device notification is sent only when the repair reports success.
            if (DeviceManager.RepairConnection(configuration.PersistedConfiguration.UseOnlyOTOairVolatile))
            {
                var device = Configuration.PersistedConfiguration.SelectedDevice;
                SendNotification(this, new NotificationEventArgs(new ObjectChangedNotification((int)NotificationIdentifier.SelectedDevice, device, ObjectChangedNotification.NotificationAction.Changed)));
            }
        }

        /// <summary>
        /// Reads the field rather than the DeviceManager property, so asking for the state never
        /// creates a device manager; it is false before first use and after Dispose.
        /// </summary>
        public bool IsConnected
        {
            get { return localDeviceManager != null && localDeviceManager.IsConnected(false, null); }
        }
        public void Connect(ConnectAction action, IWin32Window ownerWindow)
        {
            // Remembered so that a retry started from deviceManager_OnConnected can reconnect with
            // the same owner window.
            tmpOwnerWindow = ownerWindow;
            switch (action)
            {
                case ConnectAction.Connect:
                    try
                    {
                        // When not connected, starts connecting; outside local mode the state
                        // becomes Connecting and the connecting flag makes a device error during
                        // this attempt offer a retry.
                        if (!DeviceManager.IsConnected(false, null))
                        {
                            DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);

                            if (!localConnect)
                            {
                                runtimeState.ConnectionState = ConnectionState.Connecting;
                                connecting = true;
                            }
                        }
                        else if (runtimeState.ConnectionState == ConnectionState.Disconnected)
                        {
                            // The device reports connected but the runtime state says
                            // Disconnected; a full disconnect and reconnect brings the two back in
                            // line.
                            OdsTrace.Instance.WriteError("RECOVERY: Disconnect and connect because of state mismatch between runtimeState.ConnectionState and DeviceManager.IsConnected()");
                            DeviceManager.Disconnect(null);
                            DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
                        }
                        // Sound devices are connected after the device in both connect paths and
                        // also when the device was already connected.
                        ConnectSoundDevices(action, ownerWindow);
                    }
                    catch
                    {
                        // Any failure in the connect path raises ConnectionFailed before the
                        // exception propagates to the caller.
                        ConnectionFailed(this, new EventArgs());
                        throw;
                    }
                    break;
                case ConnectAction.Disconnect:
                    // Disconnect and abort release the headphone and speaker handlers before the
                    // device itself.
                    ConnectSoundDevices(action, ownerWindow);
                    DeviceManager.Disconnect(null);
                    break;
                case ConnectAction.AbortConnect:
                    ConnectSoundDevices(action, ownerWindow);
                    DeviceManager.AbortConnect(null);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Disconnects or connects the headphone and speaker device handlers where configured; does
        /// nothing without a persisted configuration or device list. On connect, a failing handler
        /// shows the REMModeNotSupported warning, and the flag limits this to one dialog when both
        /// handlers fail.
        /// </summary>
        public void ConnectSoundDevices(ConnectAction action, IWin32Window ownerWindow)
        {
            bool playerErrorOccured = false;
            if (Configuration.PersistedConfiguration != null && Configuration.PersistedConfiguration.Devices != null)
            {
                if (action == ConnectAction.Disconnect || action == ConnectAction.AbortConnect)
                {
                    if (Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null
                        && Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler != null)
                    {
                        Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler.Disconnect();
                    }

                    if (Configuration.PersistedConfiguration.Devices.SpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler != null)
                    {
                        Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler.Disconnect();
                    }
                }

                if (action == ConnectAction.Connect)
                {
                    if (Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null
                        && Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler != null)
                    {
                        if (!Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler.Connect(ownerWindow))
                        {
                            ExceptionHandler.ShowWarningDialog(OdsResourceManager.Instance.GetString("REMModeNotSupported"),
                                MessageBoxButtons.OK);
                            playerErrorOccured = true;
                        }
                    }

                    if (Configuration.PersistedConfiguration.Devices.SpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler != null)
                    {
                        if (!Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler.Connect(ownerWindow))
                        {
                            if (!playerErrorOccured)
                            {
                                ExceptionHandler.ShowWarningDialog(OdsResourceManager.Instance.GetString("REMModeNotSupported"),
                                    MessageBoxButtons.OK);
                            }
                        }
                    }
                }
            }
        }

        public bool TryConnectAction(IWin32Window ownerWindow, ConnectAction connectAtion,bool anyFlag, System.Action action = null,
            Action<IWin32Window> action1 = null, Action<ConnectAction, IWin32Window> action2 = null, Action<bool> action3 = null)
        {
            // The actions run only while disconnected; in any other connection state nothing runs
            // and true is returned. They run in parameter order, each with its own arguments.
            if (RuntimeState.ConnectionState == ConnectionState.Disconnected)
            {
                try
                {
                    if (action != null)
                    {
                        action();
                    }
                    if (action1 != null)
                    {
                        action1(ownerWindow);
                    }
                    if (action2 != null)
                    {
                        action2(connectAtion, ownerWindow);
                    }
                    if (action3 != null)
                    {
                        action3(anyFlag);
                    }
                }
                catch (Exception e)
                {
                    // For a missing OTOair device with a dialog subscriber: Yes clears
                    // UseOnlyOTOairVolatile, and Yes or No then retries every non-null action in
                    // its own recursive call, including actions that had already completed before
                    // the exception. Any other answer skips the retry. In all these cases the
                    // method returns false.
                    if (e is NoOTOairFoundException && RequestNoOtoairFoundDialog != null)
                    {
                        var dialogResultEventArgs = new DialogResultEventArgs(System.Windows.Forms.DialogResult.None);
                        RequestNoOtoairFoundDialog(this, dialogResultEventArgs);

                        if (dialogResultEventArgs.dialogResult == DialogResult.Yes ||
                            dialogResultEventArgs.dialogResult == DialogResult.No)
                        {
                            if (dialogResultEventArgs.dialogResult == DialogResult.Yes)
                            {
                                configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
                            }
                            if (action != null)
                            {
                                TryConnectAction(ownerWindow, connectAtion, anyFlag, action);
                            }
                            if (action1 != null)
                            {
                                TryConnectAction(ownerWindow, connectAtion, anyFlag, null, action1);
                            }
                            if (action2 != null)
                            {
                                TryConnectAction(ownerWindow, connectAtion, anyFlag, null, null, action2);
                            }
                            if (action3 != null)
                            {
                                TryConnectAction(ownerWindow, connectAtion, anyFlag, null, null, null, action3);
                            }

                        }

                        return false;
                    }

                    // Any other exception, or this one without a dialog subscriber, propagates to
                    // the caller.
                    throw e;
                }
            }
            return true;
        }

        /// <summary>
        /// Local only Connect function in case of simulation only.
        /// </summary>
        /// <param name="ownerWindow"></param>
        public void ConnectLocal1(IWin32Window ownerWindow)
        {
            // Wrapper that discards the bool result of ConnectLocal.
            ConnectLocal(ownerWindow);
        }

        /// <summary>
        /// Local only Connect function .
        /// </summary>
        /// <param name="ownerWindow"></param>
        public bool ConnectLocal(IWin32Window ownerWindow)
        {
            // The owner window is remembered for a later retry, as in Connect.
            tmpOwnerWindow = ownerWindow;

            // When already connected, the whole local connect is skipped and only the current
            // connection state is returned.
            if (!DeviceManager.IsConnected(false, null))
            {
                // Reset before connecting so that a signal left over from an earlier attempt
                // cannot end the wait below early.
                OnConnectedReceived.Reset();

                // Local connect needs a selected device with a Bluetooth address; otherwise it
                // throws with a message naming the selected device type.
                if (Configuration.PersistedConfiguration.SelectedDevice == null
                    || Configuration.PersistedConfiguration.SelectedDevice.BluetoothAddress == "")
                {
                    throw new ApplicationException(
                        string.Format(OdsResourceManager.Instance.GetString("strNoDeviceSelected"),
                            Configuration.PersistedConfiguration.SelectedDeviceTypeDisplayName));
                }
                // Set before Connect so that the direct connect, disconnect, error and firmware
                // handlers signal OnConnectedReceived instead of forwarding the events as a normal
                // connection would.
                localConnect = true;
                SelectedDevice = Configuration.PersistedConfiguration.SelectedDevice;
                DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
                ConnectSoundDevices(ConnectAction.Connect, ownerWindow);
                // Waits up to 20 seconds for any of those signals; on timeout returns false, with
                // localConnect still true until DisconnectLocal runs.
                if (!OnConnectedReceived.WaitOne(20000))
                {
                    OdsTrace.Instance.WriteInfo("Wait for local Connect failed");
                    return false;
                }
            }
            // A signal can come from an error or a disconnect as well as from a connect, so the
            // result is the device's actual state, not the fact that the wait ended.
            return DeviceManager.IsConnected(false, null);
        }

        /// <summary>
        /// Disconnect local device and sound devices
        /// </summary>
        public void DisconnectLocal()
        {
            // Acts only in local mode, so it never tears down a connection made through Connect;
            // sound devices are released before the device, as in Connect.
            if (localConnect)
            {
                ConnectSoundDevices(ConnectAction.Disconnect, null);
                DeviceManager.Disconnect(null);
                localConnect = false;
            }
        }

        /// <summary>
        /// Start device scanning (for VSM SD)
        /// </summary>
        public void StartDeviceScanning(bool Repair)
        {
            int[] deviceIds = new int[] { 0x1F00, 0x110, };
            DeviceManager.DeviceScan(Repair, deviceIds, configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
        }
        /// <summary>
        /// Remove BT device ( for VSM PMS)
        /// </summary>
        /// <param name="deviceInfo"></param>
        public void RemoveDevice(DeviceInfo deviceInfo)
        {
            // The address is captured before removal so that the notification can still name the
            // removed device.
            string ba = deviceInfo.BluetoothAddress;

            DeviceManager.RemoveDevice(deviceInfo);

            SendNotification(this, new NotificationEventArgs(new ObjectChangedNotification((int)NotificationIdentifier.SelectedDevice, Configuration.PersistedConfiguration.KnownDevices,
                ObjectChangedNotification.NotificationAction.Removed, ba)));
        }

        public void AbortDeviceScanning()
        {
            DeviceManager.AbortDeviceScan();
        }

        public DeviceInfo DeviceInfo
        {
            get { return DeviceManager.GetDeviceInfo(); }
        }

        public string GetBtTechnology()
        {
            return DeviceManager.GetBtTechnology(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
        }

        public Dictionary<EarStates, ProbeType> AttachedProbeType
        {
            get { return DeviceManager.AttachedProbeType; }
        }

        public string BlueToothFriendlyName
        {
            get { return DeviceManager.FriendlyName; }
            set 
            { 
                // Renaming the device sends the same selected-device changed notification as a
                // successful repair.
                DeviceManager.FriendlyName = value;
                var device = Configuration.PersistedConfiguration.SelectedDevice;
                SendNotification(this, new NotificationEventArgs(new ObjectChangedNotification((int)NotificationIdentifier.SelectedDevice, device, ObjectChangedNotification.NotificationAction.Changed)));
            }
        }

        public DeviceInfo SelectedDevice { get { return DeviceManager.SelectedDevice; } set { DeviceManager.SelectedDevice = value; } }

        public object GetDeviceObject(DeviceObjectId deviceObjectId)
        {
            return DeviceManager.get_DeviceObject(deviceObjectId);
        }

        public void SetDeviceObject(DeviceObjectId deviceObjectId, object deviceObject)
        {
            DeviceManager.set_DeviceObject(deviceObjectId, deviceObject);
        }

        public void UpgradeFirmware()
        {
            DeviceManager.FWUpgrade();
        }

        #region ITubeCalibration Members

        ProbeStatus ITubeCalibration.StartCalibration(EarStates ear, bool useAuricalHitSpeaker)
        {
            // Tube calibration always routes data from the device, whatever the current test
            // modality, and always plays through the speaker output.
            calibrationState = CalibrationState.Tube;
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filepath = configuration.ReadOnlyConfiguration.Calibration.TubeCalibrationFile;

            playerControl.StartCalibration(Path.Combine(directory, filepath), OutputSelection.Speaker, ear, false);
            SetDataReadyConnection(TestModality.SpeechMapping);

            FftParameters fftParameters = new FftParameters(ear, FftRate.FiveHertz, AveragingLevel.Slow950, Microphones.Three,
                                                            Microphones.Two,
                                                            configuration.SpeechMappingMeasurementSettings.PeakHoldTimeMs,
                                                            configuration.
                                                                SpeechMappingMeasurementSettings.
                                                                PeakFallTimeMS,
                                                            configuration.
                                                                SpeechMappingMeasurementSettings.
                                                                PeakFallStepdB10,
                                                            MeasurementPacketStyle.WithPeakCurve);

            int calibrationLevel = 65;
            // The volume brings the calibration file to 65 dB. Example: with FullScaleLevelRMS 110
            // and a file at -20 dB of full scale, the volume is 65 - (110 - 20) = -25.
            playerControl.CalibrationVolume = calibrationLevel - (configuration.ReadOnlyConfiguration.Calibration.FullScaleLevelRMS + configuration.ReadOnlyConfiguration.Calibration.TubeCalibrationFileDbOfFullScale);

            // The target level is passed to the device multiplied by ten, here 650.
            ProbeStatus probeStatus = DeviceManager.StartMeasurementTC(fftParameters, 10 * calibrationLevel);
            playerControl.PlayCalibrationSound(true);
            return probeStatus;
        }
        void ITubeCalibration.StopCalibration()
        {
            // The player is touched only if it was ever created; calibration state returns to Off
            // in either case.
            if (playerControl != null)
            {
                playerControl.StopCalibrationSound();
                playerControl.StopCalibration();
            }
            calibrationState = CalibrationState.Off;
        }
        ProbeCalibrationData ITubeCalibration.GetProbeCalibration(EarStates ear)
        {
            return DeviceManager.GetProbeCalibration(ear,true);
        }

        #endregion

        #region IRefMicCalibration Members

        bool IRefMicCalibration.Connect(IWin32Window ownerWindow)
        {
            return ConnectLocal(ownerWindow);
        }

        void IRefMicCalibration.Disconnect()
        {
            DisconnectLocal();
        }

        ProbeStatus IRefMicCalibration.StartCalibration(EarStates ear, bool externalSound)
        {
            // Reference-microphone calibration. The state is set first, so Measure and
            // DeviceButtonPressed ignore normal measurement requests while it runs.
            calibrationState = CalibrationState.RefMic;

            if (ear == EarStates.Left)
            {
                // A cached calibration from an earlier run is written back with Password set to 2
                // before measuring; on the first run the current device calibration is cached
                // instead.
                if (InitialProbeCalLeft != null)
                {
                    InitialProbeCalLeft.Password = 2;
                    DeviceManager.SetProbeCalibration(ear, InitialProbeCalLeft);
                }
                else // cache
                {
                    InitialProbeCalLeft = DeviceManager.GetProbeCalibration(ear,true);
                }
            }
            if (ear == EarStates.Right)
            {
                if (InitialProbeCalRight != null)
                {
                    InitialProbeCalRight.Password = 2;
                    DeviceManager.SetProbeCalibration(ear, InitialProbeCalRight);
                }
                else // cache
                {
                    InitialProbeCalRight = DeviceManager.GetProbeCalibration(ear,true);
                }
            }

            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filepath = configuration.ReadOnlyConfiguration.Calibration.RefMicCalibrationFile;

            // The calibration sound is started for the left side whatever ear is measured.
            playerControl.StartCalibration(Path.Combine(directory, filepath), OutputSelection.Speaker, EarStates.Left, false);
            SetDataReadyConnection(TestModality.SpeechMapping);

            // Measures the requested ear; the FFT runs without peak-curve settings of its own,
            // using the speech mapping peak hold and fall values.
            FftParameters fftParameters = new FftParameters(ear, FftRate.FiveHertz, AveragingLevel.Medium800, Microphones.Zero,
                                                            Microphones.Two,
                                                            configuration.SpeechMappingMeasurementSettings.PeakHoldTimeMs,
                                                            configuration.
                                                                SpeechMappingMeasurementSettings.
                                                                PeakFallTimeMS,
                                                            configuration.
                                                                SpeechMappingMeasurementSettings.
                                                                PeakFallStepdB10,
                                                            MeasurementPacketStyle.WithPeakCurve);
            ProbeStatus probeStatus = DeviceManager.StartMeasurementFFT(fftParameters);
            // Internal sound plays at a fixed -40 volume; with externalSound the caller supplies
            // the stimulus and no sound is played.
            if (!externalSound)
            {
                playerControl.CalibrationVolume = -40;
                playerControl.PlayCalibrationSound(true);
            }
            return probeStatus;
        }
        void IRefMicCalibration.StopCalibration()
        {
            if (playerControl != null)
            {
                playerControl.StopCalibrationSound();
                playerControl.StopCalibration();
            }

            // Unlike tube and headphone calibration, stopping also stops the device measurement.
            DeviceManager.StopMeasurement();
            calibrationState = CalibrationState.Off;
        }
        ProbeCalibrationData IRefMicCalibration.GetProbeCalibration(EarStates ear)
        {
            return DeviceManager.GetProbeCalibration(ear,true);
        }
        void IRefMicCalibration.SetProbeCalibration(EarStates ear, ProbeCalibrationData newCalibration)
        {
            DeviceManager.SetProbeCalibration(ear, newCalibration);
        }
        void IRefMicCalibration.SaveProbeCalibration(EarStates ear, int password)
        {
            DeviceManager.SaveProbeCalibration(ear, password);
            // Both caches are discarded even though only one ear was saved, so the next start
            // reads fresh calibrations for both ears.
            InitialProbeCalRight = InitialProbeCalLeft = null; // discard memory
        }

        /// <summary>
        /// Average FFT curves of the live data, read by the calibration dialogs during measurement.
        /// </summary>
        public IFftCurve AverageCurveLeft
        {
            get { return DataHandler.VsmData.LiveFftData[EarStates.Left].AverageCurve; }
        }

        public IFftCurve AverageCurveRight
        {
            get { return DataHandler.VsmData.LiveFftData[EarStates.Right].AverageCurve; }
        }
        /// <summary>
        /// Plain storage slots for the tube calibration outcome, set and read through the
        /// interface.
        /// </summary>
        TubeCalibrationResult ITubeCalibration.TubeCalibrationResult { get; set; }
        string ITubeCalibration.LastErrorDescription { get; set; }
        #endregion

        #region IHeadphoneCalibration Members

        void IHeadphoneCalibration.StartCalibration(EarStates ear)
        {
            // Headphone calibration only prepares the player on the headset output; the sound is
            // started and stopped separately through PlayCalibrationSound and
            // StopCalibrationSound.
            calibrationState = CalibrationState.Headphone;

            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filepath = configuration.ReadOnlyConfiguration.Calibration.HeadphoneCalibrationFile;

            playerControl.StartCalibration(Path.Combine(directory, filepath), OutputSelection.Headset, ear, true);
        }

        void IHeadphoneCalibration.StopCalibration()
        {
            playerControl.StopCalibration();
            calibrationState = CalibrationState.Off;
        }

        void IHeadphoneCalibration.PlayCalibrationSound()
        {
            playerControl.PlayCalibrationSound(false);
        }

        void IHeadphoneCalibration.StopCalibrationSound()
        {
            playerControl.StopCalibrationSound();
        }

        double IHeadphoneCalibration.CalibOffset
        {
            get
            {
                return playerControl.CalibrationVolume;
            }
            set
            {
                playerControl.CalibrationVolume = value;
            }
        }

        void IHeadphoneCalibration.StoreCalibOffset(EarStates ear, double offset)
        {
            // The reference hearing level at 1 kHz is converted from HL to SPL. The offset is that
            // SPL minus the adjusted player volume minus the file's full-scale level. Example:
            // reference 80 dB SPL, volume -30, dbFS 100 gives 80 + 30 - 100 = 10.
            TonePoint point = new TonePoint(1000,
                TonePoint.IntLevel(configuration.ReadOnlyConfiguration.Calibration.HeadphoneCalibrationReferenceLevel));
            double referenceLevelSPL = TonePoint.DoubleLevel(AudiogramHlSplConversion.HlSplPointConversion(point, GraphType.HearingLevelDb, GraphType.SPLdB, HlSplConversionType.Nor).Level);
            double dbFS = configuration.ReadOnlyConfiguration.Calibration.HeadphoneCalibrationFileDbOfFullScale + configuration.ReadOnlyConfiguration.Calibration.FullScaleLevelRMS;

            double newOffset = referenceLevelSPL - offset - dbFS;

            // Note: we flip the sign here because the calibration offset as defined in the Setup parameters is inverted
            configuration.PersistedConfiguration.HeadphoneCalibration[ear].CalibrationOffset = -newOffset;
            // The player receives the same negated value that is persisted, so the running session
            // and the stored setup agree.
            playerControl.SetCalibrationOffset(OutputSelection.Headset, ear, -newOffset);

            // Below zero gives the very-limited warning; at or above zero but under
            // RecommendedAmplificationReserve gives the limited warning. Continuing the example
            // with a reserve of 15: 10 - 15 < 0 produces the limited warning.
            if (newOffset < 0.0)
            {
                GiveWarning(new Guid("2af6b060-cc47-4293-8117-a9bcdef8217a"), OdsResourceManager.Instance.GetString("strVeryLimitedAmplification"));
            }
            else if (newOffset - configuration.ReadOnlyConfiguration.Calibration.RecommendedAmplificationReserve < 0.0)
            {

                GiveWarning(new Guid("08465355-6ea2-4219-bc64-6b20dcbb7cd3"), OdsResourceManager.Instance.GetString("strLimitedAmplification"));
            }
        }

        bool IHeadphoneCalibration.IsCalibrated
        {
            get
            {
                return configuration.PersistedConfiguration.HeadphoneCalibration.IsCalibrated;
            }
        }

        #endregion

        #region ISpeakerCalibration Members

        bool ISpeakerCalibration.Connect(IWin32Window ownerWindow)
        {
            return ConnectLocal(ownerWindow);
        }
        void ISpeakerCalibration.Disconnect()
        {
            DisconnectLocal();
        }
        /// <summary>
        /// In automatic mode each volume change empties vuHistory, so SpeakerCalibrationDataReady
        /// collects ten readings at the new volume before it decides again.
        /// </summary>
        public void SetNewCalibrationVolume(double calVol)
        {
            if (AutomaticSpeakerCalibration)
                vuHistory.Clear();

            playerControl.CalibrationVolume = calVol;
        }

        ProbeStatus ISpeakerCalibration.StartCalibration(bool automatic, EarStates ear)
        {
            // Resets all per-run state: VU windows with capacity 3, microphone test results, start
            // tick, the calibrated and opposite ear (Right maps to Left, anything else to Right)
            // and the progress step.
            OdsTrace.Instance.WriteInfo("Start speaker calibration " + ear);
            vuAvg.Clear();
            vuAvg.Add(EarStates.Left, new List<double>(3));
            vuAvg.Add(EarStates.Right, new List<double>(3));
            micTest.Clear();
            tick = Environment.TickCount;
            calibrationEar = ear;
            oppositeEar = ear == EarStates.Right ? EarStates.Left : EarStates.Right;
            if (automatic)
                vuHistory.Clear();
            scProgress = SCProgress.OutOfRange;

            calibrationState = CalibrationState.Speaker;
            AutomaticSpeakerCalibration = automatic;

            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filepath = configuration.ReadOnlyConfiguration.Calibration.SpeakerCalibrationFile;
            playerControl.StartCalibration(Path.Combine(directory, filepath), OutputSelection.Speaker, ear, true);

            // Automatic mode subscribes the state machine to device data once, measures both ears,
            // and starts the sound at -65 volume; manual mode plays at -100 and leaves level
            // adjustment to the caller, returning OK without a device measurement.
            if (AutomaticSpeakerCalibration)
            {
                double initialLevel = -65.0;
                if (!AdvisedForDataReady)
                {
                    DeviceManager.OnDataReady += SpeakerCalibrationDataReady;
                    AdvisedForDataReady = true;
                }
                FftParameters fftParameters = new FftParameters(EarStates.Both, 
                    configuration.SpeechMappingMeasurementSettings.FftRate, AveragingLevel.Medium800, Microphones.Zero,
                    Microphones.Two, configuration.SpeechMappingMeasurementSettings.PeakHoldTimeMs,
                    configuration.SpeechMappingMeasurementSettings.PeakFallTimeMS,
                    configuration.SpeechMappingMeasurementSettings.PeakFallStepdB10, MeasurementPacketStyle.WithPeakCurve);
                ProbeStatus probeStatus = DeviceManager.StartMeasurementFFT(fftParameters);
                SetNewCalibrationVolume(initialLevel);
                playerControl.PlayCalibrationSound(false);
                return probeStatus;
            }
            else
            {
                playerControl.CalibrationVolume = -100;
                playerControl.PlayCalibrationSound(false);
                return ProbeStatus.OK;
            }
        }

        void ISpeakerCalibration.StopCalibration()
        {
            OdsTrace.Instance.WriteInfo("Stop speaker calibration");
            // The data-ready subscription is removed only inside the player check, so it stays
            // attached when no player exists.
            if (playerControl != null)
            {
                playerControl.StopCalibrationSound();
                playerControl.StopCalibration();
                if (AdvisedForDataReady)
                {
                    DeviceManager.OnDataReady -= SpeakerCalibrationDataReady;
                    AdvisedForDataReady = false;
                }
            }
            calibrationState = CalibrationState.Off;
        }
        ProbeCalibrationData ISpeakerCalibration.GetProbeCalibration(EarStates ear)
        {
            return DeviceManager.GetProbeCalibration(ear,true);
        }

        SpeakerCalibrationResult ISpeakerCalibration.SetSpl(EarStates ear, int spldB10)
        {
            // The level arrives in tenths of dB; below 400 (40.0 dB) the result is Disconnected
            // and nothing is recorded. Otherwise, for example, 705 is appended as 70.5 and the
            // offset is recomputed from it.
            if (spldB10 < 400)
                return SpeakerCalibrationResult.Disconnected;
            vuHistory.Add((double)spldB10 / 10.0 );
            return CalculateNewSpeakerCalibrationOffset(ear);
        }

        double ISpeakerCalibration.CalibOffsetLeft
        {
            get { return SpeakerCalibrationOffsetLeft; }
        }

        double ISpeakerCalibration.CalibOffsetRight
        {
            get { return SpeakerCalibrationOffsetRight; }
        }
        /// <summary>
        /// Uses the newest vuHistory entry, so the history must not be empty. Offset = dbFS + the
        /// player's calibration volume for that side - measured level. Example: dbFS 90, volume
        /// -60, level 70 gives -40 for that side.
        /// </summary>
        public SpeakerCalibrationResult CalculateNewSpeakerCalibrationOffset(EarStates ear)
        {
            double lastLevel = vuHistory[vuHistory.Count - 1];
            double dbFS = configuration.ReadOnlyConfiguration.Calibration.SpeakerCalibrationFileDbOfFullScale +
                          configuration.ReadOnlyConfiguration.Calibration.FullScaleLevelRMS;
            double newOffset;
            if (ear == EarStates.Left)
            {
                newOffset = dbFS + playerControl.CalibrationVolumeLeft - lastLevel;
                SpeakerCalibrationOffsetLeft = newOffset;
            }
            else
            {
                newOffset = dbFS + playerControl.CalibrationVolumeRight - lastLevel;
                SpeakerCalibrationOffsetRight = newOffset;
            }

            // With a single speaker the right offset is set to the left value, whichever ear was
            // just measured.
            if (configuration.PersistedConfiguration.Devices.SingleSpeaker)
            {
                SpeakerCalibrationOffsetRight = SpeakerCalibrationOffsetLeft;
            }
            OdsTrace.Instance.WriteInfo("Speaker calibration offset on " + ear + " ear set to: " + newOffset);

            // Shifted value used only for the result: in the example, -40 - 110 + 85 = -65.
            // Clipping is checked first, then whether it exceeds RecommendedAmplificationReserve,
            // otherwise the result is Limited; the stored offsets keep the unshifted value.
            newOffset = newOffset - FS_RMS_dB + 85.0;    // required for FFT display shift
            if (newOffset > 0)    // causes clipping
            {
                return SpeakerCalibrationResult.Clipping;
            }
            if (newOffset - configuration.ReadOnlyConfiguration.Calibration.RecommendedAmplificationReserve > 0.0)
            {
                return SpeakerCalibrationResult.Success;
            }
            return SpeakerCalibrationResult.Limited;
        }
        /// <summary>
        /// Persists and applies both sides' offsets at once, including a side still holding
        /// UndefInt if it was never computed.
        /// </summary>
        void ISpeakerCalibration.StoreCalibOffset()
        {
            configuration.PersistedConfiguration.SpeakerCalibration[EarStates.Left].CalibrationOffset = SpeakerCalibrationOffsetLeft;
            playerControl.SetCalibrationOffset(OutputSelection.Speaker, EarStates.Left, SpeakerCalibrationOffsetLeft);

            configuration.PersistedConfiguration.SpeakerCalibration[EarStates.Right].CalibrationOffset = SpeakerCalibrationOffsetRight;
            playerControl.SetCalibrationOffset(OutputSelection.Speaker, EarStates.Right, SpeakerCalibrationOffsetRight);
        }

        bool ISpeakerCalibration.IsCalibrated
        {
            get
            {
                return configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated;
            }
        }
        EarStates ISpeakerCalibration.FaultyMicrophones
        {
            get
            {
                return faultyMicrophones;
            }
        }

        #endregion

        /// <summary>
        /// Runs on every device data packet during automatic speaker calibration. It feeds the
        /// latest left and right VU values, divided by ten, into the three-value windows, then
        /// takes each ear's energy average.
        /// </summary>
        private void SpeakerCalibrationDataReady(object sender, DataReadyEventArgs e)
        {
            if (scProgress == SCProgress.Finished)
                return;

            bool stable = false;
            UpdateList(vuAvg[EarStates.Left], DataHandler.VsmData.LiveFftData[EarStates.Left].AverageCurve.VuValue/10.0);
            UpdateList(vuAvg[EarStates.Right], DataHandler.VsmData.LiveFftData[EarStates.Right].AverageCurve.VuValue/10.0);

            // Mittelwert / Durchschnitt vom aktuell geprüften Ohr (calibrationEar)
            double curVU = GetVUAverage(calibrationEar);
            // Durchschnitt vom anderen Ohr berechnen
            double othVU = GetVUAverage(oppositeEar);

            // The state machine below acts only when vuHistory is full; until then each call only
            // appends to the history and checks the timeout.
            if (vuHistory.Count == vuHistory.Capacity)
            {
                double curVol = playerControl.CalibrationVolume;
                // Failure checks in order: volume at or above INITIAL_ATTENUATION_dB ends with
                // Noisy, volume at or below -100 ends with Faulty, both marking the run Finished.
                if (curVol >= INITIAL_ATTENUATION_dB)
                {
                    scProgress = SCProgress.Finished;
                    OdsTrace.Instance.WriteError("Speaker calibration failed: Amplification too high (no signal?) [" + curVol + "]");
                    DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult,
                                                                        SpeakerCalibrationResult.Noisy));
                    return;
                }
                if (curVol <= -100.0)
                {
                    scProgress = SCProgress.Finished;
                    OdsTrace.Instance.WriteError("Speaker calibration failed: Too much attenuation (faulty microphone?)");
                    DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult,
                                                                        SpeakerCalibrationResult.Faulty));
                    return;
                }
                // Opposite ear above RANGE_HI reports Asymmetric; unlike the two checks above, it
                // leaves scProgress unchanged.
                if (othVU > RANGE_HI)
                {
                    OdsTrace.Instance.WriteError("Speaker calibration failed: Opposite probe reached maximum range before current probe reached minimum level.");
                    DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult,
                                                                        SpeakerCalibrationResult.Asymmetric));
                    return;
                }

                if (scProgress == SCProgress.OutOfRange)
                {
                    // Coarse step. Inside RANGE_LO..RANGE_HI the full correction is applied and
                    // the microphone test follows; outside, the volume moves 6 dB toward the
                    // target. Example: volume -65, level 50 moves to -59; level 68 moves to -63
                    // and enters MicTest.
                    double newVol = curVol + (DESIRED_LEVEL_dB - curVU);
                    OdsTrace.Instance.WriteInfo("Speaker calibration: Diff to final: " + (DESIRED_LEVEL_dB - curVU));

                    if (curVU >= RANGE_LO && curVU <= RANGE_HI)
                    {
                        scProgress = SCProgress.MicTest;
                    }
                    else
                    {
                        newVol = newVol > curVol ? curVol + 6 : curVol - 6;
                    }
                    SetNewCalibrationVolume(newVol);
                    return;
                }
                else if (scProgress == SCProgress.MicTest)
                {
                    OdsTrace.Instance.WriteInfo("Speaker calibration: " + scProgress + " curVU: " + curVU);
                    // Records the volume and expected levels 6 dB below the current averages, then
                    // lowers the volume 6 dB. Example: volume -63, levels 70 and 62 store 64 and
                    // 56, and the volume becomes -69.
                    micTest.Add(calibrationEar, new SideMicTest(curVol, curVU-6));
                    micTest.Add(oppositeEar, new SideMicTest(curVol, othVU-6));
                    SetNewCalibrationVolume(curVol-6);
                    scProgress = SCProgress.MicTestEvaluate;
                    return;
                }
                else if (scProgress == SCProgress.MicTestEvaluate)
                {
                    OdsTrace.Instance.WriteInfo("Speaker calibration: " + scProgress + " curVU: " + curVU);
                    // Stores the levels measured after the 6 dB drop; EvaluateMicrophones compares
                    // them with the expectations from the previous step.
                    micTest[calibrationEar].newvu = curVU;
                    micTest[oppositeEar].newvu = othVU;

                    EvaluateMicrophones();
                    if (faultyMicrophones != EarStates.None)
                    {
                        double oldCur = this.micTest[calibrationEar].vu;
                        double newCur = this.micTest[calibrationEar].newvu;
                        double diffCur = Math.Abs(oldCur - newCur);
                        double oldOth = this.micTest[oppositeEar].vu;
                        double newOth = this.micTest[oppositeEar].newvu;
                        double diffOth = Math.Abs(oldOth - newOth);

                        OdsTrace.Instance.WriteError(String.Format("Speaker calibration: Faulty microphones: [{0:F2} _ {1:F2} || {2:F2}] [{3:F2} _ {4:F2} || {5:F2}]",
                            oldCur, newCur, diffCur, oldOth, newOth, diffOth));

                        // A faulty microphone reports Faulty without setting Finished; scProgress
                        // stays MicTestEvaluate.
                        DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult,
                                                                            SpeakerCalibrationResult.Faulty));
                        return;
                    }
                    else
                    {
                        scProgress = SCProgress.Stabilize;
                        OdsTrace.Instance.WriteInfo("Speaker calibration: " + scProgress);
                        // Returning to the volume recorded before the 6 dB drop also clears
                        // vuHistory, so stability is judged only on readings at that volume.
                        SetNewCalibrationVolume(micTest[calibrationEar].vol);
                    }
                    return;
                }
                // From Stabilize onward, the level counts as stable when every history value is
                // within MAX_DIFF of the current average. Example: average 70.2 with all values
                // between 69.5 and 70.9 is stable; one value of 71.5 is not.
                stable = true;
                foreach (double value in vuHistory)
                {
                    if (Math.Abs(value - curVU) > MAX_DIFF)
                    {
                        stable = false;
                        break;
                    }
                }
            }
            // The current average is appended after the checks, dropping the oldest once full;
            // every early return above skips this.
            UpdateList(vuHistory, curVU);
            if (stable)
            {
                scProgress = SCProgress.Finished;
                OdsTrace.Instance.WriteInfo("Speaker calibration [" + playerControl.CalibrationEar + "] completed.");
                // The offset is computed for the player's calibration ear from the newest history
                // entry, which is the value just appended.
                SpeakerCalibrationResult result = CalculateNewSpeakerCalibrationOffset(playerControl.CalibrationEar);
                DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult, result));
                return;
            }

            // Reached only while not stable; Math.Abs on the tick difference measures time since
            // StartCalibration, and after 20 seconds the run ends with Noisy.
            if (Math.Abs(Environment.TickCount - tick) > 20000)
            {
                scProgress = SCProgress.Finished;
                OdsTrace.Instance.WriteError("Speaker calibration timed out (noisy environment?)");
                DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.SpeakerCalibrationResult, SpeakerCalibrationResult.Noisy));
            }
        }

        /// <summary>
        /// Keeps a list at its capacity as a sliding window: when full, the oldest entry at index 0
        /// is removed before the new value is added.
        /// </summary>
        private static void UpdateList(List<double> list, double value)
        {
            if (list.Count >= list.Capacity)
            {
                list.RemoveAt(0);
            }
            list.Add(value);
        }


        /// <summary>
        /// One ear's step test: vol is the volume before the 6 dB drop, vu the expected level after
        /// it, newvu the level actually measured.
        /// </summary>
        internal class SideMicTest
        {
            internal readonly double vol;
            internal readonly double vu;
            internal double newvu;
            internal SideMicTest(double vol, double vu)
            {
                this.vol = vol;
                this.vu = vu;
                this.newvu = 0;
            }

            internal bool Passed
            {
                get
                {
                    // Passes when measured and expected levels differ by less than 3 dB. Example:
                    // expected 64, measured 65 passes; measured 69 fails with a difference of 5.
                    double diff = Math.Abs(vu - newvu);
                    bool isOk = diff < 3.0;
                    if (!isOk)
                    {
                        OdsTrace.Instance.WriteVerbose(String.Format("NOT passed: {0:F2} _ {1:F2} Tolerance: {2:F2}", vu, newvu, 3.0));
                    }

                    return isOk;
                }
            }
        }

        /// <summary>
        /// Averages in the power domain: each dB value becomes 10^(v/10), the mean is taken, and
        /// the result is converted back to dB. Example: 60 and 70 give (10^6 + 10^7) / 2 = 5.5e6,
        /// about 67.4 dB, not the arithmetic 65.
        /// </summary>
        private double GetVUAverage(EarStates ear)
        {
            double avg = 0;
            foreach (double i in vuAvg[ear])
            {
                avg += Math.Pow(10, i / 10);
            }
            return 10 * Math.Log10(avg / vuAvg[ear].Count);
        }

        /// <summary>
        /// Steps of automatic speaker calibration in the order SpeakerCalibrationDataReady moves
        /// through them.
        /// </summary>
        private enum SCProgress
        {
            OutOfRange,
            MicTest,
            MicTestEvaluate,
            Stabilize,
            Finished
        }

        /// <summary>
        /// Tests the calibrated ear, then the opposite ear, and then stops. The first failing side
        /// is recorded on its own, and a second failure turns the result into Both.
        /// </summary>
        private void EvaluateMicrophones()
        {
            faultyMicrophones = EarStates.None;
            EarStates sideToTest = calibrationEar;
            do
            {
                OdsTrace.Instance.WriteVerbose("Evaulating mic: " + sideToTest);
                if (!micTest[sideToTest].Passed)
                    faultyMicrophones = faultyMicrophones == EarStates.None ? sideToTest : EarStates.Both;    // sides can be combined (none, left, right, both)
                sideToTest = sideToTest == calibrationEar ? oppositeEar : EarStates.None;
            } while (sideToTest != EarStates.None);
        }

        #region IDisposable Members

        private bool disposed;
        private bool disposing;
        private DataHandler localDataHandler;
        private Data.Configuration.Configuration configuration;
        private CalibrationState calibrationState;
        private RuntimeState runtimeState;
        private Data.Configuration.IRuntimeState iRuntimeState;
        /// <summary>
        /// True between ConnectLocal and DisconnectLocal; switches the direct device handlers to
        /// signalling OnConnectedReceived instead of forwarding events.
        /// </summary>
        private bool localConnect;
        /// <summary>
        /// Set by deviceManager_OnDeviceError from the user's retry answer and consumed once by the
        /// failure path of deviceManager_OnConnected.
        /// </summary>
        private bool retryConnection = false;
        /// <summary>
        /// True while a non-local connect is pending; decides whether a device error offers a
        /// retry.
        /// </summary>
        private bool connecting = false;
        private FftHelper localFftHelper;
        private VuHelper localOutputVuHelper;
        /// <summary>
        /// Signalled by the direct connect, disconnect, error and firmware handlers in local mode;
        /// ConnectLocal waits on it.
        /// </summary>
        private ManualResetEvent OnConnectedReceived = new ManualResetEvent(false);
        /// <summary>
        /// Track which data-ready sources are attached to relay_DataReady, so attaching and
        /// detaching each happen at most once.
        /// </summary>
        private bool dataReadyConnectedToSimulator;
        private bool dataReadyConnectedToDevice;
        private bool measuring;
        private PlayerControl playerControl;
        private DeviceManager.DeviceManager localDeviceManager;
        /// <summary>
        /// Set from the probe check after a measurement starts; relay_DataReady removes the
        /// matching channel flags and SaveMeasurement narrows the ear.
        /// </summary>
        private bool suppressLeftData;
        private bool suppressRightData;
        /// <summary>
        /// Previous play state, used to tell a resume after pause from a fresh start.
        /// </summary>
        private PlayState oldPlayState = PlayState.Idle;
        private EarStates calibrationEar = EarStates.None;
        private EarStates oppositeEar = EarStates.None;
        private EarStates faultyMicrophones = EarStates.None;

        
        /// <summary>
        /// Acts only on the first call. It detaches every handler attached in the DeviceManager and
        /// PlayerControl getters, plus relay_DataReady, disposes the device manager, player and
        /// configuration, and clears their fields.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // Exposed through the Disposing property to the base class.
                disposing = true;

                disposed = true;
                if (localDeviceManager != null)
                {
                    localDeviceManager.OnDisconnected -= directOnDisonnect;
                    LocalOnDisconnectSync -= deviceManager_OnDisconnected;
                    localDeviceManager.OnConnected -= directOnConnect;
                    LocalOnConnectAsync -= deviceManager_OnConnected;
                    localDeviceManager.OnDeviceFound -= deviceManager_OnDeviceFound;
                    localDeviceManager.OnDeviceError -= deviceManager_OnDeviceError;
                    localDeviceManager.OnDeviceObjectChanged -= deviceManager_OnDeviceObjectChanged;
                    localDeviceManager.OnFWUpgradeProgress -= deviceManager_OnFWUpgradeProgress;
                    localDeviceManager.OnNewFWAvailable -= deviceManager_OnNewFWAvailable;
                    localDeviceManager.OnDeviceScanProgress -= deviceManager_OnDeviceScanProgress;
                    localDeviceManager.OnDataReady -= relay_DataReady;
                    localDeviceManager.Dispose();
                }
                localDeviceManager = null;

                if (playerControl != null)
                {
                    playerControl.PlayStateChangedSync -= playerControl_PlayStateChanged;
                    playerControl.RecordStateChangedSync -= playerControl_RecordStateChanged;
                    playerControl.FftSettinggsChanged -= playerControl_FftSettinggsChanged;
                    playerControl.Warning -= playerControl_Warning;
                    playerControl.Dispose();
                }
                playerControl = null;
                if (configuration != null)
                {
                    configuration.SendNotification -= configuration_SendNotification;
                    configuration.Dispose();
                }
                configuration = null;

                GC.SuppressFinalize(this);
            }
        }

        internal override bool Disposing { get { return disposing; } }

        #endregion

        /// <summary>
        /// Runs after a device FFT starts. When both probes are reported, or the single selected
        /// ear's probe, playback is stopped. Otherwise the reported side's data is suppressed: with
        /// selection Both and status Left, left data is suppressed, right data stays, and playback
        /// continues.
        /// </summary>
        private void CheckProbeStatus(ProbeStatus probeStatus)
        {
            if (probeStatus == ProbeStatus.Both ||
                (probeStatus == ProbeStatus.Left && (iRuntimeState.CurrentEarSelection == EarStates.Left)) ||
                (probeStatus == ProbeStatus.Right && (iRuntimeState.CurrentEarSelection == EarStates.Right)))
            {
                playerControl.Play(PlayState.Idle);
            }
            else
            {
                if (probeStatus == ProbeStatus.Left)
                {
                    suppressLeftData = true;
                }
                else
                {
                    suppressLeftData = false;
                }

                if (probeStatus == ProbeStatus.Right)
                {
                    suppressRightData = true;
                }
                else
                {
                    suppressRightData = false;
                }
            }

            // Works out which selected ear lacks a probe: status Both maps to the whole selection,
            // Left or Right only when that side is selected.
            EarStates missingEar = EarStates.None;

            if (probeStatus == ProbeStatus.Both)
            {
                missingEar = iRuntimeState.CurrentEarSelection;
            }
            else
            {
                if (probeStatus == ProbeStatus.Left)
                {
                    if ((iRuntimeState.CurrentEarSelection == EarStates.Left) ||
                        (iRuntimeState.CurrentEarSelection == EarStates.Both))
                    {
                        missingEar = EarStates.Left;
                    }
                }
                if (probeStatus == ProbeStatus.Right)
                {
                    if ((iRuntimeState.CurrentEarSelection == EarStates.Right) ||
                        (iRuntimeState.CurrentEarSelection == EarStates.Both))
                    {
                        missingEar = EarStates.Right;
                    }
                }
            }

            if (missingEar != EarStates.None)
            {
                string text = string.Empty;
                if (missingEar == EarStates.Both)
                {
                    text = OdsResourceManager.Instance.GetString("strBothProbesMissing");
                }
                else
                {
                    string oneProbeMissing = OdsResourceManager.Instance.GetString("strOneProbesMissing");
                    string side = OdsResourceManager.Instance.GetString(missingEar == EarStates.Left ? "strLeft" : "strRight");
                    text = string.Format(oneProbeMissing, side);
                }
                // When the whole selection is missing the warning carries an empty id; a partial
                // loss uses a fixed id instead.
                if (missingEar == iRuntimeState.CurrentEarSelection)
                {
                    GiveWarning(Guid.Empty, text);
                }
                else
                {
                    GiveWarning(new Guid("0251ac68-5c44-4220-aac8-032e2b55fd14"), text);
                }
            }
        }
        private void deviceManager_OnNewFWAvailable(object sender, NewFWAvailableEventArgs e)
        {
            // In local mode a firmware notice only releases the ConnectLocal wait, after pumping
            // pending window messages, and is not forwarded.
            if (localConnect)
            {
                OnConnectedReceived.Set();
                Application.DoEvents();
                return;
            }

            NewFirmwareAvailable(this, e);
        }

        // the dongle's serial link (BTSerial): the process (526) subscribes its
        // NewFirmwareAvailableSync and asks it for the FirmwareUpgradeObject
        public BTSerial FirmwareUpgradeInterface
        {
            get { return DeviceManager.FirmwareUpgradeInterface; }
        }

        /// <summary>
        /// Turning on first routes data to the source the modality uses. Speech mapping and
        /// occlusion are skipped while a calibration runs, but Measuring is still raised and
        /// measuring set in every path.
        /// </summary>
        private void Measure(bool on, bool resume)
        {
            if (on)
            {
                SetDataReadyConnection(iRuntimeState.CurrentTestModality);

                FftParameters fftParameters;

                switch (iRuntimeState.CurrentTestModality)
                {
                    case TestModality.SpeechMapping:
                        if (calibrationState != CalibrationState.Off)
                        {
                            break;
                        }
                        fftParameters = new FftParameters(iRuntimeState.CurrentEarSelection, Configuration.SpeechMappingMeasurementSettings.FftRate, configuration.SpeechMappingMeasurementSettings.FftAverage,
                                                          Microphones.One, Microphones.Two, configuration.SpeechMappingMeasurementSettings.PeakHoldTimeMs,
                                                          configuration.SpeechMappingMeasurementSettings.PeakFallTimeMS, configuration.SpeechMappingMeasurementSettings.PeakFallStepdB10, MeasurementPacketStyle.WithPeakCurve);
                        // Set both channels so minimum both equalized fft is switched on.
                        suppressLeftData = true;
                        suppressRightData = true;
                        ProbeStatus probeStatus;
                        try
                        {
                            if (resume)
                            {
                                probeStatus = DeviceManager.ResumeMeasurementFFT(fftParameters);
                            }
                            else
                            {
                                probeStatus = DeviceManager.StartMeasurementFFT(fftParameters);
                            }
                        }
                        catch (ApplicationException ae)
                        {
                            // An ApplicationException stops playback and shows its message, then
                            // continues as probe status OK, which clears both suppression flags;
                            // other exceptions stop playback and propagate.
                            playerControl.Play(PlayState.Idle);
                            ExceptionHandler.ShowWarningDialog(ae.Message, MessageBoxButtons.OK);
                            probeStatus = ProbeStatus.OK;
                        }
                        catch
                        {
                            playerControl.Play(PlayState.Idle);
                            throw;
                        }
                        CheckProbeStatus(probeStatus);
                        break;
                    case TestModality.Occlusion:
                        if (calibrationState != CalibrationState.Off)
                        {
                            break;
                        }
                        fftParameters = new FftParameters(iRuntimeState.CurrentEarSelection, Configuration.OcclusionMeasurementSettings.FftRate, configuration.OcclusionMeasurementSettings.FftAverage,
                                                          Microphones.Three, Microphones.Two, configuration.OcclusionMeasurementSettings.PeakHoldTimeMs,
                                                          configuration.OcclusionMeasurementSettings.PeakFallTimeMS, configuration.OcclusionMeasurementSettings.PeakFallStepdB10, MeasurementPacketStyle.WithPeakCurve);
                        suppressLeftData = true;
                        suppressRightData = true;
                        try
                        {
                            if (resume)
                            {
                                probeStatus = DeviceManager.ResumeMeasurementFFT(fftParameters);
                            }
                            else
                            {
                                probeStatus = DeviceManager.StartMeasurementFFT(fftParameters);
                            }
                        }
                        catch
                        {
                            playerControl.Play(PlayState.Idle);
                            throw;
                        }
                        CheckProbeStatus(probeStatus);
                        break;
                    case TestModality.HearingLevelScan:
                        // The scans take FFT and VU from the player itself, so no probe data is
                        // suppressed; FftSetup loads the scan's peak and averaging settings first.
                        FftSetup();
                        TrackOutputDestination();
                        TrackAudioTracksPlayed("HLS", configuration.HlsMeasurementSettings.SoundSourceSelection, configuration.HlsMeasurementSettings.FileSelection);
                        suppressLeftData = false;
                        suppressRightData = false;
                        playerControl.GenerateFftAndVu(on);
                        break;
                    case TestModality.HearingInNoiseScan:
                        FftSetup();
                        TrackOutputDestination();
                        TrackAudioTracksPlayed("HIS", configuration.HisMeasurementSettings.SoundSourceSelection, configuration.HisMeasurementSettings.FileSelection);
                        suppressLeftData = false;
                        suppressRightData = false;
                        playerControl.GenerateFftAndVu(on);
                        break;
                    default:
                        throw new UnsupportedTestModalityException();
                }
            }
            else
            {
                // Turning off stops the device measurement only if the device is connected, but
                // always stops the player's FFT and VU generation.
                if (DeviceManager.IsConnected(true, null))
                {
                    DeviceManager.StopMeasurement();
                }
                playerControl.GenerateFftAndVu(false);
            }
            Measuring(this, new BoolEventArgs(on));

            measuring = on;
        }

        /// <summary>
        /// Records the output destination of the active scan as a tracked feature; other modalities
        /// are not tracked.
        /// </summary>
        private void TrackOutputDestination()
        {
            string location;
            switch (iRuntimeState.CurrentTestModality)
            {
                case TestModality.HearingInNoiseScan:
                    location = $"VsmHISOutputType.{configuration.HisMeasurementSettings.OutputDestination}";
                    break;
                case TestModality.HearingLevelScan:
                    location = $"VsmHLSOutputType.{configuration.HlsMeasurementSettings.OutputDestination}";
                    break;
                default:
                    return;
            }
            Diagnostics.TrackingAnalyst.Instance.TrackFeature(location);
        }

        /// <summary>
        /// Builds a feature name from the modality tag and sound source. Example: tag HLS with a
        /// file named speech.wav gives VsmHLSTracksPlayed.speech. Tone, unknown sources and a blank
        /// file selection are not tracked.
        /// </summary>
        private void TrackAudioTracksPlayed(string tm, SoundSource soundSource, string fileSelection)
        {
            string location;
            switch (soundSource)
            {
                case SoundSource.AudioCd:
                    location = $"Vsm{tm}TracksPlayed.AudioCD";
                    break;
                case SoundSource.File:
                    if (!String.IsNullOrWhiteSpace(fileSelection))
                        location = $"Vsm{tm}TracksPlayed.{Path.GetFileNameWithoutExtension(fileSelection)}";
                    else return;
                    break;
                case SoundSource.Mic:
                    location = $"Vsm{tm}TracksPlayed.Live";
                    break;
                case SoundSource.Recording:
                    location = $"Vsm{tm}TracksPlayed.Recording";
                    break;
                case SoundSource.Tone:
                    return;
                default:
                    return;

            }

            Diagnostics.TrackingAnalyst.Instance.TrackFeature(location);
        }
        /// <summary>
        /// Loads HLS or HIS peak and averaging settings into the simulator FFT helper; speech
        /// mapping needs nothing here, and any other modality throws.
        /// </summary>
        private void FftSetup()
        {
            switch (iRuntimeState.CurrentTestModality)
            {
                case TestModality.HearingLevelScan:
                    FftHelper.Setup(
                        configuration.HlsMeasurementSettings.PeakHoldTimeMs,
                        configuration.HlsMeasurementSettings.PeakFallTimeMS,
                        configuration.HlsMeasurementSettings.PeakFallStepdB10,
                        configuration.HlsMeasurementSettings.FftAverage);
                    break;
                case TestModality.HearingInNoiseScan:
                    FftHelper.Setup(
                        configuration.HisMeasurementSettings.PeakHoldTimeMs,
                        configuration.HisMeasurementSettings.PeakFallTimeMS,
                        configuration.HisMeasurementSettings.PeakFallStepdB10,
                        configuration.HisMeasurementSettings.FftAverage);
                    break;
                case TestModality.SpeechMapping:
                    break;
                default:
                    throw new UnsupportedTestModalityException();
            }
        }

        private void directOnDisonnect(object sender, EventArgs e)
        {
            // In local mode a disconnect only releases the ConnectLocal wait; otherwise it goes to
            // the base class's LocalOnDisconnect, and this class subscribes
            // deviceManager_OnDisconnected to LocalOnDisconnectSync.
            if (localConnect)
            {
                OnConnectedReceived.Set();
                return;
            }

            LocalOnDisconnect(sender, e);
        }

        private void deviceManager_OnDisconnected(object sender, EventArgs e)
        {
            // Stops simulator playback during speech mapping, since the device data it depends on
            // is gone; the connection state is changed only outside local mode.
            if (playerControl.PlayerIsSetup &&
                iRuntimeState.CurrentTestModality == TestModality.SpeechMapping &&
                playerControl.PlayingState != PlayState.Idle)
            {
                // Quit playback if simulation was playing
                playerControl.Play(PlayState.Idle);
            }
            if (!localConnect)
            {
                runtimeState.ConnectionState = ConnectionState.Disconnected;
            }

            measuring = false;
        }

        /// <summary>
        /// Miniature_UACP probes never expire and get MinValue as expiry. Otherwise the interval is
        /// added as whole years, then leftover months. Example: March plus 18 months gives
        /// September of the next year; November plus 6 gives 11 + 6 &gt; 12, so May of the
        /// following year. The result is valid unless that date is already past.
        /// </summary>
        private bool CheckCalibrationDateOK(ProbeStatusExt probeStatusExt, DateTime lastCalibration, int calibrationIntervalInMonths, EarStates ear, ref DateTime expireDate)
        {
            expireDate = DateTime.MinValue;
            if (probeStatusExt == ProbeStatusExt.Miniature_UACP)
                return true;
            
            int years = calibrationIntervalInMonths / 12;
            calibrationIntervalInMonths = calibrationIntervalInMonths % 12;
            DateTime expiry = lastCalibration;
            expiry = expiry.AddYears(years);
            if ((expiry.Month + calibrationIntervalInMonths) <= 12)
                expiry = expiry.AddMonths(calibrationIntervalInMonths);
            else
            {
                expiry = expiry.AddMonths(calibrationIntervalInMonths - 12);
                expiry = expiry.AddYears(1);
            }
            expireDate = expiry;
            if (expiry < DateTime.Now)
                return false;
            return true;
        }

        /// <summary>
        /// Only Miniature_UACP and OEMDevice_Null count as calibrated; every other status,
        /// including unknown values, does not.
        /// </summary>
        private bool CheckCalibrationOK(ProbeStatusExt probeStatusExt )
        {
            switch (probeStatusExt)
            {
                case ProbeStatusExt.Miniature_UACP: // calibrated
                    return true;
                case ProbeStatusExt.OEMDevice_Null: // custom calibrated
                    return true;
                case ProbeStatusExt.Uncalibrated: // Standard or OEM default
                case ProbeStatusExt.Unknown: // n/a
                default: // undefined
                    return false;
            }
        }

        private void directOnConnect(object sender, ConnectEventArgs e)
        {
            // Same local-mode rule as directOnDisonnect; outside it the event goes to
            // LocalOnConnect, and this class subscribes deviceManager_OnConnected to
            // LocalOnConnectAsync.
            if (localConnect)
            {
                OnConnectedReceived.Set();
                return;
            }

            LocalOnConnect(sender, e);
        }

        private void deviceManager_OnConnected(object sender, ConnectEventArgs e)
        {
            // On success it publishes the device info, copies the device's friendly name into the
            // selected device, and checks both probes' calibrations.
            connecting = false;
            if (e.Success)
            {
                object deviceInfo = DeviceManager.get_DeviceObject(DeviceObjectId.DeviceInfo);
                DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.DeviceInfo, deviceInfo));

                Configuration.PersistedConfiguration.SelectedDevice.BluetoothFriendlyName = DeviceManager.FriendlyName;

                ProbeCalibrationData leftCalData = null;
                ProbeCalibrationData rightCalData = null;
                try
                {
                    leftCalData = DeviceManager.GetProbeCalibration(EarStates.Left, true);
                    rightCalData = DeviceManager.GetProbeCalibration(EarStates.Right, true);
                }
                catch (ReceiveException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    GiveWarning(Guid.Empty, ex.Message);
                    return;
                }

                bool leftCalibrationOK = CheckCalibrationOK(leftCalData.ProbeStatusExt);
                bool rightCalibrationOK = CheckCalibrationOK(rightCalData.ProbeStatusExt); 
                // With both probes calibrated, expiry dates are checked. A valid non-UACP
                // calibration passes its warning ids to EnableWarning; both expired give one
                // combined warning, otherwise one warning per expired side.
                if ( leftCalibrationOK & rightCalibrationOK )
                {
                    bool validCalibLeft = false; 
                    bool validCalibRight = false;
                    DateTime expireDateLeft = DateTime.MinValue;
                    DateTime expireDateRight = DateTime.MinValue;
                    int validityInMonths = configuration.ReadOnlyConfiguration.Calibration.ProbeCalibrationIntervalInMonths;
                    validCalibLeft = CheckCalibrationDateOK(leftCalData.ProbeStatusExt, leftCalData.CalibrationDate, validityInMonths, EarStates.Left, ref expireDateLeft);
                    if (validCalibLeft && leftCalData.ProbeStatusExt != ProbeStatusExt.Miniature_UACP)
                    {
                        Diagnostics.ExceptionHandler.EnableWarning(bothEarCalibrationWarningId);
                        Diagnostics.ExceptionHandler.EnableWarning(leftEarCalibrationWarningId);
                    }
                    validCalibRight = CheckCalibrationDateOK(rightCalData.ProbeStatusExt, rightCalData.CalibrationDate, validityInMonths, EarStates.Right, ref expireDateRight);
                    if (validCalibRight && rightCalData.ProbeStatusExt != ProbeStatusExt.Miniature_UACP)
                    {
                        Diagnostics.ExceptionHandler.EnableWarning(bothEarCalibrationWarningId);
                        Diagnostics.ExceptionHandler.EnableWarning(rightEarCalibrationWarningId);
                    }
                    if (!validCalibLeft && !validCalibRight)
                    {
                        string expired = string.Format(OdsResourceManager.Instance.GetString("strExpiredCalibrationBoth"), leftCalData.CalibrationDate.ToShortDateString(), expireDateLeft.ToShortDateString(), rightCalData.CalibrationDate.ToShortDateString(), expireDateRight.ToShortDateString());
                        GiveWarning(bothEarCalibrationWarningId, expired);
                    }
                    else
                    {
                        if (!validCalibLeft)
                        {
                            string expired = string.Format(OdsResourceManager.Instance.GetString("strExpiredCalibrationLeft"), leftCalData.CalibrationDate.ToShortDateString(), expireDateLeft.ToShortDateString());
                            GiveWarning(leftEarCalibrationWarningId, expired);
                        }
                        if (!validCalibRight)
                        {
                            string expired = string.Format(OdsResourceManager.Instance.GetString("strExpiredCalibrationRight"), rightCalData.CalibrationDate.ToShortDateString(), expireDateRight.ToShortDateString());
                            GiveWarning(rightEarCalibrationWarningId, expired);
                        }
                    }
                }
                else
                {
                    // If either probe is uncalibrated, one warning names both sides or only the
                    // uncalibrated side, and expiry dates are not checked.
                    string uncalibratedText = null;
                    if (!leftCalibrationOK && !rightCalibrationOK)
                    {
                        uncalibratedText = OdsResourceManager.Instance.GetString("strUncalibratedBoth");
                    }
                    else if (!leftCalibrationOK)
                    {
                        uncalibratedText = OdsResourceManager.Instance.GetString("strUncalibratedLeft");
                    }
                    else if (!rightCalibrationOK)
                    {
                        uncalibratedText = OdsResourceManager.Instance.GetString("strUncalibratedRight");
                    }
                    if (uncalibratedText != null)
                    {
                        GiveWarning(Guid.Empty, uncalibratedText);
                    }
                }

                // The final state comes from the device itself rather than from e.Success.
                runtimeState.ConnectionState = DeviceManager.IsConnected(false, null) ? ConnectionState.Connected : ConnectionState.Disconnected;
            }
            else
            {
                runtimeState.ConnectionState = ConnectionState.Disconnected;
                ConnectionFailed(this, new EventArgs());
                // A retry agreed to in the error warning reconnects once, with the owner window
                // saved by Connect; the flag is cleared first so the next failure does not retry
                // unless asked again.
                if (retryConnection)
                {
                    retryConnection = false;
                    Connect(ConnectAction.Connect, tmpOwnerWindow);
                }
            }
        }

        /// <summary>
        /// Idle always stops measuring, and so does any state change during headphone calibration.
        /// Tube calibration starts on Playing. Speech mapping starts or resumes on Playing and
        /// stops on Paused, while the scans start or resume on Playing only. Speaker and
        /// reference-microphone calibration fall through to the modality rules.
        /// </summary>
        private void playerControl_PlayStateChanged(object sender, EventArgs<PlayState> e)
        {
            if (e.Value == PlayState.Idle)
            {
                Measure(false, false);
            }
            else if (calibrationState == CalibrationState.Headphone)
            {
                Measure(false, false);
            }
            else if (calibrationState == CalibrationState.Tube)
            {
                if (e.Value == PlayState.Playing)
                {
                    Measure(true, false);
                }
            }
            else if (iRuntimeState.CurrentTestModality == TestModality.SpeechMapping)
            {
                if (e.Value == PlayState.Playing)
                {
                    Measure(true, oldPlayState == PlayState.Paused);
                }
                else if (e.Value == PlayState.Paused)
                {
                    Measure(false, false);
                }
            }
            else if (iRuntimeState.CurrentTestModality == TestModality.HearingInNoiseScan ||
                iRuntimeState.CurrentTestModality == TestModality.HearingLevelScan)
            {
                if (e.Value == PlayState.Playing)
                {
                    Measure(true, oldPlayState == PlayState.Paused);
                }
            }

            // Updated after every change so the next Playing event can tell a resume after pause
            // from a fresh start.
            oldPlayState = e.Value;
        }

        /// <summary>
        /// The player's FFT and VU run while recording or paused and stop when recording goes idle.
        /// </summary>
        private void playerControl_RecordStateChanged(object sender, EventArgs<PlayState> e)
        {
            if (e.Value == PlayState.Playing || e.Value == PlayState.Paused)
            {
                playerControl.GenerateFftAndVu(true);
            }
            if (e.Value == PlayState.Idle)
            {
                playerControl.GenerateFftAndVu(false);
            }
        }

        private void deviceManager_OnDeviceFound(object sender, DeviceInfoEventArgs e)
        {
            DeviceFound(this, e);
        }

        private void deviceManager_OnDeviceError(object sender, Shared.Vsm.Data.DeviceHandling.ErrorEventArgs e)
        {
            // In local mode an error also releases the ConnectLocal wait, and unlike the other
            // direct handlers it still warns.
            if (localConnect)
            {
                OnConnectedReceived.Set();
            }

            // During a pending connect the user may choose retry, which skips the disconnect below
            // and lets the failure path of deviceManager_OnConnected reconnect; otherwise the
            // device is disconnected.
            if (connecting)
            {
                retryConnection = GiveWarningRetry(Guid.Empty, e.Exception.Message);
            }
            else
            {
                retryConnection = false;
                GiveWarning(Guid.Empty, e.Exception.Message);
            }
            if (!retryConnection)
            {
                DeviceManager.Disconnect(null);
            }
        }

        /// <summary>
        /// The device button requests measurement off during tube calibration; it is ignored during
        /// other calibrations or while already measuring, and otherwise requests measurement on.
        /// </summary>
        private void DeviceButtonPressed()
        {
            if (calibrationState == CalibrationState.Tube)
            {
                DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.MeasurementOnOff, false));
                return;
            }
            if (calibrationState != CalibrationState.Off)
            {
                return;
            }
            if (measuring)
            {
                // Ignore button set request if already measuring.
                return;
            }
            DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.MeasurementOnOff, true));
        }
        /// <summary>
        /// Button presses are handled internally; every other device object change is re-raised
        /// with this object as sender.
        /// </summary>
        private void deviceManager_OnDeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            if (e.DeviceObjectId == DeviceObjectId.ButtonPressed)
            {
                DeviceButtonPressed();
                return;
            }

            DeviceObjectChanged(this, e);
        }

        private void deviceManager_OnFWUpgradeProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            UpgradeFirmwareProgress(this, e);
        }

        private void deviceManager_OnDeviceScanProgress(object sender, DeviceScanProgressEventArgs e)
        {
            DeviceScanProgress(this, e);

            // When the last port has been scanned, the known-device list is sent as a changed
            // notification.
            if (e.Value.PortsScanned == e.Value.PortsTotal)
            {
                SendNotification(this, new NotificationEventArgs(new ObjectChangedNotification((int)NotificationIdentifier.SelectedDevice, Configuration.PersistedConfiguration.KnownDevices,
                    ObjectChangedNotification.NotificationAction.Changed)));
            }
        }

        private void playerControl_FftSettinggsChanged(object sender, EventArgs e)
        {
            FftSetup();
        }

        private void playerControl_Warning(object sender, WarningEventArgs e)
        {
            Warning(sender, e);
        }

        /// <summary>
        /// Created on first access with the live data as both data targets, the persisted tube
        /// calibrations and the persisted configuration. All event handlers are attached here and
        /// detached in Dispose; relay_DataReady is attached separately by ConnectDataReadyToDevice.
        /// </summary>
        private DeviceManager.DeviceManager DeviceManager
        {
            get
            {
                if (localDeviceManager != null)
                {
                    return localDeviceManager;
                }

                localDeviceManager = new DeviceManager.DeviceManager(DataHandler.VsmData, DataHandler.VsmData, Configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationLeft, Configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationRight, Configuration.PersistedConfiguration);
                localDeviceManager.OnDisconnected += directOnDisonnect;
                LocalOnDisconnectSync += deviceManager_OnDisconnected;
                localDeviceManager.OnConnected += directOnConnect;
                LocalOnConnectAsync += deviceManager_OnConnected;
                localDeviceManager.OnDeviceFound += deviceManager_OnDeviceFound;
                localDeviceManager.OnDeviceError += deviceManager_OnDeviceError;
                localDeviceManager.OnDeviceObjectChanged += deviceManager_OnDeviceObjectChanged;
                localDeviceManager.OnFWUpgradeProgress += deviceManager_OnFWUpgradeProgress;
                localDeviceManager.OnNewFWAvailable += deviceManager_OnNewFWAvailable;
                localDeviceManager.OnDeviceScanProgress += deviceManager_OnDeviceScanProgress;
                return localDeviceManager;
            }
        }

        /// <summary>
        /// Created on first access; the simulator FFT helper writes into the live data through the
        /// ISetLiveFftData view of VsmData.
        /// </summary>
        private FftHelper FftHelper
        {
            get
            {
                if (localFftHelper != null)
                {
                    return localFftHelper;
                }

                localFftHelper = new FftHelper((ISetLiveFftData)DataHandler.VsmData);
                return localFftHelper;
            }
        }

        /// <summary>
        /// Created on first access; the output VU helper writes through the ISetVuData view of
        /// VsmData.
        /// </summary>
        private VuHelper OutputVuHelper
        {
            get
            {
                if (localOutputVuHelper != null)
                {
                    return localOutputVuHelper;
                }

                localOutputVuHelper = new VuHelper((ISetVuData)DataHandler.VsmData);
                return localOutputVuHelper;
            }
        }

        private DataHandler DataHandler
        {
            get
            {
                if (localDataHandler != null)
                {
                    return localDataHandler;
                }

                // Built from the read-only configuration; anything touching data, including the
                // PlayerControl and DeviceManager getters, creates it on demand.
                localDataHandler = new DataHandler(configuration.ReadOnlyConfiguration);
                // The data handler's editing and undo requests go up to the kernel as the configuration's do.
                localDataHandler.SendNotification += configuration_SendNotification;
                return localDataHandler;
            }
        }

        private void NewDataReady(object sender, DataReadyEventArgs e)
        {
            if (DataReady != null)
            {
                DataReady(this, e);
            }
        }

        /// <summary>
        /// Routes data for a modality: the scans listen to the simulator helpers and detach from
        /// the device, while speech mapping and occlusion do the reverse; other values leave the
        /// routing unchanged.
        /// </summary>
        private void SetDataReadyConnection(TestModality testModality)
        {
            switch (testModality)
            {
                case TestModality.HearingLevelScan:
                    ConnectDataReadyToSimulator();
                    DisconnectDataReadyFromDevice();
                    break;
                case TestModality.HearingInNoiseScan:
                    ConnectDataReadyToSimulator();
                    DisconnectDataReadyFromDevice();
                    break;
                case TestModality.SpeechMapping:
                case TestModality.Occlusion:
                    ConnectDataReadyToDevice();
                    DisconnectDataReadyFromSimulator();
                    break;
                default:
                    break;
            }
        }

        private void GiveWarning(Guid id, string text)
        {
            Warning(this, new WarningEventArgs(id, text));
        }

        /// <summary>
        /// Raises a warning that offers retry and returns what the handler set in Retry;
        /// deviceManager_OnDeviceError uses it during a pending connect.
        /// </summary>
        private bool GiveWarningRetry(Guid id, string text)
        {
            WarningEventArgs eventArgs = new WarningEventArgs(id, text, true);
            Warning(this, eventArgs);
            return eventArgs.Retry;
        }

        /// <summary>
        /// The flag makes attaching idempotent, so repeated measurement starts do not deliver each
        /// packet twice; detaching reverses it only if attached.
        /// </summary>
        private void ConnectDataReadyToSimulator()
        {
            if (!dataReadyConnectedToSimulator)
            {
                FftHelper.DataReady += relay_DataReady;
                OutputVuHelper.DataReady += relay_DataReady;
                dataReadyConnectedToSimulator = true;
            }
        }

        private void DisconnectDataReadyFromSimulator()
        {
            if (dataReadyConnectedToSimulator)
            {
                FftHelper.DataReady -= relay_DataReady;
                OutputVuHelper.DataReady -= relay_DataReady;
                dataReadyConnectedToSimulator = false;
            }
        }

        /// <summary>
        /// The device counterpart of ConnectDataReadyToSimulator, with the same at-most-once rule.
        /// </summary>
        private void ConnectDataReadyToDevice()
        {
            if (!dataReadyConnectedToDevice && DeviceManager != null)
            {
                DeviceManager.OnDataReady += relay_DataReady;
                dataReadyConnectedToDevice = true;
            }
        }

        private void DisconnectDataReadyFromDevice()
        {
            if (dataReadyConnectedToDevice && DeviceManager != null)
            {
                DeviceManager.OnDataReady -= relay_DataReady;
                dataReadyConnectedToDevice = false;
            }
        }

        /// <summary>
        /// When a side is suppressed its FFT, equalized FFT, VU and peak flags are cleared in a new
        /// args object. Example: FftLeft | FftRight | VuLeft with left suppressed becomes FftRight.
        /// Otherwise the original args pass through.
        /// </summary>
        private void relay_DataReady(object sender, DataReadyEventArgs e)
        {
            if (suppressLeftData || suppressRightData)
            {
                DataReadySet dataReady = e.DataReady;

                if (suppressLeftData)
                {
                    dataReady &= ~(DataReadySet.FftLeft | DataReadySet.FftLeftEqualized | DataReadySet.VuLeft | DataReadySet.PeakLeft);
                }

                if (suppressRightData)
                {
                    dataReady &= ~(DataReadySet.FftRight | DataReadySet.FftRightEqualized | DataReadySet.VuRight | DataReadySet.PeakRight);
                }

                e = new DataReadyEventArgs(dataReady);
            }

            if (DataReady != null)
            {
                DataReady(this, e);
            }
        }
        #endregion
        #region AudiogramData Acess
        public IAction[] AudiogramActions
        {
            get { return DataHandler.AudiogramActions; }
        }

        public void SetReferenceAudiogram(IAction action, EarStates ear)
        {
            // Only an audiogram action for Left, Right or Both is accepted; anything else throws
            // before the data handler is touched.
            if (action == null) 
                throw new ArgumentException("null", "action");
            if (action.ActionData.ActionId.DataType != DataType.AudiogramData)
                throw new ArgumentOutOfRangeException("action", "DataType must be Audiogram");
            switch (ear)
            {
                case EarStates.Left:
                case EarStates.Right:
                case EarStates.Both:
                    DataHandler.SetReferenceAudiogram(action, ear);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ear", "ear must be Left, Right or Both");
            }
        }

        /// <summary>
        /// Without a data handler there is no session data, so there is nothing to reset.
        /// </summary>
        /// <summary>
        /// The audiogram the simulators use as reference for the ear (null when none), with its
        /// data type (None when none).
        /// </summary>
        public IAction GetReferenceAudiogram(EarStates ear, out DataType dataType)
        {
            // When there is no action, or it has no action data, the out data type is None.
            IAction action = DataHandler.GetReferenceAudiogram(ear);
            dataType = action != null && action.ActionData != null ? action.ActionData.ActionId.DataType : DataType.None;
            return action;
        }

        public void NewSession()
        {
            // Resets only an existing data handler instead of creating one through the DataHandler
            // property.
            if (localDataHandler != null)
            {
                localDataHandler.Reset();
            }
        }

        public bool SingleSpeaker
        {
            get
            {
                // Reads the player field directly, so the player control must have been created
                // through PlayerControl first.
                return playerControl.SingleSpeaker;
            }
        }
        #endregion
    }
}
