/*
 * Serves the IMC client channel: imcHandler raises IMCClientCmd, Execute switches on the command
 * id, reads lParam and the serialized pvData payload, changes the session's measurement settings
 * or starts work, and writes lResult and any reply pvData back onto the same event args.
 * Measurements, probe-tube calibration and open-REM calibration start through
 * SyncObject.BeginInvoke and report back later: curve points, special points and error records go
 * into sendData, whose callback DataReady serializes each one and hands it to
 * imcHandler.IMCDataReady. The private imcMeasurementState field is updated by the commands and by
 * MeasurementStateChanged and OnConnectionStateChanged. It decides which commands answer
 * PendingCommand and which deferred start runs once the device reports Connected. SyncObject has
 * to be assigned before any measurement or calibration command arrives, because those paths call
 * BeginInvoke on it directly.
 */
using System.ComponentModel;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;

using BriteMex.Plugin;
using BriteMex.Utility;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using IxbeVel.MediaConfiguration;
using BriteMex.Diagnostics;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using RecordEntry = BriteMex.Plugin.Rem.Data.Storage.RecordEntry;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using AvailableTestTypes = BriteMex.Plugin.Rem.Logic.IMC.TestTypeMask;

namespace BriteMex.Plugin.Rem.Logic.IMC
{
    /// <summary>
    /// Holds one IMC client session. The settings object, the measurement mode and the measurement
    /// state are shared by the command switch, the asynchronous start methods and the callbacks
    /// from player control, storage and device handling, so a change made by one command is what
    /// the next command and the next callback see.
    /// </summary>
    public class IMCCommandHandler
    {
        const int ImcExtensionVersion = 6;   // This is to be increased each time the IMC interface has been modified

        /// <summary>
        /// Source of client commands and sink for outgoing data. The constructor subscribes to its
        /// IMCClientCmd event, and DataReady passes every serialized point to its IMCDataReady.
        /// </summary>
        protected BriteMex.Plugin.IIMCHandlerPlugin imcHandler;
        /// <summary>
        /// Per-ear measurement records, indexed by Ear. They are read for live, stored and Recd
        /// curves, checked for existing Recd halves, and cleared by the delete command.
        /// </summary>
        protected Storage storage;
        protected Configuration configuration;
        /// <summary>
        /// Connection states and the current test modality. These are read when deciding readiness,
        /// which connection to wait for, and whether TM_Changed must fire.
        /// </summary>
        RuntimeState runtimeState;
        protected MediaConfigurationCache mediaConfigurationsCache;
        protected IPlayerControl playerControl;
        /// <summary>
        /// Used for comment lookup and storage, for deleting entries and for the forced save
        /// triggered by tocs_StoreMeasurementResult.
        /// </summary>
        private IRemDataHandler dataHandler;
        protected ITubeCalibration tubeCalibration;
        protected IDeviceHandling deviceHandling;
        ITargetRules targetRules;
        IConfigurationHandler configurationHandler;

        /// <summary>
        /// Set only through tocs_SetSuppressChirp and passed to every measurement start. When it is
        /// true, a real-ear start also demands a valid Chirp calibration status, otherwise it fails
        /// with OpenRemCalibrationNeeded.
        /// </summary>
        protected bool suppressChirp;
        /// <summary>
        /// Text supplied by tocs_UpdateMeasurementDescription and handed to ForceSaveFft when the
        /// client asks to store results.
        /// </summary>
        protected string MeasurementDescription { get; set; }

        /// <summary>
        /// Makes Dispose idempotent, so sendData is disposed at most once however often Dispose is
        /// called.
        /// </summary>
        private bool disposing;
        /// <summary>
        /// Tracks the last EnableOpenRem request. When it is true, non-Recd real-ear starts outside
        /// coupler mode add the Chirp flag to the calibration status check.
        /// </summary>
        private bool openRem;

        /// <summary>
        /// Receives the raw lParam of tocs_SetExtendedMode. FunctionalityLicensed compares it
        /// against two fixed ids, so the same value both enables extended mode and selects the
        /// licensing outcome.
        /// </summary>
        int clientManufacturerId;
        /// <summary>
        /// ModuleVisible as it was before a configuration wizard forced the module visible.
        /// PrepareSystemEnded writes it back.
        /// </summary>
        bool visibilityRestoreValue;
        /// <summary>
        /// Owner window taken from the show-module payload, or 0 when the command carried no
        /// payload. It is passed to every wizard and to tube calibration as their parent.
        /// </summary>
        protected int ownerWindowHandle;
        /// <summary>
        /// Compared against 2 in two places: protocol 2 lets a speaker verification warning pass
        /// readiness, and copies the button's duration back into the settings.
        /// </summary>
        protected int _protocolNo = 1;

        /// <summary>
        /// The client's current selection: curve type code, coupler code, signal type and level,
        /// duration, curve index, vocal effort and Recd presenter ids. GetValidatedButtonConfig
        /// reads it and corrects it when a measurement starts.
        /// </summary>
        internal protected MeasurementSettings imcMeasurementSettings = new MeasurementSettings();

        /// <summary>
        /// Stays null until a client sends curves through tocs_GetMaxLevelAtTheEardrum. It then
        /// holds an entry only for each ear the client supplied, so callers must check ContainsKey
        /// before indexing.
        /// </summary>
        protected Dictionary<Ear, Curve> _maxLevelAtTheEardrum;

        public Dictionary<Ear, Curve> MaxLevelAtTheEardrum
        {
            get { return _maxLevelAtTheEardrum; }
        }

        /// <summary>
        /// True once the client has supplied at least an empty max-level set. A null pvData in the
        /// set form makes it false again.
        /// </summary>
        public bool IsMaxLevelAtTheEardrumSet
        {
            get { return _maxLevelAtTheEardrum != null; }
        }

        /// <summary>
        /// Fixed frequency range. Both the get and the set frequency-range commands reply with it,
        /// so a set request never changes it.
        /// </summary>
        TIGCSignalFreqRange tigSignalFreqRange = new TIGCSignalFreqRange(false, 125, 10000);
        /// <summary>
        /// Validated button configuration of the last start. A deferred start in
        /// OnConnectionStateChanged plays this same instance once the device connects.
        /// </summary>
        ButtonConfig buttonConfig;

        /// <summary>
        /// Session state machine. It starts Disconnected, so IsMeasurementRunning is false until
        /// some command or callback moves it on.
        /// </summary>
        ImcMeasurementState imcMeasurementState = ImcMeasurementState.Disconnected;
        /// <summary>
        /// Stays NotImcInitiated until the client starts a measurement or tube calibration. In that
        /// mode SendMeasurementData, SendEndOfSweep and SendEndOfMeasurement send nothing, which
        /// keeps locally started work off the IMC channel.
        /// </summary>
        protected ImcMeasurementMode imcMeasurementMode = ImcMeasurementMode.NotImcInitiated;
        /// <summary>
        /// Outgoing queue. It is created in the constructor with DataReady as its delivery
        /// callback, and every point, special point and error record passes through it.
        /// </summary>
        protected SendData sendData;
        /// <summary>
        /// Serializes the "queue is empty, so send" checks in the live-data and tube-calibration
        /// handlers with the final data send in MeasurementStateChanged. This keeps a live frame
        /// from being queued between a final curve and its end-of-measurement point.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Raised when the client asks to show the module. The bool tells subscribers the request
        /// came through the legacy show command.
        /// </summary>
        public event EventHandler<EventArgs<TOCShowModuleEx, bool>> ShowModule;
        public event EventHandler remMnuViewLeftEvent;
        public event EventHandler remMnuViewRightEvent;
        public event EventHandler remMnuViewLeftRightEvent;
        public event EventHandler<EventArgs<EarStates>> SelectMeasurementEar;
        public event EventHandler<EventArgs<bool, bool, int>> LaunchTubeCalibration;
        public event EventHandler<EventArgs<TestModality>> TM_Changed;
        public event EventHandler<EventArgs<bool>> EnableOpenRemCalibrationEvent;
        public event EventHandler<EventArgs<bool>> LaunchOpenRemCalibrationEvent;
        public event EventHandler<CalibrationStatusEventArg> CheckCalibrationStatusEvent;
        public event EventHandler<EventArgs<ViewMode>> ViewModeChangedEvent;

        /// <summary>
        /// Copies the delegate reference only implicitly. The null test and the invocation read the
        /// field twice.
        /// </summary>
        protected void FireShowModule(TOCShowModuleEx showModule, bool autoConnect)
        {
            if (ShowModule != null)
                ShowModule(this, new EventArgs<TOCShowModuleEx, bool>(showModule, autoConnect));
        }

        /// <summary>
        /// Ignores the functionality argument: the answer depends only on the manufacturer id
        /// stored by tocs_SetExtendedMode. Either of two ids grants every functionality, and any
        /// other value, including the default 0 before extended mode is set, denies all of them.
        /// </summary>
        public bool FunctionalityLicensed(Functionality functionality)
        {
            if (clientManufacturerId == 96 || clientManufacturerId == 5)
                return true;
            return false;
        }
        
        const string imcServerInitialOptions = "ImcServerInitialOptions.OTOset";
        /// <summary>
        /// Resolved against the installation base directory on every read, so a changed base
        /// directory is picked up without caching.
        /// </summary>
        public string ImcServerInitialOptions { get { return Path.Combine(InstalledInfo.BaseDirectory, imcServerInitialOptions); } }

        /// <summary>
        /// Created on the first switch into extended mode. It is then only paused and resumed,
        /// never recreated.
        /// </summary>
        System.Threading.Timer heatBeatTimer;
        /// <summary>
        /// Period in milliseconds for System.Threading.Timer, so a heartbeat is sent every four
        /// seconds while extended mode is on.
        /// </summary>
        const int heartBeatInterval = 4000;

        /// <summary>
        /// Backing field for the lazily built signal cache.
        /// </summary>
        SignalCache imcSignals;

        /// <summary>
        /// Built on first use from mediaConfigurationsCache. An instance made with the
        /// parameterless constructor therefore has no cache to build from.
        /// </summary>
        private SignalCache IMCSignals
        {
            get
            {
                if (imcSignals == null)
                    imcSignals = new SignalCache(mediaConfigurationsCache);
                return imcSignals;
            }
        }

        /// <summary>
        /// Off by default. In this state errors, configuration events and external events are not
        /// queued, and curves are sent as TIGPoint lists instead of one ImcCurve.
        /// </summary>
        bool extendedMode = false;

        /// <summary>
        /// Set to true to enable extended communication timer tasks
        /// </summary>
        public bool ExtendedMode
        {
            get { return extendedMode; }
            // Turning the mode on creates the timer with due time 0 or restarts it, so a heartbeat
            // goes out at once and then every interval. Turning it off calls Change(-1, -1), which
            // is Timeout.Infinite for both values, so the timer pauses and is reused later.
            set
            {
                extendedMode = value;
                if (value)
                {
                    if (heatBeatTimer == null)
                        heatBeatTimer = new System.Threading.Timer(SendHearBeat, null, 0, heartBeatInterval);
                    else
                        heatBeatTimer.Change(0, heartBeatInterval);
                }
                else if (heatBeatTimer != null)
                    heatBeatTimer.Change(-1, -1);
            }
        }

        /// <summary>
        /// True from PrepareSystem until the finally block of PrepareSystemEnded. While it is set,
        /// SendErrorEvent and SendConfigurationEvent queue nothing, and connection changes end the
        /// preparation instead.
        /// </summary>
        protected bool PrepareSystemRunning { get; set; }

        /// <summary>
        /// True while a configuration wizard launched by preparation is open. It keeps a second
        /// wizard from being launched and defers PrepareSystemEnded until
        /// ConfigurationWizardClosed.
        /// </summary>
        protected bool PrepareSystemWizardRunning { get; set; }

        /// <summary>
        /// Taken from the first byte of pvData on tocs_IsDeviceReady and tocs_PrepareSystem, and
        /// true only when that byte is 1. It makes warning-class statuses count as Ok in the
        /// readiness checks.
        /// </summary>
        protected bool IgnoreWarnings { get; set; }

        /// <summary>
        /// Runs on a thread-pool thread from the timer. The queueing is marshalled to the
        /// SyncObject thread, and when no SyncObject has been assigned the heartbeat is simply
        /// skipped.
        /// </summary>
        private void SendHearBeat(object state)
        {
            if (SyncObject != null)
                SyncObject.BeginInvoke(new System.Action(() =>
                {
                    SendSpecialPoint(SpecialPoint.ipt_heartbeat, 400);
                }), null);
        }

        /// <summary>
        /// Chooses the serializer by exact runtime type (GetType equality, not is). Any other
        /// object, including subclasses of the two generic point types, takes the last branch and
        /// must be castable to TIGPoint. Serialization logging is switched off because this runs
        /// for every queued point.
        /// </summary>
        public virtual void DataReady(object data)
        {
            if (data.GetType() == typeof(TIGPointEx<ImcCurve>))
                imcHandler.IMCDataReady(Serialize<TIGPointEx<ImcCurve>>((TIGPointEx<ImcCurve>)data, false));
            else if (data.GetType() == typeof(TIGPointEx<ErrorInfo>))
                imcHandler.IMCDataReady(Serialize<TIGPointEx<ErrorInfo>>((TIGPointEx<ErrorInfo>)data, false));
            else
                imcHandler.IMCDataReady(Serialize<TIGPoint>((TIGPoint)data, false));
        }

        /// <summary>
        /// Releases only the send queue.
        /// </summary>
        public void Dispose()
        {
            if (!disposing)
            {
                disposing = true;
                if (sendData != null)
                    sendData.Dispose();
            }
        }

        /// <summary>
        /// Leaves every dependency and sendData unset, so only field initializers take effect.
        /// </summary>
        public IMCCommandHandler()
        {
        }

        /// <summary>
        /// Stores the collaborators and subscribes to chirp-calibration completion, live-data
        /// changes and client commands. It creates the send queue and takes the starting stimulus
        /// correction from the persisted configuration.
        /// </summary>
        public IMCCommandHandler(
            IIMCHandlerPlugin imcHandler,
            Storage storage,
            Configuration configuration,
            RuntimeState runtimeState,
            IPlayerControl playerControl,
            IRemDataHandler dataHandler,
            IDeviceHandling deviceHandling,
            ITargetRules targetRules,
            MediaConfigurationCache mediaConfigurationsCache,
            ITubeCalibration tubeCalibration,
            IConfigurationHandler configurationHandler
            )
        {
            this.imcHandler = imcHandler;
            this.storage = storage;
            this.configuration = configuration;
            this.runtimeState = runtimeState;
            this.playerControl = playerControl;
            this.dataHandler = dataHandler;
            this.deviceHandling = deviceHandling;
            this.targetRules = targetRules;
            this.mediaConfigurationsCache = mediaConfigurationsCache;
            this.tubeCalibration = tubeCalibration;
            this.configurationHandler = configurationHandler;

            playerControl.ChirpCalibrationEnded += PlayerControl_ChirpCalibrationEnded;
            storage.LiveDataChanged += Storage_LiveDataChanged;

            imcHandler.IMCClientCmd += imcHandler_IMCClientCmd;

            sendData = new SendData(DataReady);
            stimulusCorrection = configuration.PersistedConfiguration.StimulusCorrection;
        }

        /// <summary>
        /// Runs only while a measurement is running, and queues a live frame only when nothing is
        /// waiting to be sent. Frames that arrive while the queue is busy are dropped, so a slow
        /// client sees the latest data instead of a growing backlog.
        /// </summary>
        private void Storage_LiveDataChanged(object sender, EventArgs<EarStates> e)
        {
            if (imcMeasurementState == ImcMeasurementState.MeasurementRunning)
            {
                lock (locker)
                {
                     if(Queue.Synchronized(sendData.IgPointsQueue).Count == 0)
                          SendMeasurementData(true);
                }
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure. For example, an expired
        /// speaker calibration is reported even when ConnectionStateFreeFit is also disconnected.
        /// IgnoreWarnings only skips the final probe reference-mic check; the checks before it are
        /// never waived.
        /// </summary>
        protected ConfigurationStatus IsSystemReadyForRealEar()
        {
            ConfigurationStatus configStatus = deviceHandling.CheckConfiguration(MeasurementDevice.RealEar, true);

            if (configStatus != ConfigurationStatus.Ok)  
                return configStatus;

            // This restriction applies only while disconnected, because once connected the device
            // kind has already been settled.
            if (runtimeState.ConnectionStateFreeFit == ConnectionState.Disconnected && configuration.PersistedConfiguration.UseOnlyOTOairVolatile &&
                !deviceHandling.IsOtoAirAvailable())
                return ConfigurationStatus.MessageOnlyOTOairSupported;

            CalibrationStatus speakerCalibrationStatus = deviceHandling.CheckSpeakerCalibration();

            // Checked before the connection state, so calibration problems are reported even with
            // no device attached.
            if (speakerCalibrationStatus == CalibrationStatus.Expired)
                return ConfigurationStatus.MeasurementSpeakerCalibrationExpired;

            // The verification warning blocks readiness for every protocol except 2.
            if (speakerCalibrationStatus == CalibrationStatus.VerificationWarning)
                if (_protocolNo != 2)
                    return ConfigurationStatus.MeasurementSpeakerCalibrationVerificationWarning;

            if (runtimeState.ConnectionStateFreeFit != ConnectionState.Connected)
                return ConfigurationStatus.FreeFitNotConnected;

            if (IgnoreWarnings)
                return ConfigurationStatus.Ok;

            // Reached only with the device connected, because the test above has returned
            // otherwise.
            if (runtimeState.ConnectionStateFreeFit == ConnectionState.Connected &&
                deviceHandling.CheckCurrentProbeRefMicCalibration() != ErrorCode.Ok)
                return ConfigurationStatus.MeasurementProbeRefMicVerificationNeeded;

            return ConfigurationStatus.Ok;
        }


        /// <summary>
        /// Any status other than Ok passes unchanged unless it is warning-class and the client
        /// asked to ignore warnings. Errors therefore always reach the caller.
        /// </summary>
        protected ConfigurationStatus IsSystemReadyForCoupler()
        {
            ConfigurationStatus configStatus = deviceHandling.CheckConfiguration(MeasurementDevice.DskBinaural, true);

            if (configStatus == ConfigurationStatus.Ok)
                return ConfigurationStatus.Ok;

            if (IgnoreWarnings && IsConfigurationStatusWarning(configStatus))
                return ConfigurationStatus.Ok;

            return configStatus;
        }

        /// <summary>
        /// Unpacks the calibration result so the shared completion logic can take plain values.
        /// </summary>
        private void PlayerControl_ChirpCalibrationEnded(object sender, EventArgs<CalibrationResult> e)
        {
            HandleChirpCalibrationEnded(e.Value.Success, e.Value.ErrorCode, e.Value.ErrorMessage);
        }

        /// <summary>
        /// Maps the open-REM error codes to the client's result enum. Every other code, including
        /// codes that belong to other subsystems, maps to PerformedSuccessfully.
        /// </summary>
        private ImcCalibrationResult ConvertErrorCodeToStatus(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.OpenRemCalibration_AmbientNoise:
                    return ImcCalibrationResult.AmbientNoiseTooHigh;

                case ErrorCode.OpenRemCalibration_Uneven:
                    return ImcCalibrationResult.DeliverdAcousticOutputUneven;

                case ErrorCode.OpenRemCalibration_Tubing:
                    return ImcCalibrationResult.TubingResults;

                case ErrorCode.OpenRemCalibration:
                    return ImcCalibrationResult.Failed;

                default:
                    return ImcCalibrationResult.PerformedSuccessfully;
            }
        }

        /// <summary>
        /// On failure the error event is queued before the ChirpCalibrationEnded point, so the
        /// client receives the reason first. End of measurement is sent only when a failure cuts
        /// short a running measurement. The state returns to Idle in every case.
        /// </summary>
        private void HandleChirpCalibrationEnded(bool success, ErrorCode errorCode, string errorDesc)
        {
            ImcCalibrationResult calibrationResult = ImcCalibrationResult.PerformedSuccessfully;

            if (!success)
            {
                SendErrorEvent(errorCode, errorDesc);
                calibrationResult = ConvertErrorCodeToStatus(errorCode);
            }

            SendSpecialPoint(SpecialPoint.ipt_ChirpCalibrationEnded, (short)calibrationResult);

            if (!success && imcMeasurementState == ImcMeasurementState.MeasurementRunning)
                SendEndOfMeasurement();

            imcMeasurementState = ImcMeasurementState.Idle;
        }

        /// <summary>
        /// Catches every exception from command handling, shows it through the dialog that matches
        /// the module's visibility, and sets lResult to Error. The message stays available to the
        /// client through tocs_GetErrorMessage and tocs_GetLastReturnCode.
        /// </summary>
        protected virtual void imcHandler_IMCClientCmd(object sender, BriteMex.Plugin.IMCClientCmdEventArgs e)
        {
            try
            {
                Execute(e);
            }
            catch (Exception exc)
            {
                if (ModuleVisible)
                    BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(exc);
                else
                    BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler.ShowExceptionDialog(ErrorCode.Internal, exc);
                e.lResult = (int)SetLastReturnInfo(ReturnCode.InterfaceException, exc.Message);
            }
        }

        /// <summary>
        /// The four Completed variants all count as success. The two named failures keep their own
        /// codes, and any other result becomes the generic probe-tube calibration error.
        /// </summary>
        private ErrorCode GetErrorCodeFromTubeCalibrationResult(TubeCalibrationResult result)
        {
            switch (result)
            {
                case TubeCalibrationResult.Completed:
                case TubeCalibrationResult.Completed_PnormOutsideNA:
                case TubeCalibrationResult.Completed_ToleranceTooLow:
                case TubeCalibrationResult.Completed_ToleranceTooHigh:
                    return ErrorCode.Ok;

                case TubeCalibrationResult.Failed_PnormUniformity:
                    return ErrorCode.DskProbeTubeCalibration_PnormUniformity;

                case TubeCalibrationResult.Failed_Echo:
                    return ErrorCode.DskProbeTubeCalibration_Echo;
            }

            return ErrorCode.DskProbeTubeCalibration;
        }

        /// <summary>
        /// Maps the probe-tube error codes to the client's result enum. Ok and any unrelated code
        /// map to PerformedSuccessfully.
        /// </summary>
        private ImcCalibrationResult ConvertProbeTubeCalibrationErrorCodeToStatus(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.DskProbeTubeCalibration_PnormUniformity:
                    return ImcCalibrationResult.DeliverdAcousticOutputUneven;

                case ErrorCode.DskProbeTubeCalibration_Echo:
                    return ImcCalibrationResult.TubingResults;

                case ErrorCode.DskProbeTubeCalibration:
                    return ImcCalibrationResult.ProbeTubeCalibrationFailed;

                default:
                    return ImcCalibrationResult.PerformedSuccessfully;
            }
        }


        /// <summary>
        /// Forwards the per-ear calibration curves while a tube calibration runs. Only indices 8
        /// through 160 are sent, which is 153 values per ear. Exceptions are swallowed so that a
        /// forwarding failure never propagates into the calibration's own event.
        /// </summary>
        void TubeCalib_DataReady(object sender, DataReadyEventArgs e)
        {
            try
            {
                // In extended mode both ears go out as one ImcCurve, left in channel 0 and right
                // in channel 1, and are queued without checking the backlog.
                if (ExtendedMode)
                {
                    TIGPointEx<ImcCurve> point = new TIGPointEx<ImcCurve>();
                    // The Freq field holds this marker, and the Input field holds the command id
                    // tocs_NewFFTData, which is how such a point is distinguished from a plain
                    // curve point.
                    point.Freq = unchecked((short)-32767);
                    point.Input = (short)TIGCmdNo.tocs_NewFFTData;
                    point.Data = new ImcCurve(CurveDataType.MeasuredInModuleCoordinates, DataContent.RawData, ActionSide.Both, 2, ImcCurveResolution.HighResolution, unchecked((short)-32767));

                    for (int i = 8; i < 161; i++)
                    {
                        point.Data[0][i] = (short)storage[Ear.Left].Calibration.cB[i];
                        point.Data[1][i] = (short)storage[Ear.Right].Calibration.cB[i];
                    }

                    sendData.QueueData(point);
                }
                else
                {
                    // In legacy mode a frame is sent only when the queue is empty. It consists of
                    // 153 left points followed by 153 right points, with Input 0 and the frequency
                    // taken from the FFT bin index.
                    lock(locker)
                    {
                        if(Queue.Synchronized(sendData.IgPointsQueue).Count == 0)
                        {
                            List<TIGPoint> pointList = new List<TIGPoint>();
                            FftCurve fftCurve = new FftCurve();

                            for (int i = 8; i < 161; i++)
                            {
                                pointList.Add(new TIGPoint { Freq = (short)fftCurve.Frequency(i), Input = (short)0, Output = (short)storage[Ear.Left].Calibration.cB[i] });
                            }
                            for (int i = 8; i < 161; i++)
                            {
                                pointList.Add(new TIGPoint { Freq = (short)fftCurve.Frequency(i), Input = (short)0, Output = (short)storage[Ear.Right].Calibration.cB[i] });
                            }
                            SendCurveData(pointList, false);
                        }
                   }
                }
            }
            catch (Exception) {}
        }


        /// <summary>
        /// Decodes the command id, acts on it, and leaves the reply in e.lResult and sometimes
        /// e.pvData. Branches that return early skip the closing trace line.
        /// </summary>
        protected virtual void Execute(IMCClientCmdEventArgs e)
        {

            TIGCmdNo cmdNo = (TIGCmdNo)e.commandID;

            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(string.Format("IMC: Client command received: Id={0}, lParam={1}", cmdNo.ToString(), e.lParam.ToString()));

            switch (cmdNo)
            {
                case TIGCmdNo.tocs_ShowModule:
                case TIGCmdNo.tocs_ShowModuleEx:
                    // Showing the module while work is in progress is refused with the conflict
                    // value 3 and no state change.
                    if (IsMeasurementRunning())
                        e.lResult = 3; // Command conflict
                    else
                    {
                        TOCShowModuleEx deserializedShowCommand = null;
                        // With no payload, a fixed default window rectangle is used and the owner
                        // handle is reset to 0.
                        if (e.pvData == null)
                        {
                            deserializedShowCommand = new TOCShowModuleEx();
                            deserializedShowCommand.Rect.Left = 550;
                            deserializedShowCommand.Rect.Right = 1000;
                            deserializedShowCommand.Rect.Top = 200;
                            deserializedShowCommand.Rect.Bottom = 550;
                            deserializedShowCommand.ShowCommmand = ShowMode.SHOW_NORMAL | ShowMode.DESKTOPONLYTOP;
                            ownerWindowHandle = 0;
                        }
                        else
                        {
                            // The legacy payload has no owner handle field, so it is lifted into
                            // the extended form and the owner handle comes from the extended
                            // object's default.
                            if (cmdNo == TIGCmdNo.tocs_ShowModule)
                            {
                                TOCShowModule deserializedShowCommandLegacy = DeSerializeObject<TOCShowModule>((byte[])e.pvData);
                                deserializedShowCommand = new TOCShowModuleEx
                                {
                                    Rect = deserializedShowCommandLegacy.Rect,
                                    ShowCommmand = deserializedShowCommandLegacy.ShowCommmand
                                };
                            }
                            else
                                deserializedShowCommand = DeSerializeObject<TOCShowModuleEx>((byte[])e.pvData);
                            ownerWindowHandle = deserializedShowCommand.OwnerWindowHandle;
                        }

                        // Any show mode other than minimized counts as visible.
                        moduleVisible = !ShowModeHelper.Is(deserializedShowCommand.ShowCommmand, ShowMode.SHOW_MINIMIZED);

                        // A visible module cannot keep a Recd curve type, because
                        // IsValidMeasurement accepts Recd types only while the module is hidden.
                        // The selection falls back to lreur here.
                        if(moduleVisible && (IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode) || IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode)))
                                imcMeasurementSettings.TIGCurveTypeCode = TIGCurveTypeCode.lreur;

                        // The second argument is true only for the legacy command.
                        FireShowModule(deserializedShowCommand, cmdNo == TIGCmdNo.tocs_ShowModule);

                        // The possibly completed request is echoed back in the same format the
                        // client used.
                        if (cmdNo == TIGCmdNo.tocs_ShowModule)
                            e.pvData = Serialize<TOCShowModule>(deserializedShowCommand);
                        else
                            e.pvData = Serialize<TOCShowModuleEx>(deserializedShowCommand);
                        e.lResult = (int)TOCResult.Ok;

                        SetTestModalityAndMeasurementEar();
                    }
                    break;

                case TIGCmdNo.tocs_GetMaxLevel:
                    // The default level descriptor is replaced only for MPO curve types, with
                    // separate values for real ear and coupler.
                    TIGSignalLevel maxSignalLevel = new TIGSignalLevel(1, 5, 50, 90);
                    if (IsMpo(imcMeasurementSettings.TIGCurveTypeCode))
                        if (imcMeasurementSettings.CouplerCode == TIGCouplerCode.RealEar)
                            maxSignalLevel = new TIGSignalLevel(1, 5, 80, 85);
                        else
                            maxSignalLevel = new TIGSignalLevel(1, 5, 80, 90);
                    e.lResult = maxSignalLevel.ToInt();
                    break;
                case TIGCmdNo.tocs_GetSoundSignalBitPattern:
                    e.lResult = IMCSignals.BitPattern;
                    break;
                case TIGCmdNo.tocs_GetSoundSignalBitPatternForTestType:
                    // MPO curve types always use the Mpo category. Other types use the flag
                    // derived from the test modality, which is Undefined for Recd.
                    bool isMpo = IsMpo((TIGCurveTypeCode)e.lParam);
                    IxbeVel.MediaConfiguration.TestModalityFlag testModalityFlag = Tm2TmFlag(CurveType2TM((TIGCurveTypeCode)e.lParam));
                    if (isMpo)
                        e.lResult = IMCSignals.GetBitPattern(Category.Mpo);
                    else
                        e.lResult = IMCSignals.GetBitPattern(testModalityFlag);
                    break;

                case TIGCmdNo.tocs_GetSoundSignalFreqRange:
                    e.lResult = tigSignalFreqRange.ToInt();
                    break;
                case TIGCmdNo.tocs_GetMaxModuleDistance:
                    // Fixed answer, with the unit given by the trailing comment.
                    e.lResult = 10; // 10 m
                    break;

                case TIGCmdNo.tocs_GetIntvdeviceAvailableTestTypesMask:
                    // Constant mask; see GetAvailableTestTypesMask.
                    short availableTestTypesMask = GetAvailableTestTypesMask();
                    e.lResult = availableTestTypesMask; 
                    break;

                case TIGCmdNo.tocs_IsTestSignalSupported:
                    // lResult carries the support result, and the signal name is returned only
                    // when that result is Ok.
                    e.lResult = (int)IMCSignals.IsSignalSupported((TIGSignalType)e.lParam);
                    if (e.lResult == (int)TOCResult.Ok)
                        e.pvData = IMCSignals.GetSignalName((TIGSignalType)e.lParam);
                    break;

                case TIGCmdNo.tocs_GetSoundSignalProperties:
                    // Properties are serialized only for supported signals. For others pvData is
                    // left as the client sent it.
                    e.lResult = (int)IMCSignals.IsSignalSupported((TIGSignalType)e.lParam);
                    if (e.lResult == (int)TOCResult.Ok)
                    {
                        SignalProperties soundSignalProperties = IMCSignals.GetSignalProperties((TIGSignalType)e.lParam);
                        e.pvData = Serialize<SignalProperties>(soundSignalProperties);
                    }
                    break;

                case TIGCmdNo.tocs_GetSoundSignalLevel:
                    // lParam 0 reads the level, so a level of 0 can never be set. Other values are
                    // levels in tenths of a dB and are clamped to the limits that match the curve
                    // type and coupler. For example, with a 90 dB maximum, a request of 950 is
                    // stored as 900.
                    if (e.lParam == 0)
                        e.lResult = (int)imcMeasurementSettings.SignalLevel;
                    else
                    {
                        double maxValuedB = 0;
                        double minValuedB = 0;

                        if (IsMpo(imcMeasurementSettings.TIGCurveTypeCode))
                        {
                            if (imcMeasurementSettings.CouplerCode == TIGCouplerCode.RealEar)
                            {
                                maxValuedB = ButtonConfig.MaxMPORealEarSoundleveldB;
                                minValuedB = ButtonConfig.MinMPORealEarSoundleveldB;
                            }
                            else
                            {
                                maxValuedB = ButtonConfig.MaxMPOCouplerSoundleveldB;
                                minValuedB = ButtonConfig.MinMPOCouplerSoundleveldB;
                            }
                        }
                        else
                        {
                            // Non-MPO curves use the general limits for every coupler code.
                            maxValuedB = ButtonConfig.MaxSoundleveldB;
                            minValuedB = ButtonConfig.MinSoundleveldB;
                        }

                        // Only in-range values go through step-size adjustment. Clamped values are
                        // stored exactly at the limit.
                        if (e.lParam > (int)(maxValuedB * 10))
                            imcMeasurementSettings.SignalLevel = maxValuedB * 10;
                        else if (e.lParam < (int)(minValuedB * 10))
                            imcMeasurementSettings.SignalLevel = minValuedB * 10;
                        else
                            imcMeasurementSettings.SignalLevel = ButtonConfig.GetSoundLevelAdjustedForStepSize((int)e.lParam);

                        // if MPO is signal selected fix MPO curves to MPO signal
                        if (deviceHandling.FittingMode == FittingMode.RealEar && imcMeasurementSettings.SignalType == TIGSignalType.MPO)
                            if (imcMeasurementSettings.SignalLevel > (ButtonConfig.MaxMPORealEarSoundleveldB * 10))
                                imcMeasurementSettings.SignalLevel = ButtonConfig.MaxMPORealEarSoundleveldB * 10;

                        // The reply is the stored level truncated to an integer, which can differ
                        // from the request after clamping or step adjustment.
                        e.lResult = (int)imcMeasurementSettings.SignalLevel;
                    }

                    break;

                case TIGCmdNo.tocs_SelectSoundSignal:
                    // lParam 0 reads the current signal, first filling in the modality's default
                    // when none is selected yet.
                    if (e.lParam == 0)
                    {
                        if (imcMeasurementSettings.SignalType == TIGSignalType.None)
                            imcMeasurementSettings.SignalType = IMCSignals.GetDefaultSignalType(runtimeState.CurrentTestModality);
                        e.lResult = (int)imcMeasurementSettings.SignalType;
                    }
                    else
                    {
                        // An unsupported signal is not rejected. It is replaced with the default
                        // for the current test modality, and the reply tells the client which
                        // signal is actually in effect.
                        if (IMCSignals.IsSignalSupported((TIGSignalType)e.lParam) == TOCResult.Ok)
                            imcMeasurementSettings.SignalType = (TIGSignalType)e.lParam;
                        else
                            imcMeasurementSettings.SignalType = IMCSignals.GetDefaultSignalType(runtimeState.CurrentTestModality);
                        e.lResult = (int)imcMeasurementSettings.SignalType;
                    }

                    break;

                case TIGCmdNo.tocs_SetSoundSignalFreqRange:
                    // The set request is ignored and the fixed range is returned, so the client
                    // learns the range that is in use.
                    e.lResult = tigSignalFreqRange.ToInt();
                    break;

                case TIGCmdNo.tocs_SelectCouplerCode:
                    // Both a read request and a request made while work is running return the
                    // current coupler code unchanged.
                    if (e.lParam == 0)
                        e.lResult = (int)imcMeasurementSettings.CouplerCode;
                    else if (IsMeasurementRunning())
                        e.lResult = (int)imcMeasurementSettings.CouplerCode;
                    else
                        e.lResult = (int)SetCouplerCode((TIGCouplerCode)e.lParam);
                    break;

                case TIGCmdNo.tocs_SelectTIGCurveType:
                    // lParam 0 reads the current curve type.
                    if (e.lParam == 0)
                        e.lResult = (int)imcMeasurementSettings.TIGCurveTypeCode;
                    else
                    {
                        TIGCurveTypeCode newTigCurveType = (TIGCurveTypeCode)e.lParam;

                        // Falls back in two steps: the requested type, then lreur, then
                        // NotDefined. The reply tells the client which type was accepted.
                        if (IsValidMeasurement(newTigCurveType))
                            imcMeasurementSettings.TIGCurveTypeCode = newTigCurveType;
                        else if (IsValidMeasurement(TIGCurveTypeCode.lreur))
                            imcMeasurementSettings.TIGCurveTypeCode = TIGCurveTypeCode.lreur;
                        else
                            imcMeasurementSettings.TIGCurveTypeCode = TIGCurveTypeCode.NotDefined;

                        // Modality, view and ear events fire only for a defined curve type.
                        if (imcMeasurementSettings.TIGCurveTypeCode != TIGCurveTypeCode.NotDefined)
                            SetTestModalityAndMeasurementEar();

                        e.lResult = (int)imcMeasurementSettings.TIGCurveTypeCode;
                    }

                    break;

                case TIGCmdNo.tocs_SetTargetCurve:
                    BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("PmmImcCommands.SetTargetCurve");
                    // Targets are refused while work is running and when no payload arrives, each
                    // with its own result code.
                    if (e.pvData == null)
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Empty target point received through IMC");
                        e.lResult = (int)TOCResult.InvalidParameter;
                    }
                    else if (IsMeasurementRunning())
                    {
                        e.lResult = (int)TOCResult.PendingCommand;
                    }
                    else
                    {
                        TIGTargetCurve point = DeSerializeObject<TIGTargetCurve>((byte[])e.pvData);
                        // A successful target update also refreshes the view mode for the current
                        // curve type, not for the target's own type.
                        if (SetTargetCurve(new ImcTargetCurve(point)))
                        {
                            if (ViewModeChangedEvent != null)
                                ViewModeChangedEvent(this, new EventArgs<ViewMode>(GetViewMode(imcMeasurementSettings.TIGCurveTypeCode)));
                            e.lResult = (int)TOCResult.Ok;
                        }
                        else
                            e.lResult = (int)TOCResult.InvalidParameter;
                    }
                    break;

                case TIGCmdNo.tocs_SetComment:
                    // Looks up the stored comment for the curve id packed into lParam and returns
                    // it in pvData as a UTF-8 string.
                    TIGCurveTypeCode clrCurveTypeComment;
                    int curveIndexComment;
                    EarStates earComment;
                    TestModality testModalityComment;
                    ExtractCurveId(e, out clrCurveTypeComment, out curveIndexComment, out earComment, out testModalityComment);
                    string comment;
                    if (dataHandler.GetComment(Helpers.TM2Test(testModalityComment), curveIndexComment, ToEar(earComment), out comment))
                    {
                        StringClass160 strObj = new StringClass160(comment, EncodingCode.UTF8);
                        e.pvData = Serialize<StringClass160>(strObj);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    else
                        e.lResult = (int)TOCResult.Error;
                    break;

                case TIGCmdNo.tocs_GetComment:
                    // Saves the comment text deserialized from pvData against the curve id packed
                    // into lParam.
                    ExtractCurveId(e, out clrCurveTypeComment, out curveIndexComment, out earComment, out testModalityComment);
                    StringClass160 comments = DeSerializeObject<StringClass160>((byte[])e.pvData);
                    if (dataHandler.SaveComment(Helpers.TM2Test(testModalityComment), curveIndexComment, ToEar(earComment), comments.GetString()))
                        e.lResult = (int)TOCResult.Ok;
                    else
                        e.lResult = (int)TOCResult.Error;
                    break;

                case TIGCmdNo.tocs_DeleteMeasurementResults:
                    // When the low 16 bits, the curve type, are zero, every record of both ears is
                    // cleared. Otherwise the high half picks the entry. For example, lParam
                    // 0x00030007 deletes entry 3 of curve type 7.
                    if ((e.lParam & 0xffff) == 0)
                    {
                        storage.ClearAllMeasurementRecords(EarStates.Left, false);
                        storage.ClearAllMeasurementRecords(EarStates.Right, false);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    else
                    {
                        ExtractCurveId(e, out clrCurveTypeComment, out curveIndexComment, out earComment, out testModalityComment);
                        // Index 255 is translated to -1, which DeleteDataEntries treats as "all
                        // entries of this ear and test".
                        if (curveIndexComment == 255)
                        {
                            DeleteDataEntries(-1, earComment, testModalityComment);
                            e.lResult = (int)TOCResult.Ok;
                        }
                        else
                        {
                            DeleteDataEntries(curveIndexComment, earComment, testModalityComment);
                            e.lResult = (int)TOCResult.Ok;
                        }
                    }
                    break;

                case TIGCmdNo.tocs_SelectView:
                    // 0 selects the left view, 1 the right view, and any other value both.
                    if (e.lParam == 0)
                        RaiseRemMnuViewLeftEvent();
                    else if (e.lParam == 1)
                        RaiseRemMnuViewRightEvent();
                    else
                        RaiseRemMnuViewLeftRightEvent();
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_Restart2MLTrefMC:
                    // Always starts tube calibration visible and with autostart.
                    if (!IsMeasurementRunning())
                    {
                        InitiateTubeCalibration(true, true);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    else
                        e.lResult = (int)TOCResult.PendingCommand;
                    break;

                case TIGCmdNo.tocs_StartRealEarMeasurement:
                    BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("PmmImcCommands.StartMeas");
                    // lParam is passed on as the curve index. The returned TOCResult reflects only
                    // the pre-start checks, because the measurement itself starts asynchronously.
                    e.lResult = (int)CheckReadyAndStartMeasurement(ImcMeasurementMode.RegularLTASS, suppressChirp, e.lParam);
                    break;

                case TIGCmdNo.tocs_StartFreeRunningMeasurement:
                    BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("PmmImcCommands.StartFreeRunningMeasurement");
                    // lParam serves as both the averaging window and the curve index. The request
                    // is rejected when the manufacturer id does not license the feature.
                    if (FunctionalityLicensed(Functionality.FreeRunningMeausurement))
                    {
                         StassAverageWindow = e.lParam;
                         e.lResult = (int)CheckReadyAndStartMeasurement(ImcMeasurementMode.FreeRunningSTASS, suppressChirp, e.lParam);
                    }
                    else
                        e.lResult = (int)TOCResult.InvalidParameter;
                    break;

                case TIGCmdNo.tocs_StopMeasurement:
                    // The stop takes effect through the player. End of measurement follows later
                    // from the player's state change.
                    StopMeasurement(e.lParam);
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_StoreMeasurementResult:
                    // Saving during a measurement is refused so that a curve in progress is not
                    // stored.
                    if (IsMeasurementRunning())
                        e.lResult = (int)TOCResult.PendingCommand;
                    else
                    {
                        StoreData();
                        e.lResult = (int)TOCResult.Ok;
                    }
                    break;

                case TIGCmdNo.tocs_Restart2RealEar:
                    // Acknowledged without any action.
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_EnableOpenRem:
                    // 0 disables open REM, 1 enables it with the calibration visible, and any
                    // other nonzero value enables it hidden. Calibration always starts
                    // automatically on enable.
                    if (IsMeasurementRunning())
                    {
                        e.lResult = (int)TOCResult.PendingCommand;
                        return;
                    }
                    bool enable = ((e.lParam == 0) ? false : true);
                    bool visible = ((e.lParam == 1) ? true : false);
                    EnableOpenRem(enable, visible, true);
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_IsDeviceReady:
                    // lParam 0 checks real ear and any other value checks the coupler. Any
                    // exception turns into the fixed error value 15 together with its message.
                    try
                    {
                        MeasurementDevice measurementDevice = e.lParam == 0 ? MeasurementDevice.RealEar : MeasurementDevice.DskBinaural;

                        // The device layer is told a readiness query is active for the duration of
                        // the check. The finally block clears the flag even when a check throws.
                        deviceHandling.IsReadyRequestActive = true;
                        if (e.pvData != null && ((byte[])e.pvData)[0] == 1)
                            IgnoreWarnings = true;
                        else
                            IgnoreWarnings = false;

                        ConfigurationStatus systemReadyStatus;

                        try
                        {
                            if (measurementDevice == MeasurementDevice.RealEar)
                                systemReadyStatus = IsSystemReadyForRealEar();
                            else
                                systemReadyStatus = IsSystemReadyForCoupler();
                        }
                        finally
                        {
                            deviceHandling.IsReadyRequestActive = false;
                        }
                        e.lResult = (int)systemReadyStatus;
                    }
                    catch (Exception exc)
                    {
                        SetLastReturnInfo(ReturnCode.InterfaceException, exc.Message);
                        e.lResult = 15;
                    }
                    break;

                case TIGCmdNo.tocs_GetTolerance:
                    // Copies the probe-tube normative area into the fixed-size reply array. The
                    // count is clamped to the array length, so extra points are dropped rather
                    // than overflowing.
                    TubeNormativeArea tubeNormativeArea = configuration.ReadOnly.ProbeTubeCalibrationNormativeArea.TubeNormativeArea;

                    TIGTubeCalibNormArea normArea = new TIGTubeCalibNormArea();

                    int count = Math.Min(tubeNormativeArea.Count, normArea.NormArea.Length);

                    normArea.Count = (short)count;

                    for (int i = 0; i < count; i++)
                    {
                        normArea.NormArea[i] = new TMeasPoint()
                        {
                            Freq = (short)tubeNormativeArea[i].Frequency,
                            Db10 = (short)tubeNormativeArea[i].Level
                        };
                    }

                    e.pvData = Serialize<TIGTubeCalibNormArea>(normArea);
                    e.lResult = (int)TOCResult.Ok;

                    break;

                case TIGCmdNo.tocs_GetPortsConfiguration:
                    e.lResult = (int)TOCResult.Ok;
                    var ports = new byte[1];

                    // Binary, Left, Right
                    ports[0] = 6;
                    // Always a one-byte reply with the fixed port mask.
                    e.pvData = ports;
                    break;

                case TIGCmdNo.tocs_SetExtendedMode:
                    // Any nonzero value enables extended mode and also becomes the manufacturer id
                    // used by FunctionalityLicensed. 0 disables the mode and denies every licensed
                    // functionality.
                    ExtendedMode = (e.lParam != 0);
                    clientManufacturerId = e.lParam;
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_PrepareSystem:

                    // The first payload byte set to 1 means warnings are ignored during
                    // preparation.
                    if (e.pvData != null && ((byte[])e.pvData)[0] == 1)
                        IgnoreWarnings = true;
                    else
                        IgnoreWarnings = false;

                    // 0 prepares for real ear and any other value for coupler measurement.
                    if (e.lParam == 0)
                        PrepareSystem(FittingMode.RealEar);
                    else
                        PrepareSystem(FittingMode.CouplerMeasurement);

                    // The immediate reply is always 1. The outcome of preparation reaches the
                    // client later as a PrepareSystemEnded special point.
                    e.lResult = 1;
                    break;

                case TIGCmdNo.tocs_GetErrorMessage:
                    // The message is null only until the first SetLastReturnInfo call. After that
                    // even an empty message is returned with Ok, encoded as the lParam value
                    // requests.
                    if (this.LastErrorMessage == null)
                        e.lResult = (int)TOCResult.Error;
                    else
                    {
                        e.lResult = (int)TOCResult.Ok;
                        StringClass500 strError = new StringClass500();
                        EncodingCode encCode = (EncodingCode)e.lParam;
                        strError.SetString(LastErrorMessage, encCode);
                        e.pvData = Serialize<StringClass500>(strError);
                    }
                    break;

                case TIGCmdNo.tocs_ValidateMeasurementParameters:

                    // The only effect is correcting imcMeasurementSettings in place. This branch
                    // leaves lResult as it came in.
                    ValidateMeasurementParameters();
                    break;

                case TIGCmdNo.tocs_SetCouplerAdapterType:
                    // lParam 0 only reads. A value that is not a defined CouplerAdapter member is
                    // ignored, and the reply is the stored adapter converted back, where the
                    // stored None reads as NotValid.
                    if (e.lParam != 0)
                    {
                        CouplerAdapter couplerAdapter = (CouplerAdapter)e.lParam;
                        if (Enum.GetValues(typeof(CouplerAdapter)).Cast<CouplerAdapter>().Contains(couplerAdapter))
                            configuration.RemMeasurementSettings.CouplerAdapter = ConvertCouplerAdapter(couplerAdapter);
                    }
                    e.lResult = (int)ConvertCouplerAdapter(configuration.RemMeasurementSettings.CouplerAdapter);
                    break;


                case TIGCmdNo.tocs_SetEarplaceType:
                    if (e.lParam != 0)
                    {
                        // The same read/set pattern as the coupler adapter, applied to the
                        // earpiece type.
                        Earpiece earpiece = (Earpiece)e.lParam;
                        if (Enum.GetValues(typeof(Earpiece)).Cast<Earpiece>().Contains(earpiece))
                            configuration.RemMeasurementSettings.Earpiece = ConvertEarPiece(earpiece);
                    }
                    e.lResult = (int)ConvertEarPiece(configuration.RemMeasurementSettings.Earpiece);
                    break;

                case TIGCmdNo.tocs_SetCurveResolution:
                    if (e.lParam != 0)
                    {
                        // The same pattern for resolution: undefined values are ignored and the
                        // reply is the effective resolution.
                        ImcCurveResolution curveResolution = (ImcCurveResolution)e.lParam;
                        if (Enum.GetValues(typeof(ImcCurveResolution)).Cast<ImcCurveResolution>().Contains(curveResolution))
                            CurveResolution = ConvertCurveResolution(curveResolution);
                    }
                    e.lResult = (int)ConvertCurveResolution(CurveResolution);
                    break;

                case TIGCmdNo.tocs_GetOffsetValue:
                    // lParam 0 returns the offsets as a high-resolution curve. A nonzero lParam
                    // with no payload zeroes every offset, and one with a payload overwrites them.
                    if (FunctionalityLicensed(Functionality.ApplyStimulusOffset))
                    {
                        if (e.lParam == 0)
                        {
                            ImcCurve data = new ImcCurve(CurveDataType.Offset, DataContent.RawData, ActionSide.None, 1, ImcCurveResolution.HighResolution, unchecked((short)-32767));
                            data[0] = playerControl.OffsetValues.Data.Select(x => (short)x).ToArray();

                            e.pvData = Serialize<ImcCurve>(data);
                            e.lResult = (int)TOCResult.Ok;
                        }
                        else if(e.pvData == null)
                        {
                            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("Empty offset received through IMC - Offset values cleared");
                            for (int i = 0; i < playerControl.OffsetValues.Count; i++)
                                playerControl.OffsetValues.Data[i] = 0;

                            e.lResult = (int)TOCResult.Ok;
                        }
                        else
                        {
                            ImcCurve data = DeSerializeObject<ImcCurve>((byte[])e.pvData);
                            // Only high-resolution offsets are accepted, because they are copied
                            // index by index into the player's offset array.
                            if (data.CurveResolution != ImcCurveResolution.HighResolution)
                            {
                                BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Not supported offset resolution recieved through IMC");
                                e.lResult = (int)TOCResult.InvalidParameter;
                            }
                            else
                            {
                                // The copy stops at the shorter of the two lengths. A value of
                                // short.MinValue in the client's curve is stored as 0.
                                for (int i = 0; i < playerControl.OffsetValues.Count && i < data.CurveLength; i++)
                                    playerControl.OffsetValues.Data[i] = (data[0][i] != short.MinValue) ? data[0][i]
                                                                                                         : 0;
                            }
                        }
                    }
                    else
                        e.lResult = (int)TOCResult.InvalidParameter;
                    break;

                case TIGCmdNo.tocs_GetEqualizerData:
                    // Only the read form (lParam 0) is handled. The curve comes from the room
                    // calibration of the ear of the current curve type.
                    if (FunctionalityLicensed(Functionality.EqualizationCurve))
                    {
                        if (e.lParam == 0)
                        {
                            ImcCurve data = new ImcCurve(CurveDataType.Offset, DataContent.RawData, ActionSide.None, 1, ImcCurveResolution.HighResolution, unchecked((short) -32767));
                            data[0] = playerControl.RoomCalibration[CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode)].Data.Select(x => (short)x).ToArray();

                            e.pvData = Serialize<ImcCurve>(data);
                            e.lResult = (int)TOCResult.Ok;
                        }
                    }
                    else
                        e.lResult = (int)TOCResult.InvalidParameter;
                    break;

                case TIGCmdNo.tocs_GetLastReturnCode:
                    // Returns the code stored by the last SetLastReturnInfo call.
                    e.lResult = (int)LastReturnCode;
                    break;

                case TIGCmdNo.tocs_SetSuppressChirp:
                    // 2 turns suppression on, but only when the Chirp calibration is currently
                    // valid. 1 turns it off, and any other value, 0 included, only reads.
                    if (e.lParam != 0)
                    {
                        if (e.lParam == 2 && CalibrationStatusSpecifierHelper.Is(CheckCalibrationStatus(CalibrationStatusSpecifier.Chirp), CalibrationStatusSpecifier.Chirp))
                            suppressChirp = true;
                        else if (e.lParam == 1)
                            suppressChirp = false;
                    }

                    // DontShowAgain signals that suppression is active.
                    if (suppressChirp)
                        e.lResult = (int)TOCResult.DontShowAgain;
                    else
                        e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_GetLiveData:
                    // Requested side: 0 left, 1 right, 2 binaural. The request must match the side
                    // of the current curve type, so asking for the left ear while a binaural type
                    // is selected is refused. Values above 2 skip this check.
                    if (e.lParam == 0 && !IsLeft(imcMeasurementSettings.TIGCurveTypeCode) ||
                        e.lParam == 1 && !IsRight(imcMeasurementSettings.TIGCurveTypeCode) ||
                        e.lParam == 2 && !IsBinaural(imcMeasurementSettings.TIGCurveTypeCode))     //  current curve does not contain requested ear curve
                    {
                        e.lResult = (int)TOCResult.InvalidParameter;
                        return;
                    }

                    // Live data exists only for regular and Recd measurements. In any other mode
                    // the reply is InvalidParameter.
                    ImcCurve liveData = GetLiveData();
                    if (liveData != null)
                    {
                        e.pvData = Serialize<ImcCurve>(liveData, false);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    else
                        e.lResult = (int)TOCResult.InvalidParameter;
                    break;

                case TIGCmdNo.tocs_PrepareProbeTubeCalibration:

                    // Visible gives a visible calibration without autostart, Hidden gives
                    // autostart without display, and VisibleWithAutoStart gives both. Any other
                    // option value gives neither.
                    if (!IsMeasurementRunning())
                    {
                        TubeCalibrationStartOption option = (TubeCalibrationStartOption)e.lParam;
                        bool calibrationVisible = option == TubeCalibrationStartOption.Visible ||
                                                  option == TubeCalibrationStartOption.VisibleWithAutoStart;
                        bool calibrationAutostart = option == TubeCalibrationStartOption.Hidden ||
                                                    option == TubeCalibrationStartOption.VisibleWithAutoStart;

                        InitiateTubeCalibration(calibrationVisible, calibrationAutostart);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    else
                        e.lResult = (int)TOCResult.PendingCommand;
                    break;

                case TIGCmdNo.tocs_GetMaxLevelAtTheEardrum:
                    // lParam 0 reads, any other value replaces the stored curves. Both forms reply
                    // Ok, and the read form leaves pvData untouched when nothing is stored.
                    if (e.lParam == 0)
                    {
                        ImcCurve maxLevelAtTheEardrum = null;
                        if (_maxLevelAtTheEardrum != null)
                        {
                            // Channels are filled left first, so in a single-ear curve the one
                            // channel is always index 0.
                            int index = 0;
                            int curveCount = _maxLevelAtTheEardrum.Count();
                            var actionSide = curveCount == 2 ? ActionSide.Both :
                                (_maxLevelAtTheEardrum.ContainsKey(Ear.Left)) ? ActionSide.Left : ActionSide.Right;

                            // Always built at medium resolution, with the channel count equal to
                            // the number of stored ears.
                            maxLevelAtTheEardrum = new ImcCurve(CurveDataType.Offset, DataContent.RawData,
                                                                actionSide, curveCount, ImcCurveResolution.MediumResolution, unchecked((short)-32767));
                            if (actionSide == ActionSide.Both || actionSide == ActionSide.Left)
                                maxLevelAtTheEardrum[index++] = Enumerable.Range(0, maxLevelAtTheEardrum.CurveLength).Select(x => (short)_maxLevelAtTheEardrum[Ear.Left].cB[x]).ToArray();
                            if (actionSide == ActionSide.Both || actionSide == ActionSide.Right)
                                maxLevelAtTheEardrum[index++] = Enumerable.Range(0, maxLevelAtTheEardrum.CurveLength).Select(x => (short)_maxLevelAtTheEardrum[Ear.Right].cB[x]).ToArray();

                            e.pvData = Serialize<ImcCurve>(maxLevelAtTheEardrum);
                        }
                    }
                    else
                    {
                        // Set MaxLevelAtTheEardrum
                        if (e.pvData == null)
                            _maxLevelAtTheEardrum = null;
                        else
                        {
                            // Channels are consumed in the same left-then-right order. CurveCount
                            // bounds the reads, so a Both curve with a single channel fills only
                            // the left entry.
                            int i = 0;
                            var data = DeSerializeObject<ImcCurve>((byte[])e.pvData);
                            _maxLevelAtTheEardrum = new Dictionary<Ear, Curve>();
                            if (data.ActionSide == ActionSide.Both || data.ActionSide == ActionSide.Left)
                            {
                                if (i < data.CurveCount)
                                    _maxLevelAtTheEardrum.Add(Ear.Left, new Curve(new CBCurve(ConvertTo_1_3_OctaveShort(data[i++]))));
                            }
                            if ((data.ActionSide == ActionSide.Both || data.ActionSide == ActionSide.Right))
                            {
                                if (i < data.CurveCount)
                                    _maxLevelAtTheEardrum.Add(Ear.Right, new Curve(new CBCurve(ConvertTo_1_3_OctaveShort(data[i++]))));
                            }
                        }
                    }
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_GetIntvdeviceVersion:
                    // Reports the installed version, with MinorRevision as the fourth field.
                    var installedZalriVioVersion = ReleaseInfo.GetInstalledZalriVioVersion();
                    var imcVersion = new ImcVersion(installedZalriVioVersion.Major, installedZalriVioVersion.Minor, installedZalriVioVersion.Build, (int)installedZalriVioVersion.MinorRevision);
                    e.pvData = Serialize<ImcVersion>(imcVersion, false);
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_HasVocalEffortSupported:
                    // 1 turns vocal effort on, any other nonzero value turns it off, and 0 only
                    // reads. The reply is 1 for on and 2 for off.
                    if (e.lParam != 0)
                    {
                        if (e.lParam == 1)
                            imcMeasurementSettings.ApplyVocalEffort = true;
                        else
                            imcMeasurementSettings.ApplyVocalEffort = false;
                    }

                    e.lResult = imcMeasurementSettings.ApplyVocalEffort ? 1 : 2;
                    break;

                case TIGCmdNo.tocs_SetDurationTime:
                    // 0 reads. Any other value, negatives included, is stored and later checked
                    // against the sound's length in ValidateInternalSignalSettings.
                    if (e.lParam != 0)
                    {
                        imcMeasurementSettings.DurationTime = e.lParam;
                    }
                    e.lResult = imcMeasurementSettings.DurationTime;

                    break;

                case TIGCmdNo.tocs_SetSoundPresenterId:
                    // A nonzero lParam sets the Recd presenter ids, and a missing payload clears
                    // both. lParam 0 returns both ids, left in PresenterIdA and right in
                    // PresenterIdB.
                    if (e.lParam != 0)
                    {
                        if (e.pvData != null)
                        {
                            var idx = 0;
                            var data = DeSerializeObject<ImcSoundPresenterId>((byte[])e.pvData);
                            if (data.ActionSide == ActionSide.Left || data.ActionSide == ActionSide.Both)
                                imcMeasurementSettings.RecdSoundProviderId[Ear.Left] = data[idx++].GetString();
                            if (data.ActionSide == ActionSide.Right || data.ActionSide == ActionSide.Both)
                                imcMeasurementSettings.RecdSoundProviderId[Ear.Right] = data[idx++].GetString();

                            // Coupler information is handled locally only when both ears have an
                            // id. Clearing the ids leaves this flag as it was.
                            if (string.IsNullOrEmpty(imcMeasurementSettings.RecdSoundProviderId[Ear.Left]) || 
                                string.IsNullOrEmpty(imcMeasurementSettings.RecdSoundProviderId[Ear.Right]))
                               deviceHandling.HandleCouplerInfoLocally = false;
                            else
                               deviceHandling.HandleCouplerInfoLocally = true;
                        }
                        else
                        {
                            imcMeasurementSettings.RecdSoundProviderId[Ear.Left] = string.Empty;
                            imcMeasurementSettings.RecdSoundProviderId[Ear.Right] = string.Empty;
                        }
                    }
                    else
                    {
                        var presenterId = new ImcSoundPresenterId();
                        presenterId.ActionSide = ActionSide.Both;
                        presenterId.PresenterIdA = new StringClass160(imcMeasurementSettings.RecdSoundProviderId[Ear.Left], EncodingCode.UTF8);
                        presenterId.PresenterIdB = new StringClass160(imcMeasurementSettings.RecdSoundProviderId[Ear.Right], EncodingCode.UTF8);

                        e.pvData = Serialize<ImcSoundPresenterId>(presenterId);
                        e.lResult = (int)TOCResult.Ok;
                    }
                    break;

                case TIGCmdNo.tocs_CalibrateOpenRem:
                    if (IsMeasurementRunning())
                    {
                        e.lResult = (int)TOCResult.PendingCommand;
                        return;
                    }
                    // no possibility to request execute with GUI displayed.
                    e.lParam = 0;
                    // The calibration is always started hidden and with autostart.
                    InitiateOpenRemCalibration(false);
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_SetStimulusCorrection:
                    // The reply is the correction actually in effect, which stays unchanged when
                    // the request is refused.
                    StimulusCorrection value = (StimulusCorrection)e.lParam;
                    e.lResult = (int)SetStimulusCorrection(value);
                    break;

                case TIGCmdNo.tocs_GetStimulusCorrection:
                    // lParam chooses the curve resolution. The curve is filled only for
                    // SpeechShapedNoise: medium resolution uses the 21-point table and every other
                    // resolution the FFT table. Otherwise the zero-filled curve is returned.
                    ImcCurveResolution resolution = (ImcCurveResolution)e.lParam;
                    var offsetCurve = new ImcCurve(CurveDataType.Offset, DataContent.RawData, ActionSide.None, 1, resolution, 0);
                    if (resolution == ImcCurveResolution.MediumResolution)
                    {
                        if (StimulusCorrection == StimulusCorrection.SpeechShapedNoise)
                            offsetCurve[0] = Data.Constants.P2S21.cB.FftPoints.Select(x => (short)x).ToArray();
                    }
                    else if (StimulusCorrection == StimulusCorrection.SpeechShapedNoise)
                        offsetCurve[0] = Data.Constants.P2S.cB.FftPoints.Select(x => (short)x).ToArray();

                    e.pvData = Serialize<ImcCurve>(offsetCurve);
                    e.lResult = (int)TOCResult.Ok;
                    break;

                case TIGCmdNo.tocs_UpdateMeasurementDescription:
                    // The payload is required. A null pvData makes the deserializer throw, and the
                    // exception handler then answers with Error.
                    StringClass160 measurementDescription = DeSerializeObject<StringClass160>((byte[])e.pvData);
                    MeasurementDescription = measurementDescription.ToString();

                    e.lResult = (int)TOCResult.Ok;
                    break;

                default:
                    // Unknown command ids are answered with InvalidParameter.
                    e.lResult = (int)TOCResult.InvalidParameter;
                    break;
            }
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(string.Format("IMC: Client command executed: Id={0}, lParam={1}, lResult={2}", cmdNo.ToString(), e.lParam.ToString(), e.lResult.ToString()));
        }

        /// <summary>
        /// These raisers call their events without a subscriber check.
        /// </summary>
        protected void RaiseRemMnuViewLeftRightEvent()
        {
            remMnuViewLeftRightEvent(this, EventArgs.Empty);
        }

        protected void RaiseRemMnuViewRightEvent()
        {
            remMnuViewRightEvent(this, EventArgs.Empty);
        }

        protected void RaiseRemMnuViewLeftEvent()
        {
            remMnuViewLeftEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// -1 is the "all entries" value produced by the delete command for index 255.
        /// </summary>
        protected void DeleteDataEntries(int curveIndex, EarStates ear, Types.TestModality testModality)
        {
            if (curveIndex == -1)
                dataHandler.DeleteAllEntries(ear, Helpers.TM2Test(testModality));
            else
                dataHandler.DeleteEntry(ear, Helpers.TM2Test(testModality), curveIndex);
        }

        /// <summary>
        /// Saves the current FFT data under the description last supplied by the client.
        /// </summary>
        protected void StoreData()
        {
            dataHandler.ForceSaveFft(MeasurementDescription);
        }

        /// <summary>
        /// Does nothing at all when no one subscribes to the enable event, not even recording
        /// openRem. Calibration is started only on enable with autoStart.
        /// </summary>
        protected void EnableOpenRem(bool enable, bool visible, bool autoStart)
        {
            if (EnableOpenRemCalibrationEvent != null)
            {
                if (!enable)
                {
                    EnableOpenRemCalibrationEvent(this, new EventArgs<bool>(false));
                    openRem = false;
                }
                else
                {
                    EnableOpenRemCalibrationEvent(this, new EventArgs<bool>(true));
                    openRem = true;
                    if (autoStart)
                        InitiateOpenRemCalibration(visible);
                }
            }
        }

        /// <summary>
        /// 0 stops repeating so the current pass finishes normally and its results are sent. Any
        /// other value stops the player at once.
        /// </summary>
        protected virtual void StopMeasurement(int stopParam)
        {
            if (stopParam == 0)
                playerControl.RepeatPlaying = false;
            else
                playerControl.Play(BriteMex.SoundUtility.PlayState.StopCalibration);
        }

        /// <summary>
        /// Only Coupler selects the coupler device. Every other code, including TymStepCoupler, is
        /// treated as real ear and RealEar is returned. The state changes only when the fitting
        /// mode actually changes, and then depends on the connection that mode uses.
        /// </summary>
        protected TIGCouplerCode SetCouplerCode(TIGCouplerCode couplerCode)
        {
            if (couplerCode == TIGCouplerCode.Coupler)
            {
                imcMeasurementSettings.CouplerCode = couplerCode;
                deviceHandling.SetMeasurementDevice(MeasurementDevice.DskBinaural);
                if (deviceHandling.FittingMode != FittingMode.CouplerMeasurement)
                {
                    deviceHandling.FittingMode = FittingMode.CouplerMeasurement;
                    if (runtimeState.ConnectionStateHitBox == ConnectionState.Connected)
                        imcMeasurementState = ImcMeasurementState.Idle;
                    else
                        imcMeasurementState = ImcMeasurementState.Disconnected;
                }

                return TIGCouplerCode.Coupler;
            }
            else
            {
                imcMeasurementSettings.CouplerCode = couplerCode;
                deviceHandling.SetMeasurementDevice(MeasurementDevice.RealEar);
                if (deviceHandling.FittingMode != FittingMode.RealEar)
                {
                    deviceHandling.FittingMode = FittingMode.RealEar;
                    if (runtimeState.ConnectionStateFreeFit == ConnectionState.Connected)
                        imcMeasurementState = ImcMeasurementState.Idle;
                    else
                        imcMeasurementState = ImcMeasurementState.Disconnected;
                }
            }
            return TIGCouplerCode.RealEar;
        }

        /// <summary>
        /// The mask is built from fixed flags with no runtime condition, so every test type listed
        /// here is always reported as available.
        /// </summary>
        short GetAvailableTestTypesMask()
        {
            short availableTestTypesMask = (short)AvailableTestTypes.Previous;

            availableTestTypesMask |= (short)(AvailableTestTypes.Reur);
            availableTestTypesMask |= (short)(AvailableTestTypes.Reor);
            availableTestTypesMask |= (short)(AvailableTestTypes.Insertion);
            availableTestTypesMask |= (short)(AvailableTestTypes.Built_in);
            availableTestTypesMask |= (short)(AvailableTestTypes.Recd);
            availableTestTypesMask |= (short)(AvailableTestTypes.MPO);
            availableTestTypesMask |= (short)(AvailableTestTypes.ProbeTubeCalibration);

            return availableTestTypesMask;
        }

        /// <summary>
        /// The low 16 bits of lParam are the curve type and the next 16 bits the entry index. Ear
        /// and modality are derived from the curve type.
        /// </summary>
        void ExtractCurveId(IMCClientCmdEventArgs e, out TIGCurveTypeCode clrCurveType, out int curveIndex, out EarStates ear, out TestModality testModality)
        {
            clrCurveType = (TIGCurveTypeCode)(e.lParam & 0x00000000FFFF);
            curveIndex = (int)((e.lParam & 0x0000FFFF0000) >> 16);
            ear = CurveType2Ear((TIGCurveTypeCode)clrCurveType);
            testModality = CurveType2TM((TIGCurveTypeCode)clrCurveType);
        }

        /// <summary>
        /// Recd, None and any modality not listed map to Undefined, which the signal cache receives
        /// as is.
        /// </summary>
        internal static IxbeVel.MediaConfiguration.TestModalityFlag Tm2TmFlag(TestModality tm)
        {
            switch (tm)
            {
                case TestModality.Reur:
                    return IxbeVel.MediaConfiguration.TestModalityFlag.Reur;
                case TestModality.Reor:
                    return IxbeVel.MediaConfiguration.TestModalityFlag.Reor;
                case TestModality.ReIR:
                    return IxbeVel.MediaConfiguration.TestModalityFlag.ReIR;
                case TestModality.Insertion:
                    return IxbeVel.MediaConfiguration.TestModalityFlag.InsertionGain;
                case TestModality.None:
                case TestModality.Recd:
                default:
                    return IxbeVel.MediaConfiguration.TestModalityFlag.Undefined;
            }
        }


        /// <summary>
        /// A 161-point curve is converted to the 21-point reference layout, written into an int
        /// array that is still 161 long. Any other length is copied unchanged, so the result always
        /// has the input's length.
        /// </summary>
        private int[] ConvertTo_1_3_OctaveShort(short[] curve)
        {
            int[] shortCurve = new int[curve.Length];
            if (curve.Length == 161)
            {
                int[] shortCurve161 = new int[curve.Length];
                Array.Copy(curve, shortCurve161, curve.Length);
                CurveHelpers.Convert161To21ResolutionReference(shortCurve161, shortCurve);
            }
            else
                Array.Copy(curve, shortCurve, curve.Length);

            return shortCurve;
        }

        /// <summary>
        /// 11-point data has no IMC resolution of its own and is reported as medium.
        /// </summary>
        ImcCurveResolution ConvertCurveResolution(CurveTypes.Resolution resolution)
        {
            switch (resolution)
            {
                case CurveTypes.Resolution.r161Points:
                    return ImcCurveResolution.HighResolution;

                case CurveTypes.Resolution.r21BarkReferenceData:
                    return ImcCurveResolution.MediumResolution;

                case CurveTypes.Resolution.r11Points:
                default:
                    return ImcCurveResolution.MediumResolution;
            }
        }

        /// <summary>
        /// Anything but high resolution maps to 21-point data, so a round trip turns r11Points into
        /// r21BarkReferenceData.
        /// </summary>
        CurveTypes.Resolution ConvertCurveResolution(ImcCurveResolution curveResolution)
        {
            switch (curveResolution)
            {
                case ImcCurveResolution.HighResolution:
                    return CurveTypes.Resolution.r161Points;

                case ImcCurveResolution.MediumResolution:
                    return CurveTypes.Resolution.r21BarkReferenceData;
            }
            return CurveTypes.Resolution.r21BarkReferenceData;
        }


        /// <summary>
        /// None and any undefined value map to the stored None.
        /// </summary>
        BriteMex.Data.RemHit.Rem200_4.TEarpiece ConvertEarPiece(Earpiece earPiece)
        {

            switch (earPiece)
            {
                case Earpiece.None:
                default:
                    return BriteMex.Data.RemHit.Rem200_4.TEarpiece.None;
                case Earpiece.RegularEarpiece:
                    return BriteMex.Data.RemHit.Rem200_4.TEarpiece.RegularEarpiece;
                case Earpiece.PinnaCompensation:
                    return BriteMex.Data.RemHit.Rem200_4.TEarpiece.PinnaCompensation;
            }
        }

        /// <summary>
        /// The stored None is reported to the client as NotValid, and unknown stored values as
        /// None.
        /// </summary>
        Earpiece ConvertEarPiece(BriteMex.Data.RemHit.Rem200_4.TEarpiece earPiece)
        {
            switch (earPiece)
            {
                case BriteMex.Data.RemHit.Rem200_4.TEarpiece.None:
                    return Earpiece.NotValid;
                case BriteMex.Data.RemHit.Rem200_4.TEarpiece.RegularEarpiece:
                    return Earpiece.RegularEarpiece;
                case BriteMex.Data.RemHit.Rem200_4.TEarpiece.PinnaCompensation:
                    return Earpiece.PinnaCompensation;
                default:
                    return Earpiece.None;
            }
        }

        /// <summary>
        /// Same mapping pattern as the earpiece, for the coupler adapter.
        /// </summary>
        BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter ConvertCouplerAdapter(CouplerAdapter couplerAdapter)
        {
            switch (couplerAdapter)
            {
                case CouplerAdapter.None:
                default:
                    return BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.None;

                case CouplerAdapter.Occluded:
                    return BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.Occluded;

                case CouplerAdapter.NonOccluded:
                    return BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.NonOccluded;
            }
        }

        /// <summary>
        /// The stored None is reported as NotValid, and unknown values as None.
        /// </summary>
        CouplerAdapter ConvertCouplerAdapter(BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter couplerAdapter)
        {
            switch (couplerAdapter)
            {
                case BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.None:
                    return CouplerAdapter.NotValid;

                case BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.Occluded:
                    return CouplerAdapter.Occluded;

                case BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.NonOccluded:
                    return CouplerAdapter.NonOccluded;

                default:
                    return CouplerAdapter.None;
            }
        }

        /// <summary>
        /// Runs the checks in order and returns at the first failure, recording the reason for
        /// tocs_GetLastReturnCode. A free-running measurement that is not chirp-calibrating is
        /// stopped and replaced by the new start; any other running work yields PendingCommand.
        /// </summary>
        protected TOCResult CheckReadyAndStartMeasurement(ImcMeasurementMode measurementMode, bool suppressChirp, int curveIndex)
        {

            if (IsMeasurementRunning())
            {
                if (imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS && !IsChirpCalibrating())
                    playerControl.Play(BriteMex.SoundUtility.PlayState.StopCalibration);

                else
                    return TOCResult.PendingCommand;
            }

            // Recd curve types decide the path themselves, whatever the current fitting mode. For
            // all other types the fitting mode decides between coupler and real ear.
            bool isRecdCouplerMeasurement = IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode);
            bool isRecdRealEarMeasurement = IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode);
            bool isRecdMeasurement = false;


            // CouplerMeasurement is only needed when imcMeasurementSettings.TIGCurveTypeCode == DskBinaural
            // but as we now allow measurement with a real ear sound while in mode DskBinaural we need to ignore
            // any run time setting.
            if (isRecdCouplerMeasurement)
                isRecdMeasurement = true;
            else if (isRecdRealEarMeasurement)
                isRecdMeasurement = false;
            else
                isRecdMeasurement = (deviceHandling.FittingMode == FittingMode.CouplerMeasurement);


            // For lrecdRealEar, isRecdMeasurement is false, so the real-ear readiness check runs
            // whatever the signal type.
            bool isRealEarMeasurementRequest = !(isRecdMeasurement);

            if (isRecdRealEarMeasurement && imcMeasurementSettings.SignalType != TIGSignalType.ProbeTubePlusRecdCorrection)
                isRealEarMeasurementRequest = true;

            // Any readiness status that IsAcceptable rejects is reported as
            // ReurTestModalityNotSupported, whatever the actual status was.
            if (isRecdMeasurement && !IsAcceptable(IsSystemReadyForCoupler(), imcMeasurementSettings.TIGCurveTypeCode))
                return SetLastReturnInfo(ReturnCode.ReurTestModalityNotSupported);

            if (isRealEarMeasurementRequest && !IsAcceptable(IsSystemReadyForRealEar(), imcMeasurementSettings.TIGCurveTypeCode))
                return SetLastReturnInfo(ReturnCode.ReurTestModalityNotSupported);

            // Recd starts override the requested mode, switch to 161-point resolution and set the
            // averaging window to 10. These values remain in effect after the measurement.
            if (isRecdCouplerMeasurement | isRecdRealEarMeasurement)
            {
                EarStates ear = CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode);
                if (!CheckRecdSoundPresenter(ear))
                    return SetLastReturnInfo(ReturnCode.SoundPresenterMissMatch);

                measurementMode = ImcMeasurementMode.Recd;
                CurveResolution = CurveTypes.Resolution.r161Points;
                StassAverageWindow = 10;
            }

            // The real-ear half is checked against an existing occluded coupler half per ear, so a
            // binaural curve checks both ears.
            if (isRecdRealEarMeasurement)
            {
                EarStates ear = CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode);

                if (ear == EarStates.Left || ear == EarStates.Binaural)
                {
                    if (!CheckRecdSettingsAgainstExistingCouplerCurve(Ear.Left))
                        return SetLastReturnInfo(ReturnCode.EarpieceTypeMissmatch);
                }
                if (ear == EarStates.Right || ear == EarStates.Binaural)
                {
                    if (!CheckRecdSettingsAgainstExistingCouplerCurve(Ear.Right))
                        return SetLastReturnInfo(ReturnCode.EarpieceTypeMissmatch);
                }
            }

            // The coupler half is checked against an existing real-ear half with the currently
            // configured adapter.
            if (isRecdCouplerMeasurement)
            {
                EarStates ear = CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode);

                if (ear == EarStates.Left || ear == EarStates.Binaural)
                {
                    if (!CheckRecdSettingsAgainstExistingRealEarCurve(Ear.Left))
                        return SetLastReturnInfo(ReturnCode.EarpieceTypeMissmatch);
                }
                if (ear == EarStates.Right|| ear == EarStates.Binaural)
                {
                    if (!CheckRecdSettingsAgainstExistingRealEarCurve(Ear.Right))
                        return SetLastReturnInfo(ReturnCode.EarpieceTypeMissmatch);
                }
            }

            // Probe types other than the listed ones fail with InvalidParameter, without recording
            // a last return code.
            if (isRecdCouplerMeasurement)
            {
                EarStates ear = CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode);
                if (deviceHandling.AttachedProbeType[ear] != ProbeType.DskBinaural &&
                    deviceHandling.AttachedProbeType[ear] != ProbeType.DskRecdCoupler && 
                    deviceHandling.AttachedProbeType[ear] != ProbeType.None)
                        return TOCResult.InvalidParameter;
            }

            // Speaker calibration is required for every real-ear request except the Recd coupler
            // path.
            CalibrationStatusSpecifier specifier = CalibrationStatusSpecifier.None;
            if (!isRecdCouplerMeasurement && isRealEarMeasurementRequest)
                specifier |= CalibrationStatusSpecifier.SpeakerCalibration;

            if (!isRecdMeasurement && !isRecdRealEarMeasurement && deviceHandling.FittingMode != FittingMode.CouplerMeasurement)
            {
                if (suppressChirp || openRem)
                    specifier |= CalibrationStatusSpecifier.Chirp;
            }
 
            // Only the requested flags are checked. The status comes back through
            // CheckCalibrationStatusEvent.
            CalibrationStatusSpecifier calibrationState = CheckCalibrationStatus(specifier);    // speaker and mic

            if ((CalibrationStatusSpecifierHelper.Is(specifier, CalibrationStatusSpecifier.SpeakerCalibration) &&
                !CalibrationStatusSpecifierHelper.Is(calibrationState, CalibrationStatusSpecifier.SpeakerCalibration)))
                return SetLastReturnInfo(ReturnCode.CalibrationNeeded);

            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(string.Format("XY CheckReadyAndStart.. suppressChirp={0} openREM={1} ChirpCalibrationSpecifier={2} ChirpCalibrationStatus={3}",
                      suppressChirp, openRem, CalibrationStatusSpecifierHelper.Is(specifier, CalibrationStatusSpecifier.Chirp), CalibrationStatusSpecifierHelper.Is(calibrationState, CalibrationStatusSpecifier.Chirp)));

            // Reached only when suppression is on and Chirp was part of the request, which
            // excludes Recd and coupler measurements.
            if ((suppressChirp) && CalibrationStatusSpecifierHelper.Is(specifier, CalibrationStatusSpecifier.Chirp) && !CalibrationStatusSpecifierHelper.Is(calibrationState, CalibrationStatusSpecifier.Chirp))
            {
                // suppressChirp but no openRem calibraton valid
                return SetLastReturnInfo(ReturnCode.OpenRemCalibrationNeeded);
            }

            // Ok reports that the start was posted. Connection and playback follow asynchronously
            // in AsyncExecuteCommand.
            StartMeasurement(measurementMode, suppressChirp, curveIndex);

            return TOCResult.Ok;
        }

        /// <summary>
        /// Binaural requires both ears to pass. Undefined passes without any check.
        /// </summary>
        private bool CheckRecdSoundPresenter(EarStates earStates)
        {
            if (earStates == EarStates.Left || earStates == EarStates.Binaural)
                if (!CheckRecdSoundPresenter(Ear.Left))
                    return false;

            if (earStates == EarStates.Right || earStates == EarStates.Binaural)
                if (!CheckRecdSoundPresenter(Ear.Right))
                    return false;
            return true;
        }

        /// <summary>
        /// A mismatch exists only when the other half of the Recd curve is already stored under a
        /// different presenter id. With ProbeTubePlusRecdCorrection the client-supplied id is
        /// compared; with ProbeTubeMeasurement, and only while ConnectionStateFreeFit is connected,
        /// the device's id is compared.
        /// </summary>
        private bool CheckRecdSoundPresenter(Ear ear)
        {
            if (imcMeasurementSettings.SignalType == TIGSignalType.ProbeTubePlusRecdCorrection)
            {
                if (IsRecdRealEarMeasurement() &&
                    storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.Coupler) != null &&
                    storage[ear].Record.RecdSoundPresenterId != imcMeasurementSettings.RecdSoundProviderId[ear])
                    return false;
                if (IsRecdCouplerMeasurement() &&
                    storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.RealEar) != null &&
                    storage[ear].Record.RecdSoundPresenterId != imcMeasurementSettings.RecdSoundProviderId[ear])
                    return false;
            }
            if (imcMeasurementSettings.SignalType == TIGSignalType.ProbeTubeMeasurement &&
                runtimeState.ConnectionStateFreeFit == ConnectionState.Connected)
            {
                if (IsRecdRealEarMeasurement() &&
                    storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.Coupler) != null &&
                    storage[ear].Record.RecdSoundPresenterId != deviceHandling.RecdSoundPresenterId[ear])
                    return false;
                if (IsRecdCouplerMeasurement() &&
                    storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.RealEar) != null &&
                    storage[ear].Record.RecdSoundPresenterId != deviceHandling.RecdSoundPresenterId[ear])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fails only when a stored coupler half measured with the occluded adapter used a
        /// different earpiece than the one configured now.
        /// </summary>
        private bool CheckRecdSettingsAgainstExistingCouplerCurve(Ear ear)
        {
            if (storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.Coupler) != null &&
                storage[ear].Record.CouplerCurveCouplerAdapter == BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.Occluded &&
                storage[ear].Record.Earpiece != configuration.RemMeasurementSettings.Earpiece)
                return false;
            return true;
        }

        /// <summary>
        /// Fails only when a real-ear half exists, the current adapter is occluded, and the stored
        /// earpiece differs from the configured one.
        /// </summary>
        private bool CheckRecdSettingsAgainstExistingRealEarCurve(Ear ear)
        {
            if (storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.RealEar) != null &&
                configuration.RemMeasurementSettings.CouplerAdapter == BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter.Occluded &&
                storage[ear].Record.Earpiece != configuration.RemMeasurementSettings.Earpiece)
                return false;
            return true;
        }

        /// <summary>
        /// The target rule is switched to a manual rule named by the client before the curve type
        /// is checked. An unsupported curve type therefore still leaves the manual rule selected
        /// while returning false.
        /// </summary>
        protected bool SetTargetCurve(ImcTargetCurve imcTargetCurve)
        {
            // change the fitting rule in case it is different from the previous one
            configuration.RemMeasurementSettings.FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.Manual, imcTargetCurve.RuleName);

            targetRules.TargetRules.SetCurrentTargetRule(configuration.RemMeasurementSettings.FittingDetails.TargetRule);
            ManualTargetRule manualTarget = targetRules.TargetRules.GetCurrentTargetRule() as ManualTargetRule;

            if (manualTarget != null)
            {
                switch (imcTargetCurve.CurveTypeCode)
                {
                    case TIGCurveTypeCode.lreir:
                    case TIGCurveTypeCode.lic:
                        manualTarget.SetInsertionGainTarget(Ear.Left, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    case TIGCurveTypeCode.rreir:
                    case TIGCurveTypeCode.ric:
                        manualTarget.SetInsertionGainTarget(Ear.Right, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    case TIGCurveTypeCode.lihg:
                    case TIGCurveTypeCode.lreir2:
                        manualTarget.SetAidedGainTarget(Ear.Left, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    case TIGCurveTypeCode.rihg:
                    case TIGCurveTypeCode.rreir2:
                        manualTarget.SetAidedGainTarget(Ear.Right, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    case TIGCurveTypeCode.lrec:
                    case TIGCurveTypeCode.lmpo:
                        manualTarget.SetSPLTarget(Ear.Left, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    case TIGCurveTypeCode.rrec:
                    case TIGCurveTypeCode.rmpo:
                        manualTarget.SetSPLTarget(Ear.Right, imcTargetCurve, configuration.RemMeasurementSettings.FittingDetails);
                        break;
                    default:
                        return false;
                }
            }
            else
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteError("IMC: Not able to instantiate manual target");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Warning-class statuses are waived only when IgnoreWarnings is set, and errors never are.
        /// A problem the wizard can solve opens the wizard and returns at once. The disconnect case
        /// starts a connection, and PrepareSystemEnded then runs from OnConnectionStateChanged.
        /// </summary>
        void PrepareSystemRealEar()
        {
            ConfigurationStatus status = IsSystemReadyForRealEar();
            if (status != ConfigurationStatus.Ok)
            {
                switch(status)
                {
                    case ConfigurationStatus.Ok:
                    case ConfigurationStatus.FreeFitNotConnected:
                        break;

                    default:
                        if ((IsConfigurationStatusWarning(status) && !IgnoreWarnings) || (!IsConfigurationStatusWarning(status)))
                        {
                            if (IsConfigurationStatusSolvableByWizard(status) & !PrepareSystemWizardRunning)
                            {
                                visibilityRestoreValue = ModuleVisible;
                                ModuleVisible = true;
                                PrepareSystemWizardRunning = true;
                                // A missing mic calibration backup opens the wizard in calibrate
                                // mode. Every other solvable status opens it in connect mode.
                                if (status == ConfigurationStatus.MeasurementMicCalibrationBackupMissing)
                                    configurationHandler.LaunchConfigurationWizard(ownerWindowHandle, FittingMode.RealEar, ConfigurationAction.Calibrate);
                                else
                                    configurationHandler.LaunchConfigurationWizard(ownerWindowHandle, FittingMode.RealEar, ConfigurationAction.Connect);
                                return;
                            }
                        }
                        break;
                }

                // A missing connection, or a waived warning, starts a connection attempt. The
                // final report is deferred until the connection state changes.
                if (status == ConfigurationStatus.FreeFitNotConnected || 
                   ((IsConfigurationStatusWarning(status) && IgnoreWarnings)))
                {
                    deviceHandling.CheckConfigurationAndConnectFreeFit(null);
                    imcMeasurementState = ImcMeasurementState.Connecting;
                    return;
                }
            }
            // Reached when the system is ready or the status cannot be solved here. The client
            // gets the current status immediately.
            PrepareSystemEnded();
        }

        /// <summary>
        /// Like the real-ear path, except that the wizard uses the current fitting mode and no
        /// connection attempt is made. A waived warning or Ok moves the state to Idle only when
        /// ConnectionStateHitBox reports connected.
        /// </summary>
        void PrepareSystemCoupler()
        {
            ConfigurationStatus status = IsSystemReadyForCoupler();

            if (status != ConfigurationStatus.Ok)
            {
                if ((IsConfigurationStatusWarning(status) && !IgnoreWarnings) || (!IsConfigurationStatusWarning(status)))
                {
                    if (IsConfigurationStatusSolvableByWizard(status) && !PrepareSystemWizardRunning)
                    {
                        visibilityRestoreValue = ModuleVisible;
                        ModuleVisible = true;
                        PrepareSystemWizardRunning = true;

                        configurationHandler.LaunchConfigurationWizard(ownerWindowHandle, deviceHandling.FittingMode, ConfigurationAction.Connect);
                        return;
                    }
                }
            }

            if (status == ConfigurationStatus.Ok || 
                ((IsConfigurationStatusWarning(status) && IgnoreWarnings)))
            {
                if (runtimeState.ConnectionStateHitBox == ConnectionState.Connected)
                    imcMeasurementState = ImcMeasurementState.Idle;
            }

            PrepareSystemEnded();
        }

        /// <summary>
        /// The running flag is raised before the fitting mode changes, so events triggered by the
        /// change are already treated as part of preparation.
        /// </summary>
        protected void PrepareSystem(FittingMode fittingMode)
        {
            PrepareSystemRunning = true;
            deviceHandling.FittingMode = fittingMode;

            if(fittingMode == FittingMode.RealEar)
                PrepareSystemRealEar();
            else
                PrepareSystemCoupler();
        }


        /// <summary>
        /// Ok counts as a warning, so "warning and IgnoreWarnings" also covers Ok. Unlisted
        /// statuses count as errors.
        /// </summary>
        bool IsConfigurationStatusWarning(ConfigurationStatus configurationStatus)
        {
            switch (configurationStatus)
            {
                case ConfigurationStatus.Ok:
                case ConfigurationStatus.MeasurementProbeCalibrationBackupResetted:
                case ConfigurationStatus.MeasurementProbeRefMicVerificationNeeded:
                case ConfigurationStatus.CheckCouplerWarningDiff0:
                case ConfigurationStatus.CheckCouplerWarningDiff1:
                case ConfigurationStatus.CheckCouplerWarningDiff2:
                    return true;

                case ConfigurationStatus.MeasurementHitBoxNotConnected:
                case ConfigurationStatus.MeasurementMicCalibrationBackupMissing:
                case ConfigurationStatus.MeasurementSpeakerCalibrationExpired:
                case ConfigurationStatus.MeasurementSpeakerCalibrationVerificationWarning:
                case ConfigurationStatus.MeasurementHitboxSoftwareNotCompatible:
                case ConfigurationStatus.FreeFitNotConnected:
                case ConfigurationStatus.CheckCouplerErrorDiff0:
                case ConfigurationStatus.CheckCouplerErrorDiff1:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists the statuses a configuration wizard can address. Unlisted statuses are not
        /// solvable.
        /// </summary>
        bool IsConfigurationStatusSolvableByWizard(ConfigurationStatus configurationStatus)
        {
            switch (configurationStatus)
            {
                case ConfigurationStatus.Ok:
                case ConfigurationStatus.MeasurementHitBoxNotConnected:
                case ConfigurationStatus.MeasurementMicCalibrationBackupMissing:
                case ConfigurationStatus.MeasurementSpeakerCalibrationExpired:
                case ConfigurationStatus.MeasurementSpeakerCalibrationVerificationWarning:
                case ConfigurationStatus.MeasurementHitboxSoftwareNotCompatible:
                case ConfigurationStatus.FreeFitNotConnected:
                case ConfigurationStatus.CheckCouplerErrorDiff0:
                    return true;

                case ConfigurationStatus.MeasurementProbeCalibrationBackupResetted:
                case ConfigurationStatus.MeasurementProbeRefMicVerificationNeeded:
                case ConfigurationStatus.CheckCouplerErrorDiff1:
                case ConfigurationStatus.CheckCouplerWarningDiff0:
                case ConfigurationStatus.CheckCouplerWarningDiff1:
                case ConfigurationStatus.CheckCouplerWarningDiff2:
                    return false;

                default:
                    return false;
            }
        }


        // validate all global parameters (all user interface parameters not specific for one mode, like coupler, curve type etc)
        protected void ValidateMeasurementParameters()
        {
            GetValidatedButtonConfig(0);
        }

        /// <summary>
        /// Works on a clone of the stored button configuration, so client settings never alter the
        /// persisted one. The curve index is forced to 0 except for REAR-type curves, which accept
        /// 0 through 4; any other value falls back to 0.
        /// </summary>
        ButtonConfig GetValidatedButtonConfig(int curveIndex)
        {
            ButtonConfig validatedButtonConfig;
            TestModality testModality = CurveType2TM(imcMeasurementSettings.TIGCurveTypeCode);

            // REUR and REOR also force the coupler code to real ear and resolve the signal for
            // their modality.
            if (testModality == TestModality.Reur)
            {
                imcMeasurementSettings.CouplerCode = TIGCouplerCode.RealEar;
                imcMeasurementSettings.CurveIndex = 0;
                imcMeasurementSettings.SignalType = IMCSignals.GetSelectedOrDefault(imcMeasurementSettings.SignalType, testModality);
                validatedButtonConfig = (ButtonConfig)configuration.ReurMeasurementSettings.ReurButtonConfig[imcMeasurementSettings.CurveIndex].Clone();
            }
            else if (testModality == TestModality.Reor)
            {
                imcMeasurementSettings.CouplerCode = TIGCouplerCode.RealEar;
                imcMeasurementSettings.CurveIndex = 0;
                imcMeasurementSettings.SignalType = IMCSignals.GetSelectedOrDefault(imcMeasurementSettings.SignalType, testModality);
                validatedButtonConfig = (ButtonConfig)configuration.ReorMeasurementSettings.ReorButtonConfig[imcMeasurementSettings.CurveIndex].Clone();
            }
            else if (testModality == TestModality.Recd)
            {
                // For Recd the coupler code picks the real-ear or coupler button. The signal type
                // decides whether the sound comes from the player or from the tube calibration,
                // and whose presenter ids are used.
                imcMeasurementSettings.CurveIndex = 0;
                RecdButtonConfig recdButtonConfig = (RecdButtonConfig)configuration.RecdMeasurementSettings.RecdButtonConfig[imcMeasurementSettings.CurveIndex].Clone();
                recdButtonConfig.SetButtonIndex(imcMeasurementSettings.CouplerCode == TIGCouplerCode.RealEar ? (int)ButtonIndex.RealEar : (int)ButtonIndex.Coupler);
                recdButtonConfig.SoundSource = imcMeasurementSettings.SignalType == TIGSignalType.ProbeTubePlusRecdCorrection ? BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.PlayerControlSound : BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.TubeCalibrationSound;
                recdButtonConfig.Identifier = imcMeasurementSettings.SignalType == TIGSignalType.ProbeTubePlusRecdCorrection ? imcMeasurementSettings.RecdSoundProviderId : deviceHandling.RecdSoundPresenterId;
                validatedButtonConfig = recdButtonConfig;
            }
            else   // may be REAR etc
            {
                if (curveIndex >= 0 && curveIndex <= 4)
                    imcMeasurementSettings.CurveIndex = curveIndex;
                else
                    imcMeasurementSettings.CurveIndex = 0;
                validatedButtonConfig = (ButtonConfig)configuration.RearMeasurementSettings.RearButtonConfig[imcMeasurementSettings.CurveIndex].Clone();
                // The signal is resolved with the MPO flag so MPO curves get an MPO-capable
                // signal.
                imcMeasurementSettings.SignalType = IMCSignals.GetSelectedOrDefault(imcMeasurementSettings.SignalType, testModality, IsMpo(imcMeasurementSettings.TIGCurveTypeCode));
            }

            // Level, duration and spectrum are applied to the clone, and the clone also becomes
            // the settings' current button configuration.
            UpdateButtonConfig(validatedButtonConfig);
            imcMeasurementSettings.ButtonConfig = validatedButtonConfig;

            return validatedButtonConfig;
        }

        /// <summary>
        /// The Recd curve type overrides the measurement device picked by the coupler code. The
        /// play request is posted under tocs_StartRealEarMeasurement for every mode, and
        /// free-running repetition is chosen later from imcMeasurementMode.
        /// </summary>
        TOCResult StartMeasurement(ImcMeasurementMode measurementMode, bool suppressChirp, int curveIndex)
        {
            imcMeasurementMode = measurementMode;
            buttonConfig = GetValidatedButtonConfig(curveIndex);

            if (buttonConfig == null)
                return TOCResult.InvalidParameter;

            buttonConfig.SuppressChirp = suppressChirp;
            if (IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode))
                deviceHandling.SetMeasurementDevice(MeasurementDevice.DskBinaural);

            if (IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode))
                deviceHandling.SetMeasurementDevice(MeasurementDevice.RealEar);

            SetTestModalityAndMeasurementEar();
            SyncObject.BeginInvoke(
                new CheckMeasurementStatusDelegate(AsyncExecuteCommand),
                new object[] { TIGCmdNo.tocs_StartRealEarMeasurement });

            return TOCResult.Ok;
        }

        /// <summary>
        /// Asks the player whether a chirp calibration is running now.
        /// </summary>
        bool IsChirpCalibrating()
        {
            return playerControl.IsChirpCalibrating();
        }

        // This function executes an command asynchronously
        void AsyncExecuteCommand(TIGCmdNo cmdNo)
        {
            if (cmdNo == TIGCmdNo.tocs_StartRealEarMeasurement || cmdNo == TIGCmdNo.tocs_StartFreeRunningMeasurement)
            {
                bool hasRecdRealEarPresenterId = false;

                if (IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode))
                {
                    if (IsLeft(imcMeasurementSettings.TIGCurveTypeCode) && imcMeasurementSettings.RecdSoundProviderId[Ear.Left] != "")
                        hasRecdRealEarPresenterId = true;
                    if (IsRight(imcMeasurementSettings.TIGCurveTypeCode) && imcMeasurementSettings.RecdSoundProviderId[Ear.Right] != "")
                        hasRecdRealEarPresenterId = true;
                }

                ConnectionState currentConnectionState;

                if (hasRecdRealEarPresenterId)
                    currentConnectionState = runtimeState.ConnectionStateHitBox;
                else
                    currentConnectionState = runtimeState.DeviceConnectionState;

                if (currentConnectionState == ConnectionState.Connected)
                {
                   if(IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode) || IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode))
                    {
                        // The presenter check is repeated because the device's presenter id may
                        // have changed between the command and this call.
                        if(!CheckRecdSoundPresenter(CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode)))
                        {
                            SendErrorEvent(ErrorCode.RecdDifferentProbe, "The coupler part and the real ear part of the RECD curve has to be measured using the same probe.");
                            SendEndOfMeasurement();
                            return;
                        }
                    }
                    // The state is set before playback so live-data events during the first pass
                    // are already forwarded.
                    imcMeasurementState = ImcMeasurementState.MeasurementRunning;
                    if (buttonConfig is ReurButtonConfig &&
                       cmdNo != TIGCmdNo.tocs_StartFreeRunningMeasurement) // crashed when set in SelectButton
                        SetAppliedReugToMeasured();

                    List<IButtonConfig> buttonConfigList = new List<IButtonConfig>();

                    buttonConfigList.Add(buttonConfig);


                    playerControl.Play(BriteMex.SoundUtility.PlayState.StartCalibration,
                                       buttonConfigList,
                                       new MeasurementProperties(configuration.RemMeasurementSettings.FittingDetails.FittingMode) { RepeatPlaying = imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS });
                }
                else if (runtimeState.DeviceConnectionState == ConnectionState.Disconnected)
                {
                    // Marks the start as initiated only when a connection attempt was accepted.
                    // OnConnectionStateChanged then plays the stored buttonConfig.
                    deviceHandling.CheckConfiguration(runtimeState.CurrentMeasurementDevice, false);
                    if (deviceHandling.CheckConfigurationAndConnectFreeFit(null))
                        imcMeasurementState = ImcMeasurementState.MeasurementInititated;
                }
            }
        }

        /// <summary>
        /// The result is whatever the synchronous subscriber writes into the argument's Status.
        /// Callers test only the flags they requested.
        /// </summary>
        protected CalibrationStatusSpecifier CheckCalibrationStatus(CalibrationStatusSpecifier specifier = CalibrationStatusSpecifier.All)
        {
            CalibrationStatusEventArg arg = new CalibrationStatusEventArg(specifier);

            if (CheckCalibrationStatusEvent != null)
                CheckCalibrationStatusEvent(this, arg);
            return arg.Status;
        }

        /// <summary>
        /// Pink noise uses the speech-noise button function and skips level and duration handling.
        /// MPO and internal signals go through their own validation.
        /// </summary>
        private void UpdateButtonConfig(ButtonConfig buttonConfig)
        {
            if (imcMeasurementSettings.SignalType == TIGSignalType.PinkNoise)
            {
                buttonConfig.ButtonFunction = ButtonFunction.SpeechNoise;
                buttonConfig.SpectrumType = (imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS) ? SpectrumType.Continues : SpectrumType.Transient;
            }
            else if (IsMpo(imcMeasurementSettings.TIGCurveTypeCode))
                ValidateMpoSignalSettings(buttonConfig);
            else
                ValidateInternalSignalSettings(buttonConfig);
        }

        /// <summary>
        /// The level is stored in tenths of a dB: 700 becomes 70.0 dB, and with the MPO signal
        /// anything above 850 is capped at 85.0 dB. The duration is rounded from the sound's
        /// length; with a 4.6 s sound a request of 7 gives a button duration of 0 and rewrites the
        /// setting to 5.
        /// </summary>
        void ValidateInternalSignalSettings(ButtonConfig buttonConfig)
        {
            buttonConfig.SpectrumType = (imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS || imcMeasurementMode == ImcMeasurementMode.Recd) ? SpectrumType.Continues : SpectrumType.Transient;
            buttonConfig.ButtonFunction = ButtonFunction.InternalSignal;
            buttonConfig.Sound = IMCSignals.GetSound(imcMeasurementSettings.SignalType);
            buttonConfig.McfId = buttonConfig.Sound.McfId;

            if (imcMeasurementSettings.SignalType == TIGSignalType.MPO && imcMeasurementSettings.SignalLevel > 850)
                buttonConfig.SoundLeveldB = 85.0;
            else
                buttonConfig.SoundLeveldB = imcMeasurementSettings.SignalLevel / 10.0;


            if (imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS)
                buttonConfig.DurationTime = 0;
            else if (imcMeasurementSettings.DurationTime > (int)(buttonConfig.Sound.Duration + 0.5))
            {
                // Too-long requests fall back to duration 0 on the button and are corrected in the
                // settings so the client reads the limit.
                buttonConfig.DurationTime = 0;
                imcMeasurementSettings.DurationTime = (int)(buttonConfig.Sound.Duration + 0.5);
            }
            else if (imcMeasurementSettings.DurationTime < 0)
                buttonConfig.DurationTime = 0;
            else if (imcMeasurementSettings.DurationTime != 0)
                buttonConfig.DurationTime = imcMeasurementSettings.DurationTime;

            if (_protocolNo == 2)
                imcMeasurementSettings.DurationTime = (int)buttonConfig.DurationTime;
        }

        /// <summary>
        /// A level outside the coupler or real-ear MPO limits is replaced with the button's own MPO
        /// level. The chosen level is then written back to the button in dB, so the button and
        /// settings agree.
        /// </summary>
        void ValidateMpoSignalSettings(ButtonConfig buttonConfig)
        {
            buttonConfig.ButtonFunctionType = ButtonFunctionType.MPO;

            if (imcMeasurementSettings.CouplerCode == TIGCouplerCode.Coupler || imcMeasurementSettings.CouplerCode == TIGCouplerCode.TymStepCoupler)
            {
                if (imcMeasurementSettings.SignalLevel < ButtonConfig.MinMPOCouplerSoundleveldB * 10 ||
                    imcMeasurementSettings.SignalLevel > ButtonConfig.MaxMPOCouplerSoundleveldB * 10)
                    imcMeasurementSettings.SignalLevel = buttonConfig.MPOCouplerSoundLeveldB * 10;
            }
            if (imcMeasurementSettings.CouplerCode == TIGCouplerCode.RealEar)
            {
                if (imcMeasurementSettings.SignalLevel < ButtonConfig.MinMPORealEarSoundleveldB * 10 ||
                    imcMeasurementSettings.SignalLevel > ButtonConfig.MaxMPORealEarSoundleveldB * 10)
                   imcMeasurementSettings.SignalLevel = buttonConfig.MPORealEarSoundLeveldB * 10;
            }

            if (imcMeasurementSettings.CouplerCode == TIGCouplerCode.RealEar)
                buttonConfig.MPORealEarSoundLeveldB = imcMeasurementSettings.SignalLevel / 10;
            else
                buttonConfig.MPOCouplerSoundLeveldB = imcMeasurementSettings.SignalLevel / 10;
        }

        /// <summary>
        /// TM_Changed fires only when the modality differs from the current one. The view mode
        /// event fires every time. A single ear selects its view, and binaural selects the
        /// measurement ear instead.
        /// </summary>
        protected void SetTestModalityAndMeasurementEar()
        {
            TestModality testModality = CurveType2TM(imcMeasurementSettings.TIGCurveTypeCode);
            EarStates earStates = CurveType2Ear(imcMeasurementSettings.TIGCurveTypeCode);

            if (runtimeState.CurrentTestModality != testModality)
            {
                if (TM_Changed != null)
                    TM_Changed(this, new EventArgs<TestModality>(testModality));
            }
            if (ViewModeChangedEvent != null)
                ViewModeChangedEvent(this, new EventArgs<ViewMode>(GetViewMode(imcMeasurementSettings.TIGCurveTypeCode)));

            if (earStates == EarStates.Left)
            {
                if (remMnuViewLeftEvent != null)
                    remMnuViewLeftEvent(this, EventArgs.Empty);
            }
            else if (earStates == EarStates.Right)
            {
                if (remMnuViewRightEvent != null)
                    remMnuViewRightEvent(this, EventArgs.Empty);
            }
            else if (earStates == EarStates.Binaural)
            {
                if (SelectMeasurementEar != null)
                    SelectMeasurementEar(this, new EventArgs<EarStates>(EarStates.Binaural));
            }
        }

        /// <summary>
        /// Visibility of the module as this handler tracks it. Recd curve types are valid only
        /// while it is false.
        /// </summary>
        bool moduleVisible;

        public bool ModuleVisible
        {
            get { return moduleVisible; }
            set { moduleVisible = value; }
        }

        /// <summary>
        /// LaunchTubeCalibration is raised synchronously, so the calibration finishes inside that
        /// call and DataReady is subscribed only for its duration. The finally block always reports
        /// the result point and returns the state to Idle.
        /// </summary>
        void StartTubeCalibration(bool visible, bool autostart)
        {
            ErrorCode errorCode = ErrorCode.Cancel;

            try
            {
                if (LaunchTubeCalibration != null)
                {
                    // Setting the mode makes the end-of-measurement point use the probe-tube
                    // value.
                    imcMeasurementMode = ImcMeasurementMode.ProbeTubeCalibration;

                    bool restoreModuleVisible = ModuleVisible;
                    ModuleVisible = visible;

                    tubeCalibration.DataReady += TubeCalib_DataReady;

                    LaunchTubeCalibration(this, new EventArgs<bool, bool, int>(visible, autostart, ownerWindowHandle));

                    tubeCalibration.DataReady -= TubeCalib_DataReady;

                    ModuleVisible = restoreModuleVisible;

                    // The result is read only after the event handler has returned, when the
                    // calibration has finished.
                    errorCode = GetErrorCodeFromTubeCalibrationResult(tubeCalibration.TubeCalibrationResult);
                }
            }
            catch
            {
                errorCode = ErrorCode.Unknown;
            }
            finally
            {
                if (errorCode != ErrorCode.Ok)
                {
                    // Also reached with the Cancel code when no handler is attached, or with
                    // Unknown when the calibration throws.
                    SendErrorEvent(errorCode, tubeCalibration.LastErrorDescription);
                }
                SendSpecialPoint(SpecialPoint.ipt_TubeCalibrationEnded, (short)ConvertProbeTubeCalibrationErrorCodeToStatus(errorCode));
                // In extended mode the TubeCalibrationEnded point alone closes the calibration.
                // Legacy clients also get end of measurement.
                if (!ExtendedMode)
                    SendEndOfMeasurement();
                imcMeasurementState = ImcMeasurementState.Idle;
            }
        }

        /// <summary>
        /// When connected the calibration is posted to the SyncObject thread at once. Otherwise the
        /// requested options are remembered in the state and a connection is started, and
        /// OnConnectionStateChanged resumes the calibration on connect.
        /// </summary>
        protected void InitiateTubeCalibration(bool visible, bool autostart)
        {
            if (runtimeState.DeviceConnectionState == ConnectionState.Connected)
            {
                imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationRunning;

                SyncObject.BeginInvoke(new StartTubeCalibrationDelegate(StartTubeCalibration),
                    new object[] { visible, autostart });
            }
            else
            {
                // Options that match neither single case, including visible false with autostart
                // false, are remembered as VisibleWithAutoStart.
                if (visible && !autostart)
                    imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationInitiatedVisible;
                else if (!visible && autostart)
                    imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationInitiatedHidden;
                else
                    imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationInitiatedVisibleWithAutoStart;

                if (runtimeState.DeviceConnectionState == ConnectionState.Disconnected)
                {
                    deviceHandling.CheckConfiguration(runtimeState.CurrentMeasurementDevice, false);
                    deviceHandling.CheckConfigurationAndConnectFreeFit(null);
                }
            }
        }

        /// <summary>
        /// Mirrors InitiateTubeCalibration: the calibration runs at once when connected, otherwise
        /// visibility is remembered and a connection is started.
        /// </summary>
        protected void InitiateOpenRemCalibration(bool visible)
        {
            if (runtimeState.DeviceConnectionState == ConnectionState.Connected)
            {
                imcMeasurementState = ImcMeasurementState.OpenRemRunning;

                SyncObject.BeginInvoke(new StartChirpCalibrationDelegate(StartChirpCalibration),
                    new object[] { visible });
            }
            else
            {
                if (visible)
                    imcMeasurementState = ImcMeasurementState.OpenRemInitiatedVisible;
                else
                    imcMeasurementState = ImcMeasurementState.OpenRemInitiatedHidden;

                if (runtimeState.DeviceConnectionState == ConnectionState.Disconnected)
                {
                    deviceHandling.CheckConfiguration(runtimeState.CurrentMeasurementDevice, false);
                    deviceHandling.CheckConfigurationAndConnectFreeFit(null);
                }
            }
        }

        /// <summary>
        /// Delegates used with BeginInvoke, whose arguments travel in the object array.
        /// </summary>
        private delegate void StartTubeCalibrationDelegate(bool visible, bool autostart);
        private delegate void StartChirpCalibrationDelegate(bool visible);
        private delegate void CheckMeasurementStatusDelegate(TIGCmdNo cmdNo);

        /// <summary>
        /// Raises the launch event and swallows any exception. The result reaches the client
        /// through the ChirpCalibrationEnded handler.
        /// </summary>
        void StartChirpCalibration(bool visible)
        {
            try
            {
                if (LaunchOpenRemCalibrationEvent != null)
                    LaunchOpenRemCalibrationEvent(this, new EventArgs<bool>(visible));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the state in step with the player. A change from Playing to Idle means a pass has
        /// finished: regular measurements send the final averaged curve, and every IMC mode then
        /// gets its end-of-measurement point under the send lock.
        /// </summary>
        public void MeasurementStateChanged(MeasurementState newState, MeasurementState oldState)
        {
            if (newState == MeasurementState.Playing && imcMeasurementState != ImcMeasurementState.MeasurementRunning)
            {
                imcMeasurementState = ImcMeasurementState.MeasurementRunning;
            }
            if (newState == MeasurementState.DeviceAdjustment)
            {
                imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationRunning;
            }
            if (newState == MeasurementState.Idle)
            {
                imcMeasurementState = ImcMeasurementState.Idle;
            }
            if (newState == MeasurementState.Idle && oldState == MeasurementState.Playing) // is measurement completed?
            {
                try
                {
                    lock (locker)
                    {
                        if (imcMeasurementMode == ImcMeasurementMode.RegularLTASS)
                            SendMeasurementData(false);

                        SendEndOfMeasurement();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// On connect, a pending preparation is finished and the method returns before any deferred
        /// start. On disconnect, initiated work is ended toward the client, and the state becomes
        /// Disconnected before a reconnect wizard or a configuration event. Only the connected path
        /// reaches the deferred starts at the end.
        /// </summary>
        public void OnConnectionStateChanged(ConnectionState connectionState)
        {

            if (connectionState == ConnectionState.Connected)
            {
                if (imcMeasurementState == ImcMeasurementState.Connecting)
                    imcMeasurementState = ImcMeasurementState.Idle;

                if (PrepareSystemRunning)
                {
                    if (!PrepareSystemWizardRunning)
                        PrepareSystemEnded();
                    return;
                }
                else
                    SendConfigurationEvent(ConfigurationStatus.Ok);
            }
            else
            {
                // Work that was waiting for a connection is closed so the client does not wait
                // forever.
                bool mesurementStarted = imcMeasurementState == ImcMeasurementState.MeasurementInititated;

                if (mesurementStarted ||
                    imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedHidden ||
                    imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisible ||
                    imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisibleWithAutoStart)
                {
                    SendEndOfMeasurement();
                }
                
                // A pending open-REM calibration is reported as failed.
                if(imcMeasurementState == ImcMeasurementState.OpenRemInitiatedHidden ||
                   imcMeasurementState == ImcMeasurementState.OpenRemInitiatedVisible)
                {
                    SendSpecialPoint(SpecialPoint.ipt_ChirpCalibrationEnded, (short)ImcCalibrationResult.Failed);
                }

                imcMeasurementState = ImcMeasurementState.Disconnected;

                // A disconnect during preparation opens the reconnect wizard. The disconnect event
                // is otherwise sent only outside preparation.
                if (PrepareSystemRunning)
                {
                    if (!PrepareSystemWizardRunning)
                    {

                        visibilityRestoreValue = ModuleVisible;
                        ModuleVisible = true;
                        PrepareSystemWizardRunning = true;
                        configurationHandler.LaunchConfigurationWizard(ownerWindowHandle, deviceHandling.FittingMode, ConfigurationAction.Reconnect);
                        return;
                    }
                }
                else
                    SendConfigurationEvent(ConfigurationStatus.FreeFitNotConnected);
            }

            if (connectionState == ConnectionState.Connected)
            {
                // Starts the measurement that AsyncExecuteCommand deferred, using the same
                // buttonConfig.
                if (imcMeasurementState == ImcMeasurementState.MeasurementInititated)
                {

                    if (buttonConfig != null)
                    {
                        if(buttonConfig is ReurButtonConfig)
                            SetAppliedReugToMeasured();
                        imcMeasurementState = ImcMeasurementState.MeasurementRunning;
                        List<IButtonConfig> buttonConfigList = new List<IButtonConfig>();

                        buttonConfigList.Add(buttonConfig);

                        playerControl.Play(BriteMex.SoundUtility.PlayState.StartCalibration,
                                       buttonConfigList,
                                       new MeasurementProperties(configuration.RemMeasurementSettings.FittingDetails.FittingMode) { RepeatPlaying = imcMeasurementMode == ImcMeasurementMode.FreeRunningSTASS });
                    }
                }

                // Resumes a deferred tube calibration with the options encoded in the state. It
                // runs synchronously on this thread rather than through SyncObject.
                if (imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisible ||
                    imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisibleWithAutoStart ||
                    imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedHidden)
                {
                    bool visible = imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisible ||
                        imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisibleWithAutoStart;
                    bool autostart = imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedHidden ||
                        imcMeasurementState == ImcMeasurementState.ProbeTubeCalibationInitiatedVisibleWithAutoStart;

                    imcMeasurementState = ImcMeasurementState.ProbeTubeCalibationRunning;
                    StartTubeCalibration(visible, autostart);
                }

                // Resumes a deferred open-REM calibration and sends end of measurement straight
                // after starting it.
                if (imcMeasurementState == ImcMeasurementState.OpenRemInitiatedVisible ||
                    imcMeasurementState == ImcMeasurementState.OpenRemInitiatedHidden)
                {
                    bool visible = (imcMeasurementState == ImcMeasurementState.OpenRemInitiatedVisible);

                    imcMeasurementState = ImcMeasurementState.OpenRemRunning;
                    StartChirpCalibration(visible);
                    SendEndOfMeasurement();
                }
            }
        }

        /// <summary>
        /// Switches the applied REUG to measured before a REUR measurement. The value is read back
        /// because the assignment may not take effect, and in that case only a trace line is
        /// written.
        /// </summary>
        void SetAppliedReugToMeasured()
        {
            if(configuration.RemMeasurementSettings.FittingDetails.AppliedReur.AppliedReur != BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Measured)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("IMC: Setting Applied REUG to Measured");
                configuration.RemMeasurementSettings.FittingDetails.AppliedReur = new AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Measured);
                if (configuration.RemMeasurementSettings.FittingDetails.AppliedReur.AppliedReur != BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Measured)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("IMC: Setting Applied REUG to Measured cancelled by user");
                }
            }
        }

        /// <summary>
        /// The firmware wizard is offered only while the client is preparing the system.
        /// </summary>
        public void NewFreeFitFirmwareAvailable(BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.NewFWAvailableEventArgs firmwareInfo)
        {
            if (PrepareSystemRunning)
                configurationHandler.LaunchFreeFitFirmwareUpgradeWizard(ownerWindowHandle, firmwareInfo);
        }

        /// <summary>
        /// With sendingLiveData the curve comes from the live record, otherwise from the stored
        /// entry at the current curve index. Extended mode queues one ImcCurve, and legacy mode
        /// queues a point list followed by end of sweep.
        /// </summary>
        void SendMeasurementData(bool sendingLiveData)
        {
            if (imcMeasurementMode == ImcMeasurementMode.NotImcInitiated)
                return;

            List<TIGPoint> pointList = new List<TIGPoint>();
            CurveIo curveLeftIo = null;
            CurveIo curveRightIo = null;

            Curve leftInsertionGain = null;
            Curve rightInsertionGain = null;
            

            Dictionary<Percentile, Curve> percentileLeft = null;
            Dictionary<Percentile, Curve> percentileRight = null;

            if (!sendingLiveData)
            {
                string logtext = string.Format("IMC: SendMeasurementData TIGCurveType: {0}, CurveIndex: {1}", imcMeasurementSettings.TIGCurveTypeCode.ToString(), imcMeasurementSettings.CurveIndex.ToString());
                BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo(logtext);
            }

            TestType test = Helpers.TM2Test(CurveType2TM(imcMeasurementSettings.TIGCurveTypeCode));
            // Compensated curves need a stored REUG. aided decides whether an insertion gain curve
            // is produced.
            bool compensated = IsReirCompensated(imcMeasurementSettings.TIGCurveTypeCode);
            bool aided = IsRearGain(imcMeasurementSettings.TIGCurveTypeCode) || IsRearSpl(imcMeasurementSettings.TIGCurveTypeCode);

            if(IncludesLeft(imcMeasurementSettings.TIGCurveTypeCode))
                curveLeftIo = GetCurveIoOneEar(Ear.Left, sendingLiveData, test, compensated, aided, imcMeasurementSettings.CurveIndex,
                                             ref leftInsertionGain, ref percentileLeft);

            if (IncludesRight(imcMeasurementSettings.TIGCurveTypeCode))
                curveRightIo = GetCurveIoOneEar(Ear.Right, sendingLiveData, test, compensated, aided, imcMeasurementSettings.CurveIndex, 
                                                ref rightInsertionGain, ref percentileRight);

            // Both ears empty means nothing is sent, not even end of sweep.
            if (curveLeftIo == null && curveRightIo == null)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteError("IMC: No REAR Uncompensated data available");
                return;
            }

            if (ExtendedMode)
            {
                TIGPointEx<ImcCurve> point = new TIGPointEx<ImcCurve>();
                point.Freq = unchecked((short)-32767);
                point.Input = (short)TIGCmdNo.tocs_NewFFTData;

                // Final data of regular measurements is tagged MeasuredData, and everything else
                // is tagged as module coordinates.
                point.Data = CreateImcCurveFromCurveIo(curveLeftIo, curveRightIo, leftInsertionGain, rightInsertionGain, percentileLeft, percentileRight,
                                                       imcMeasurementMode == ImcMeasurementMode.RegularLTASS ? CurveDataType.MeasuredData : CurveDataType.MeasuredInModuleCoordinates);

                sendData.QueueData(point);
            }
            else
            {


                pointList = CreatePointListFromCurveIo(curveLeftIo, curveRightIo);
                // Legacy final curves are also written to the trace. Live frames are not.
                SendCurveData(pointList, !sendingLiveData);

            }
        }

        /// <summary>
        /// Channel layout: with both ears, 0 and 1 are left input and output and 2 and 3 are right
        /// input and output; with one ear there are only two channels. Resolution is taken from the
        /// left curve when present. A missing input or output becomes the marker value at each
        /// point.
        /// </summary>
        ImcCurve CreateImcCurveFromCurveIo(CurveIo leftCurveIo, CurveIo rightCurveIo, Curve leftInsertionGain, Curve rightInsertionGain,
                                                       Dictionary<Percentile, Curve>percentileLeft, Dictionary<Percentile, Curve>percentileRight,
                                                       CurveDataType curveDataType)
        {
            ImcCurve curve = null;
            int curveLengthCorrection = 0;

            if (leftCurveIo == null && rightCurveIo == null)
                return null;

            // allocate curve data
            if (leftCurveIo != null && rightCurveIo != null)
                curve = new ImcCurve(curveDataType, DataContent.MeasuredData, ActionSide.Both, 4, ConvertCurveResolution(leftCurveIo.Resolution), unchecked((short)-32767));
            else
                curve = new ImcCurve(curveDataType, DataContent.MeasuredData, leftCurveIo != null ? ActionSide.Left : ActionSide.Right, 2, ConvertCurveResolution(leftCurveIo != null ? leftCurveIo.Resolution : rightCurveIo.Resolution), unchecked((short)-32767));

            if (leftCurveIo != null)
            {
                // The loop length comes from Input, or from Output when Input is missing, so the
                // curve with the data sets the length.
                var length = leftCurveIo.Input != null ? leftCurveIo.Input.cB.Length : leftCurveIo.Output.cB.Length;
                for (int j = 0; j < length; j++)
                {
                    curve[curveLengthCorrection][j] = leftCurveIo.Input != null ? (short)leftCurveIo.Input.cB.FftPoints[j] : unchecked((short)-32767);
                    curve[curveLengthCorrection + 1][j] = leftCurveIo.Output != null ? (short)leftCurveIo.Output.cB.FftPoints[j] : unchecked((short)-32767);

                    if (leftInsertionGain != null)
                        curve.InsertionGainLeft[j] = (short)leftInsertionGain.cB[j];

                    if (percentileLeft != null)
                    {
                        curve.PercentileLeft[Percentile.P95][j] = (short)percentileLeft[Percentile.P95].cB[j];
                        curve.PercentileLeft[Percentile.P05][j] = (short)percentileLeft[Percentile.P05].cB[j];
                    }

                    if (percentileRight != null)
                    {
                        curve.PercentileRight[Percentile.P95][j] = (short)percentileRight[Percentile.P95].cB[j];
                        curve.PercentileRight[Percentile.P05][j] = (short)percentileRight[Percentile.P05].cB[j];
                    }
                }

                // Moves the write position so the right ear's channels follow the left ear's.
                curveLengthCorrection += 2;
            }
            if (rightCurveIo != null)
            {
                var length = rightCurveIo.Input != null ? rightCurveIo.Input.cB.Length : rightCurveIo.Output.cB.Length;
                for (int i = 0; i < length; i++)
                {
                    curve[curveLengthCorrection][i] = rightCurveIo.Input != null ? (short)rightCurveIo.Input.cB.FftPoints[i] : unchecked((short)-32767);
                    curve[curveLengthCorrection + 1][i] = rightCurveIo.Output != null ? (short)rightCurveIo.Output.cB.FftPoints[i] : unchecked((short)-32767);
                    if (rightInsertionGain != null)
                        curve.InsertionGainRight[i] = (short)rightInsertionGain.cB[i];
                }
            }
            return curve;
        }

        /// <summary>
        /// Left-ear points come first, then right-ear points. A point is dropped only when both its
        /// input and output equal the marker. Returns null when no point survives, so SendCurveData
        /// sends nothing.
        /// </summary>
        List<TIGPoint> CreatePointListFromCurveIo(CurveIo curveIoLeft, CurveIo curveIoRight)
        {
            List<TIGPoint> pointList = new List<TIGPoint>();
            bool curveEmpty = true;

            if (curveIoLeft == null && curveIoRight == null)
                return null;

            if (curveIoLeft != null)
            {
                // The loop length is taken from Input, or from Output when Input is absent.
                for (int i = 0; i < (curveIoLeft.Input != null ? curveIoLeft.Input : curveIoLeft.Output).cB.Length; i++)
                {
                    int inputValue = curveIoLeft.Input != null ? curveIoLeft.Input.cB[i] : unchecked((short)-32767);
                    int outputValue = curveIoLeft.Output != null ? curveIoLeft.Output.cB[i] : unchecked((short)-32767);

                    if (inputValue != unchecked((short)-32767) || outputValue != unchecked((short)-32767))
                    {
                        TIGPoint point = new TIGPoint();
                        // Frequencies come from the index and the resolution of the curve that set
                        // the loop length.
                        point.Freq = GetFrequency(i, (curveIoLeft.Input != null ? curveIoLeft.Input : curveIoLeft.Output).Resolution);
                        point.Input = (short)inputValue;
                        point.Output = (short)outputValue;
                        pointList.Add(point);
                        curveEmpty = false;
                    }
                }
            }

            if (curveIoRight != null)
            {
                for (int i = 0; i < (curveIoRight.Input != null ? curveIoRight.Input : curveIoRight.Output).cB.Length; i++)
                {
                    int inputValue = curveIoRight.Input != null ? curveIoRight.Input.cB[i] : unchecked((short)-32767);
                    int outputValue = curveIoRight.Output != null ? curveIoRight.Output.cB[i] : unchecked((short)-32767);

                    if (inputValue != unchecked((short)-32767) || outputValue != unchecked((short)-32767))
                    {
                        TIGPoint point = new TIGPoint();
                        point.Freq = GetFrequency(i, (curveIoRight.Input != null ? curveIoRight.Input : curveIoRight.Output).Resolution);
                        point.Input = (short)inputValue;
                        point.Output = (short)outputValue;
                        pointList.Add(point);
                        curveEmpty = false;
                    }
                }
            }

            if (!curveEmpty)
                return pointList;
            return null;
        }


        /// <summary>
        /// Recd types build their curve from Recd records. A compensated curve with no stored REUG
        /// for the ear returns null, and otherwise the live or stored entry is converted.
        /// </summary>
        CurveIo GetCurveIoOneEar(Ear ear, bool sendingLiveData, TestType testType, bool compensated, bool aided, int storageIndex,
                                                  ref Curve insertionGain, ref Dictionary<Percentile, Curve> percentile)
        {
            CurveIo curveIo = null;

            RecordEntry recordEntryUnaided = storage[ear].Record[TestType.Reur].GetValueOrNull((int)ButtonIndex.RealEar);
            if (IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode))
            {
                curveIo = GetRecdCurveIoOneEar(sendingLiveData, false, ear);
            }
            else if (IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode))
            {
                curveIo = GetRecdCurveIoOneEar(sendingLiveData, true, ear);
            }
            else if (compensated && recordEntryUnaided == null)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteError(string.Format("IMC: No REUG data for {0} ear available to calculate REIR", ear.ToString()));
            }
            else
            {
                RecordEntry recordEntry = sendingLiveData ? storage[ear].Record[TestType.LiveData][0] : storage[ear].Record[testType].GetValueOrNull(storageIndex);
                curveIo = GetIoCurve(recordEntry, recordEntryUnaided, compensated, aided, ref insertionGain, ref percentile);
            }
            return curveIo;


        }

        /// <summary>
        /// Input is the coupler half and output is the real-ear half. For live real-ear data the
        /// coupler half is MeasuredCouplerCurve and the real-ear half is the live entry. For live
        /// coupler data the coupler half is the live entry and the real-ear half is the stored Recd
        /// entry. Final data uses both stored Recd entries.
        /// </summary>
        CurveIo GetRecdCurveIoOneEar(bool sendingLiveData, bool liveIsRealEar, Ear ear)
        {
            Curve realEarCurve = null;
            Curve couplerCurve = null;

            if (sendingLiveData)
            {
                if (liveIsRealEar)
                {
                    couplerCurve = storage[ear].Record.MeasuredCouplerCurve;
                }
                else
                {
                    RecordEntry recordEntry = storage[ear].Record[TestType.LiveData][0];
                    couplerCurve = recordEntry != null ? recordEntry.Measurement[StorageCurveType.BeforeSmoothing] : null;
                }
            }
            else
            {
                RecordEntry recordEntry = storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.Coupler);
                couplerCurve = recordEntry != null ? recordEntry.Measurement[StorageCurveType.BeforeSmoothing] : null;
            }

            if (sendingLiveData && liveIsRealEar)
            {
                RecordEntry recordEntry = storage[ear].Record[TestType.LiveData][0];
                realEarCurve = recordEntry != null ? recordEntry.Measurement[StorageCurveType.BeforeSmoothing] : null;
            }
            else
            {
                RecordEntry recordEntry = storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.RealEar);
                realEarCurve = recordEntry != null ? recordEntry.Measurement[StorageCurveType.BeforeSmoothing] : null;
            }

            return GetRecdCurveIo(realEarCurve, couplerCurve);
        }

        /// <summary>
        /// Each half present is reduced from 161 points to the 21-point layout, so the result is
        /// always 21-point. Returns null only when both halves are missing.
        /// </summary>
        CurveIo GetRecdCurveIo(Curve realEarCurve, Curve couplerCurve)
        {
            CurveIo curveIo = null;

            if (couplerCurve != null || realEarCurve != null)
            {
                curveIo = new CurveIo(CurveTypes.Resolution.r21BarkReferenceData);

                if (couplerCurve != null)
                {
                    Curve couplerCurveR21 = new Curve(CurveTypes.Resolution.r21BarkReferenceData);

                    CurveHelpers.CastR161CurveToR21Curve(couplerCurve.cB.FftPoints, couplerCurveR21.cB.FftPoints);
                    curveIo.Input = couplerCurveR21;
                }
                else
                    curveIo.Input = null;

                if (realEarCurve != null)
                {
                    Curve realEarCurveR21 = new Curve(CurveTypes.Resolution.r21BarkReferenceData);

                    CurveHelpers.CastR161CurveToR21Curve(realEarCurve.cB.FftPoints, realEarCurveR21.cB.FftPoints);
                    curveIo.Output = realEarCurveR21;
                }
                else
                    curveIo.Output = null;
            }
            return curveIo;
        }

        /// <summary>
        /// A null or empty list sends nothing, including no end of sweep. Otherwise every point is
        /// queued before the end-of-sweep marker.
        /// </summary>
        void SendCurveData(List<TIGPoint> pointList, bool logCurveData)
        {
            if (pointList != null)
            {
                if (pointList.Count > 0)
                {
                    foreach (TIGPoint point in pointList)
                    {
                        sendData.QueueData(point);
                    }
                    if (logCurveData)
                        LogCurveData(pointList);
                    SendEndOfSweep();
                }
            }
        }

        /// <summary>
        /// Output is the raw curve before smoothing. Input subtracts the MicSys curve, and for
        /// compensated curves the unaided MicSys curve as well. For example, raw 700 with MicSys
        /// 200 gives 500, and with an unaided MicSys of 150 it gives 350. Values pass through
        /// short, so results outside its range wrap.
        /// </summary>
        CurveIo GetIoCurve(RecordEntry recordEntry, RecordEntry recordEntryUnaided, bool compensated, bool aided,
                           ref Curve insertionGain, ref Dictionary<Percentile, Curve> percentile)
        {
            if (recordEntry == null)
                return null;

            CurveIo curveIo = new CurveIo(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].Resolution);

            // Insertion gain is produced only for aided curves with an unaided entry, as aided
            // MicSys minus unaided MicSys.
            if (recordEntryUnaided != null && aided)
                insertionGain = new Curve(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].Resolution);

            // Percentiles are always allocated and returned, even for points that are skipped.
            percentile = new Dictionary<Percentile, Curve>();
            percentile.Add(Percentile.P95, new Curve(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].Resolution));
            percentile.Add(Percentile.P05, new Curve(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].Resolution));

            for (int j = 0; j < recordEntry.Measurement[StorageCurveType.BeforeSmoothing].cB.Length; j++)
            {
                // Points holding the marker are skipped and keep whatever the new CurveIo holds
                // there.
                if (recordEntry.Measurement[StorageCurveType.BeforeSmoothing].cB[j] != unchecked((short)-32767))
                {
                    curveIo.Output.cB[j] = (int)(short)recordEntry.Measurement[StorageCurveType.BeforeSmoothing].cB[j];

                    if (compensated && recordEntryUnaided != null)
                        curveIo.Input.cB[j] = (int)(short)(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].cB[j] - recordEntry.Measurement[StorageCurveType.MicSys].cB[j] - recordEntryUnaided.Measurement[StorageCurveType.MicSys].cB[j]);
                    else
                        curveIo.Input.cB[j] = (int)(short)(recordEntry.Measurement[StorageCurveType.BeforeSmoothing].cB[j] - recordEntry.Measurement[StorageCurveType.MicSys].cB[j]);

                    if (insertionGain != null)
                        insertionGain.cB[j] = recordEntry.Measurement[StorageCurveType.MicSys].cB[j] - recordEntryUnaided.Measurement[StorageCurveType.MicSys].cB[j];

                    percentile[Percentile.P95].cB[j] = (int)(short)recordEntry.Measurement[StorageCurveType.Percentile95].cB[j];
                    percentile[Percentile.P05].cB[j] = (int)(short)recordEntry.Measurement[StorageCurveType.Percentile05].cB[j];
                }
            }

            return curveIo;
        }

        /// <summary>
        /// Builds one trace line with points written as [Freq,Output,Input] and separated by
        /// commas.
        /// </summary>
        void LogCurveData(List<TIGPoint> pointList)
        {
            StringBuilder log = null;
            bool first = false;
            log = new StringBuilder();
            log.Append("IMC: Queue curve [Freq,Output,Input]: ");
            foreach (TIGPoint point in pointList)
            {
                if (first)
                    log.Append(", ");
                first = true;
                log.Append(string.Format("[{0},{1},{2}]", point.Freq.ToString(), point.Output.ToString(), point.Input.ToString()));
            }
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(log.ToString());
        }

        /// <summary>
        /// Sent only for IMC-initiated work, after each legacy curve.
        /// </summary>
        void SendEndOfSweep()
        {
            if (imcMeasurementMode == ImcMeasurementMode.NotImcInitiated)
                return;

            SendSpecialPoint(SpecialPoint.ipt_EndOfSweep, 2);
        }

        /// <summary>
        /// A pending error set through SetPreMeasurementEndedErrorEvent is sent first and then
        /// cleared, even when no IMC measurement is active. Free-running measurements in extended
        /// mode use a different end value.
        /// </summary>
        void SendEndOfMeasurement()
        {
            if (_preMeasurementEndedErrorInformation != null)
            {
                SendErrorEvent(_preMeasurementEndedErrorInformation.ErrorCode, _preMeasurementEndedErrorInformation.ErrorDescription);
                _preMeasurementEndedErrorInformation = null;
            }

            switch (imcMeasurementMode)
            {
                case ImcMeasurementMode.NotImcInitiated:
                    return;

                case ImcMeasurementMode.RegularLTASS:
                case ImcMeasurementMode.ProbeTubeCalibration:
                case ImcMeasurementMode.Recd:
                    SendSpecialPoint(SpecialPoint.ipt_EndOfMeasurement, 1);
                    break;

                case ImcMeasurementMode.FreeRunningSTASS:
                    if (ExtendedMode)
                        SendSpecialPoint(SpecialPoint.ipt_EndOfMeasurement, 3);
                    else
                        SendSpecialPoint(SpecialPoint.ipt_EndOfMeasurement, 1);
                    break;
            }
        }

        /// <summary>
        /// Special points carry the marker in Freq, the category in Input and the value in Output.
        /// </summary>
        void SendSpecialPoint(SpecialPoint pointCategory, short pointValue)
        {
            TIGPoint point = new TIGPoint();
            point.Freq = unchecked((short)-32767);
            point.Input = (short)pointCategory;
            point.Output = pointValue;

            string log = string.Format("IMC: Queue Specialpoint - Freq={0}, Input={1}, Output={2}", point.Freq.ToString(), pointCategory.ToString(), point.Output.ToString());
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(log);

            sendData.QueueData(point);
        }

        /// <summary>
        /// Returns null outside regular and Recd modes, and also for curve types that include
        /// neither ear.
        /// </summary>
        protected ImcCurve GetLiveData()
        {
            ImcCurve data = null;

            if (imcMeasurementMode != ImcMeasurementMode.RegularLTASS && imcMeasurementMode != ImcMeasurementMode.Recd)
                return null;

            if (IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode) || IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode))
            {
                if (IncludesLeft(imcMeasurementSettings.TIGCurveTypeCode) && IncludesRight(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(GetUnaveragedRecdCurveIo(Ear.Left), GetUnaveragedRecdCurveIo(Ear.Right), null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
                else if (IncludesLeft(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(GetUnaveragedRecdCurveIo(Ear.Left), null, null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
                else if (IncludesRight(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(null, GetUnaveragedRecdCurveIo(Ear.Right), null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
            }
            else
            {
                if (IncludesLeft(imcMeasurementSettings.TIGCurveTypeCode) && IncludesRight(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(GetUnaveragedCurveIo(Ear.Left), GetUnaveragedCurveIo(Ear.Right), null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
                else if (IncludesLeft(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(GetUnaveragedCurveIo(Ear.Left), null, null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
                else if (IncludesRight(imcMeasurementSettings.TIGCurveTypeCode))
                    data = CreateImcCurveFromCurveIo(null, GetUnaveragedCurveIo(Ear.Right), null, null, null, null, CurveDataType.MeasuredInModuleCoordinates);
            }

            return data;
        }

        /// <summary>
        /// Mic1 is the input and Mic2 the output. The resolution is the session's CurveResolution,
        /// which Recd starts change.
        /// </summary>
        CurveIo GetUnaveragedCurveIo(Ear ear)
        {
            return new CurveIo(CurveResolution)
            {
                Input = storage[ear].Record.LiveMeasurementData[MicIndex.Mic1],
                Output = storage[ear].Record.LiveMeasurementData[MicIndex.Mic2],
            };
        }

        /// <summary>
        /// Like GetRecdCurveIoOneEar for live data, but the live half comes from Mic2 of the
        /// unaveraged live measurement.
        /// </summary>
        CurveIo GetUnaveragedRecdCurveIo(Ear ear)
        {
            Curve realEarCurve = null;
            Curve couplerCurve = null;

            bool liveIsRealEar = IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode);
            if (liveIsRealEar)
                couplerCurve = storage[ear].Record.MeasuredCouplerCurve;
            else
                couplerCurve = storage[ear].Record.LiveMeasurementData[MicIndex.Mic2];

            if (liveIsRealEar)
                realEarCurve = storage[ear].Record.LiveMeasurementData[MicIndex.Mic2];
            else
            {
                RecordEntry recordEntry = storage[ear].Record[TestType.Recd].GetValueOrNull((int)ButtonIndex.RealEar);
                realEarCurve = recordEntry != null ? recordEntry.Measurement[StorageCurveType.BeforeSmoothing] : null;
            }

            return GetRecdCurveIo(realEarCurve, couplerCurve);

        }

        /// <summary>
        /// Starts from the persisted configuration and changes only through SetStimulusCorrection.
        /// </summary>
        Types.StimulusCorrection stimulusCorrection;
        public Types.StimulusCorrection StimulusCorrection { get { return stimulusCorrection; } }

        /// <summary>
        /// Off is never stored, so a request for Off returns the current value. Another value is
        /// stored only when both ears either already use it or are Off. For example, a left ear
        /// stored with a different correction keeps the old value.
        /// </summary>
        Types.StimulusCorrection SetStimulusCorrection(Types.StimulusCorrection stimulusCorrection)
        {
            if (stimulusCorrection != Types.StimulusCorrection.Off)
            {
                if (AllowedToSetStimulusCorrection(Ear.Left, storage, stimulusCorrection) && AllowedToSetStimulusCorrection(Ear.Right, storage, stimulusCorrection))
                {
                    this.stimulusCorrection = stimulusCorrection;
                }
            }
            return this.stimulusCorrection;
        }

        /// <summary>
        /// An ear allows the change when its stored correction matches the request or is Off.
        /// </summary>
        bool AllowedToSetStimulusCorrection(Ear ear, Storage storage, Types.StimulusCorrection stimulusCorrection)
        {
            if ((storage[ear].Record.StimulusCorrection == stimulusCorrection) ||
                storage[ear].Record.StimulusCorrection == Types.StimulusCorrection.Off)
                return true;
            return false;
        }


        /// <summary>
        /// Averaging window for short-term measurements. Free-running starts set it from lParam and
        /// Recd starts set it to 10.
        /// </summary>
        int stassAverageWindow = 1;
        public int StassAverageWindow { get { return stassAverageWindow; } private set { stassAverageWindow = value; } }
        /// <summary>
        /// Starts at 21-point data. It changes through tocs_SetCurveResolution and Recd starts.
        /// </summary>
        CurveTypes.Resolution curveResolution = CurveTypes.Resolution.r21BarkReferenceData;
        public CurveTypes.Resolution CurveResolution { get { return curveResolution; } set { curveResolution = value; } }

        public bool ApplyVocalEffort
        {
            get { return imcMeasurementSettings.ApplyVocalEffort; }
        }

        /// <summary>
        /// One-shot error delivered and cleared by the next SendEndOfMeasurement.
        /// </summary>
        ErrorInformation _preMeasurementEndedErrorInformation; 
        public void SetPreMeasurementEndedErrorEvent(ErrorInformation errorInformation)
        {
            _preMeasurementEndedErrorInformation = errorInformation;
        }

        /// <summary>
        /// In legacy mode nothing is queued and false is returned. Otherwise the error is recorded
        /// and queued unless a preparation is running. The return value is true only when the
        /// module is hidden.
        /// </summary>
        public virtual bool SendErrorEvent(ErrorCode errorCode, string errorMessage)
        {
            if (!ExtendedMode)
                return false;

            if (!PrepareSystemRunning)
            {

                SetLastReturnInfo(ReturnCode.InterfaceException, errorMessage);

                TIGPointEx<ErrorInfo> point = new TIGPointEx<ErrorInfo>();
                point.Freq = unchecked((short)-32767);
                // The error record is tagged with the tocs_IsDeviceReady command id in Input.
                point.Input = (short)TIGCmdNo.tocs_IsDeviceReady;
                point.Data.ErrorCode = errorCode;
                point.Data.ImcString.SetString(errorMessage, EncodingCode.UTF8);

                string logtext = string.Format("IMC: Queue ErrorEvent - ErrorCode={0}, ErrorMessage={1}", errorCode, errorMessage);
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(logtext);

                sendData.QueueData(point);
            }

            if (ModuleVisible)
                return false;
            else
                return true;
        }

        string LastErrorMessage { get; set; }

        ReturnCode LastReturnCode { get; set; }

        /// <summary>
        /// Always returns Error so callers can return it directly. A null description is stored as
        /// empty, which makes tocs_GetErrorMessage succeed.
        /// </summary>
        protected TOCResult SetLastReturnInfo(ReturnCode returnCode, string description = null)
        {
            LastReturnCode = returnCode;

            if (description == null)
                LastErrorMessage = string.Empty;
            else
                LastErrorMessage = description;

            return TOCResult.Error;
        }

        /// <summary>
        /// Sent only in extended mode and outside preparation.
        /// </summary>
        protected void SendConfigurationEvent(ConfigurationStatus configurationStatus)
        {
            if (!ExtendedMode)
                return;

            if (PrepareSystemRunning)
                return;

            SendSpecialPoint(SpecialPoint.ipt_Configuration, (short)configurationStatus);
        }

        /// <summary>
        /// Clears the wizard flag first so PrepareSystemEnded is not blocked by it.
        /// </summary>
        public void ConfigurationWizardClosed()
        {
            PrepareSystemWizardRunning = false;
            PrepareSystemEnded();
        }

        /// <summary>
        /// Does nothing unless a preparation is running. The finally block clears the running flag
        /// on every path, including the early legacy return, which sends no report and keeps the
        /// module's visibility. In extended mode the status is checked again, sent, and the saved
        /// visibility restored.
        /// </summary>
        public void PrepareSystemEnded()
        {
            if (!PrepareSystemRunning)
                return;

            try
            {
                ConfigurationStatus configurationStatus = ConfigurationStatus.Ok;
                if (!ExtendedMode)
                    return;

                configurationStatus = ConfigurationStatus.Ok;

                if (deviceHandling.FittingMode == FittingMode.RealEar)
                    configurationStatus = IsSystemReadyForRealEar();
                else
                    configurationStatus = IsSystemReadyForCoupler();

                SendSpecialPoint(SpecialPoint.ipt_PrepareSystemEnded, (short)configurationStatus);
                ModuleVisible = visibilityRestoreValue;
            }
            finally
            {
                PrepareSystemRunning = false;
            }
        }

        /// <summary>
        /// Forwards an external event as a special point in extended mode only.
        /// </summary>
        public void SendExternalEvent(ExternalEvent externalEvent)
        {
            if (!ExtendedMode)
                return;
            SendSpecialPoint(SpecialPoint.ipt_ExternalEvent, (short)externalEvent);
        }

        #region ISynchronizeInvoke Members

        /// <summary>
        /// Marshalling target for asynchronous starts and heartbeats. It must be assigned before
        /// those paths run.
        /// </summary>
        ISynchronizeInvoke syncObject;

        public ISynchronizeInvoke SyncObject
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

        #endregion

    
        /// <summary>
        /// Ok and FreeFitNotConnected always pass, because a start can connect by itself.
        /// Missing-hardware and calibration statuses pass only for Recd curve types. Warning
        /// statuses pass, and any other status fails.
        /// </summary>
        bool IsAcceptable(ConfigurationStatus configStatus, TIGCurveTypeCode curveType)
        {
            switch (configStatus)
            {
                case ConfigurationStatus.Ok:
                case ConfigurationStatus.FreeFitNotConnected:
                    return true;

                case ConfigurationStatus.MeasurementHitBoxNotConnected:
                case ConfigurationStatus.MeasurementMicCalibrationBackupMissing:
                    if (IsRecdRealEar(curveType) || IsRecdCoupler(curveType))
                        return true;
                    break;
                case ConfigurationStatus.MeasurementSpeakerCalibrationExpired:
                    if (IsRecdRealEar(curveType) || IsRecdCoupler(curveType))
                        return true;
                    break;

                case ConfigurationStatus.MeasurementSpeakerCalibrationVerificationWarning:
                    return true;

                case ConfigurationStatus.MeasurementProbeCalibrationBackupResetted:
                    return true;

                case ConfigurationStatus.MeasurementProbeRefMicVerificationNeeded:
                    return true;

                case ConfigurationStatus.CheckCouplerWarningDiff0:
                    return true;

                case ConfigurationStatus.CheckCouplerWarningDiff1:
                    return true;

                case ConfigurationStatus.CheckCouplerWarningDiff2:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// lic and ric count as single ears. Types that are neither single ear nor binaural give
        /// Undefined.
        /// </summary>
        EarStates CurveType2Ear(TIGCurveTypeCode curveType)
        {
            if (IsLeft(curveType))
                return EarStates.Left;
            else if (IsRight(curveType))
                return EarStates.Right;
            else if (IsBinaural(curveType))
                return EarStates.Binaural;
            else
                return EarStates.Undefined;
        }

        /// <summary>
        /// Curve types matching none of the groups, lic and ric among them, fall back to Reur.
        /// </summary>
        TestModality CurveType2TM(TIGCurveTypeCode curveType)
        {
            if (IsReur(curveType))
                return TestModality.Reur;
            else if (IsReor(curveType))
                return TestModality.Reor;
            else if (IsRearGain(curveType) || IsReirCompensated(curveType) || IsReirUncompensated(curveType) || IsRearSpl(curveType) || IsMpo(curveType))
                return TestModality.ReIR;
            else if (IsRecdRealEar(curveType) || IsRecdCoupler(curveType))
                return TestModality.Recd;

            return TestModality.Reur;
        }

        /// <summary>
        /// Insertion-type curves also need a stored REUG for every ear they include. Recd types are
        /// valid only while the module is hidden. lic, ric and unknown types are never valid here.
        /// </summary>
        bool IsValidMeasurement(TIGCurveTypeCode curveType)
        {
            short availableTestTypesMask = GetAvailableTestTypesMask();
            switch (curveType)
            {
                case TIGCurveTypeCode.lreir:
                case TIGCurveTypeCode.rreir:
                case TIGCurveTypeCode.lreir2:
                case TIGCurveTypeCode.rreir2:
                case TIGCurveTypeCode.breir:
                case TIGCurveTypeCode.breir2:
                    return (IsReugAvailable(curveType) && (availableTestTypesMask & (short)AvailableTestTypes.Insertion) == (short)AvailableTestTypes.Insertion);

                case TIGCurveTypeCode.lreur:
                case TIGCurveTypeCode.rreur:
                case TIGCurveTypeCode.brreur:
                    return ((availableTestTypesMask & (short)AvailableTestTypes.Reur) == (short)AvailableTestTypes.Reur);

                case TIGCurveTypeCode.lihg:
                case TIGCurveTypeCode.rihg:
                case TIGCurveTypeCode.lrec:
                case TIGCurveTypeCode.rrec:
                case TIGCurveTypeCode.brec:
                case TIGCurveTypeCode.brihg:
                    return (availableTestTypesMask & (short)AvailableTestTypes.Insertion) == (short)AvailableTestTypes.Insertion;

                case TIGCurveTypeCode.lmpo:
                case TIGCurveTypeCode.rmpo:
                case TIGCurveTypeCode.brmpo:
                    return (availableTestTypesMask & (short)AvailableTestTypes.MPO) == (short)AvailableTestTypes.MPO;

                case TIGCurveTypeCode.lreor:
                case TIGCurveTypeCode.rreor:
                case TIGCurveTypeCode.brreor:
                    return (availableTestTypesMask & (short)AvailableTestTypes.Reor) == (short)AvailableTestTypes.Reor;

                case TIGCurveTypeCode.lrecdRealEar:
                case TIGCurveTypeCode.rrecdRealEar:
                case TIGCurveTypeCode.binRecdRealEar:
                case TIGCurveTypeCode.lrecdCoupler:
                case TIGCurveTypeCode.rrecdCoupler:
                case TIGCurveTypeCode.binRecdCoupler:
                    return (moduleVisible == false && (availableTestTypesMask & (short)AvailableTestTypes.Recd) == (short)AvailableTestTypes.Recd);

                default:
                    return false;
            }
        }

        /// <summary>
        /// A binaural type needs REUG records for both ears.
        /// </summary>
        bool IsReugAvailable(TIGCurveTypeCode curveType)
        {
            RecordEntry leftRecord = null;
            RecordEntry rightRecord = null;

            if (IncludesLeft(curveType))
                leftRecord = storage[Ear.Left].Record[TestType.Reur].GetValueOrNull((int)ButtonIndex.RealEar);

            if (IncludesRight(curveType))
                rightRecord = storage[Ear.Right].Record[TestType.Reur].GetValueOrNull((int)ButtonIndex.RealEar);

            if (IncludesLeft(curveType) && leftRecord == null)
                return false;

            if (IncludesRight(curveType) && rightRecord == null)
                return false;
            return true;
        }

        /// <summary>
        /// Only gain and uncompensated REIR curves switch to the uncompensated view. Every type not
        /// listed leaves the view unchanged.
        /// </summary>
        ViewMode GetViewMode(TIGCurveTypeCode curveType)
        {
            if (IsReirUncompensated(curveType) || IsRearGain(curveType))
                return ViewMode.Uncompensated;
            else if (IsReirCompensated(curveType))
                return ViewMode.Compensated;
            else if (IsRearSpl(curveType) || IsMpo(curveType))
                return ViewMode.Unchanged;

            return ViewMode.Unchanged;
        }

        protected bool IsReur(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lreur || curveType == TIGCurveTypeCode.rreur || curveType == TIGCurveTypeCode.brreur)
                return true;
            return false;
        }

        protected bool IsReor(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lreor || curveType == TIGCurveTypeCode.rreor || curveType == TIGCurveTypeCode.brreor)
                return true;
            return false;
        }
        public bool IsRecdRealEarMeasurement()
        {
           return IsRecdRealEar(imcMeasurementSettings.TIGCurveTypeCode);
        }

        protected bool IsRecdRealEar(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lrecdRealEar || curveType == TIGCurveTypeCode.rrecdRealEar || curveType == TIGCurveTypeCode.binRecdRealEar)
                return true;
            return false;
        }

        public bool IsRecdCouplerMeasurement()
        {
            return IsRecdCoupler(imcMeasurementSettings.TIGCurveTypeCode);
        }

        protected bool IsRecdCoupler(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lrecdCoupler || curveType == TIGCurveTypeCode.rrecdCoupler || curveType == TIGCurveTypeCode.binRecdCoupler)
                return true;
            return false;
        }

        protected bool IsRearSpl(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lrec || curveType == TIGCurveTypeCode.rrec || curveType == TIGCurveTypeCode.brec)
                return true;
            return false;
        }

        /// <summary>
        /// Static so it can be used without a handler instance.
        /// </summary>
        public static bool IsMpo(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lmpo || curveType == TIGCurveTypeCode.rmpo || curveType == TIGCurveTypeCode.brmpo)
                return true;
            return false;
        }

        protected bool IsReirCompensated(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lreir || curveType == TIGCurveTypeCode.rreir || curveType == TIGCurveTypeCode.breir)
                return true;
            return false;
        }

        bool IsRearGain(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lihg || curveType == TIGCurveTypeCode.rihg || curveType == TIGCurveTypeCode.brihg)
                return true;
            return false;
        }

        protected bool IsReirUncompensated(TIGCurveTypeCode curveType)
        {
            if (curveType == TIGCurveTypeCode.lreir2 || curveType == TIGCurveTypeCode.rreir2 || curveType == TIGCurveTypeCode.breir2)
                return true;
            return false;
        }

        /// <summary>
        /// Unlike IsLeft, this also accepts binaural types, because they carry a left-ear curve.
        /// </summary>
        bool IncludesLeft(TIGCurveTypeCode curveType)
        {
            switch (curveType)
            {
                case TIGCurveTypeCode.lreur:
                case TIGCurveTypeCode.lihg:
                case TIGCurveTypeCode.lreir:
                case TIGCurveTypeCode.lic:
                case TIGCurveTypeCode.lreir2:
                case TIGCurveTypeCode.lrec:
                case TIGCurveTypeCode.brec:
                case TIGCurveTypeCode.brreur:
                case TIGCurveTypeCode.brihg:
                case TIGCurveTypeCode.breir:
                case TIGCurveTypeCode.breir2:
                case TIGCurveTypeCode.lmpo:
                case TIGCurveTypeCode.brmpo:
                case TIGCurveTypeCode.lrecdRealEar:
                case TIGCurveTypeCode.binRecdRealEar:
                case TIGCurveTypeCode.lrecdCoupler:
                case TIGCurveTypeCode.binRecdCoupler:
                case TIGCurveTypeCode.lreor:
                case TIGCurveTypeCode.brreor:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The right-ear counterpart, again accepting binaural types.
        /// </summary>
        bool IncludesRight(TIGCurveTypeCode curveType)
        {
            switch (curveType)
            {
                case TIGCurveTypeCode.rreur:
                case TIGCurveTypeCode.rihg:
                case TIGCurveTypeCode.rreir:
                case TIGCurveTypeCode.ric:
                case TIGCurveTypeCode.rreir2:
                case TIGCurveTypeCode.rrec:
                case TIGCurveTypeCode.brec:
                case TIGCurveTypeCode.brreur:
                case TIGCurveTypeCode.brihg:
                case TIGCurveTypeCode.breir:
                case TIGCurveTypeCode.breir2:
                case TIGCurveTypeCode.rmpo:
                case TIGCurveTypeCode.brmpo:
                case TIGCurveTypeCode.rrecdRealEar:
                case TIGCurveTypeCode.binRecdRealEar:
                case TIGCurveTypeCode.rrecdCoupler:
                case TIGCurveTypeCode.binRecdCoupler:
                case TIGCurveTypeCode.rreor:
                case TIGCurveTypeCode.brreor:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Single-ear left types only. CurveType2Ear relies on this to tell single ears from
        /// binaural.
        /// </summary>
        protected bool IsLeft(TIGCurveTypeCode curveType)
        {

            switch (curveType)
            {
                case TIGCurveTypeCode.lreur:
                case TIGCurveTypeCode.lihg:
                case TIGCurveTypeCode.lreir:
                case TIGCurveTypeCode.lic:
                case TIGCurveTypeCode.lreir2:
                case TIGCurveTypeCode.lrec:
                case TIGCurveTypeCode.lmpo:
                case TIGCurveTypeCode.lrecdRealEar:
                case TIGCurveTypeCode.lrecdCoupler:
                case TIGCurveTypeCode.lreor:
                    return true;

                default:
                    return false;
            }
        }

        protected bool IsRight(TIGCurveTypeCode curveType)
        {

            switch (curveType)
            {
                case TIGCurveTypeCode.rreur:
                case TIGCurveTypeCode.rihg:
                case TIGCurveTypeCode.rreir:
                case TIGCurveTypeCode.ric:
                case TIGCurveTypeCode.rreir2:
                case TIGCurveTypeCode.rrec:
                case TIGCurveTypeCode.rmpo:
                case TIGCurveTypeCode.rrecdRealEar:
                case TIGCurveTypeCode.rrecdCoupler:
                case TIGCurveTypeCode.rreor:
                    return true;

                default:
                    return false;
            }
        }

        protected bool IsBinaural(TIGCurveTypeCode curveType)
        {
            switch (curveType)
            {
                case TIGCurveTypeCode.brec:
                case TIGCurveTypeCode.brreur:
                case TIGCurveTypeCode.brihg:
                case TIGCurveTypeCode.breir:
                case TIGCurveTypeCode.breir2:
                case TIGCurveTypeCode.brmpo:
                case TIGCurveTypeCode.binRecdRealEar:
                case TIGCurveTypeCode.binRecdCoupler:
                case TIGCurveTypeCode.brreor:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Indices are interpreted in the given resolution's table. Unknown resolutions give
        /// frequency 0.
        /// </summary>
        short GetFrequency(int curveIx, CurveTypes.Resolution resolution)
        {
            if (resolution == CurveTypes.Resolution.r21BarkReferenceData)
                return (short)CurveTypes.r21Values[(CurveTypes.R21)curveIx];
            else if (resolution == CurveTypes.Resolution.r161Points)
                return (short)CurveTypes.r161Values[(CurveTypes.R161)curveIx];
            else if (resolution == CurveTypes.Resolution.r11Points)
                return (short)CurveTypes.r11Values[(CurveTypes.R11)curveIx];

            return 0;
        }

        /// <summary>
        /// Any state except Idle, Disconnected and Connecting counts as busy, including initiated
        /// but not yet started work and calibrations.
        /// </summary>
        protected bool IsMeasurementRunning()
        {
            return imcMeasurementState != ImcMeasurementState.Idle && imcMeasurementState != ImcMeasurementState.Disconnected && imcMeasurementState != ImcMeasurementState.Connecting;
        }

        /// <summary>
        /// Writes the object with the library's binary serializer for type T, so the reply format
        /// depends on the generic type given, not on the object's runtime type.
        /// </summary>
        public static byte[] Serialize<T>(T obj, bool logSerializationInfo = true)
        {
            var stream = new MemoryStream();
            new BriteMex.Utility.BinarySerializer(logSerializationInfo).Serialize(stream, obj, typeof(T));
            return stream.ToArray();
        }

        /// <summary>
        /// A null payload makes the MemoryStream constructor throw ArgumentNullException. The
        /// command handler's catch then turns that into an Error result.
        /// </summary>
        public static T DeSerializeObject<T>(byte[] newObject, bool logSerializationInfo = true)
        {
            MemoryStream memoryStream = new MemoryStream(newObject);
            return (T)new BriteMex.Utility.BinarySerializer(logSerializationInfo).Deserialize(memoryStream, typeof(T));
        }

        /// <summary>
        /// Kind of IMC-initiated work. It decides which end-of-measurement value is sent and
        /// whether final data follows a pass.
        /// </summary>
        protected enum ImcMeasurementMode
        {
            NotImcInitiated,
            RegularLTASS,
            FreeRunningSTASS,
            ProbeTubeCalibration,
            Recd,
            // the names the IMC2 handler (487) uses: probe-tube calibration, and a measurement the IMC2 client started (no counterpart)
            Probe = ProbeTubeCalibration,
            Imc2
        }

        /// <summary>
        /// IMC session state. The Initiated values mean the work waits for a connection and record
        /// how it must resume, and the Running values make IsMeasurementRunning true.
        /// </summary>
        private enum ImcMeasurementState
        {
            Disconnected,
            Connecting,
            Idle,
            MeasurementInititated,
            MeasurementRunning,
            ProbeTubeCalibationInitiatedVisible,
            ProbeTubeCalibationInitiatedVisibleWithAutoStart,
            ProbeTubeCalibationInitiatedHidden,
            ProbeTubeCalibationRunning,
            OpenRemInitiatedVisible,
            OpenRemInitiatedHidden,
            OpenRemRunning
        }
    }
}
