/*
 * Adapts a raw Zodiac device to the OAE device interface and runs OAE measurements on it.
 * Connected negotiates the device state, enables blackbox mode, starts mic/pressure streaming and
 * loads the probe calibration before reporting the device as Available. Each measurement start
 * stores an OngoingMeasurement in _ongoing and runs a background task. The task starts streaming
 * through StreamingControl and blocks on SignalFlag objects that the response handlers set from
 * streaming callbacks. Every run brackets its measurement with log-sweep probe fits and finishes
 * in EndOngoingMeasurement. A timer disconnects the device when HeartBeat has not been called for
 * over 65 seconds.
 */
using NorsaVel.Devices.ZodiacRaw.Types;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using NorsaVel.Devices.ZodiacRaw;
using BriteMex.Diagnostics;
using DevCmd = NorsaVel.Devices.ZodiacRaw.Commands;
using DC = BriteMex.Plugin.Oae.Logic.DeviceControl;
using OaeCommmon = BriteMex.Plugin.Oae.Common.Types;
using System.Collections.Generic;
using NorsaVel.NumLib;
using System.Xml.Serialization;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
    /// <summary>
    /// Fields such as _ongoing, _runningSetupIndex and the signal flags are shared between the
    /// caller's thread, the measurement task and the streaming callbacks. Only _meatalResponse is
    /// guarded by a lock.
    /// </summary>
    public class ZodiacOaeDevice : ZodiacDeviceRaw, DC.IOaeDevice
    {
        /// <summary>
        /// The order matters: StreamingControl and Cache must exist before ResetAllStates, because
        /// it calls Cache.Reset and StreamingControl.Disconnected.
        /// </summary>
        public ZodiacOaeDevice()
        {
            // Created first because MakeProbeFit and HandleLogSweepResponse lock on it to guard
            // _meatalResponse.
            _meatalResponseMutex = new object();

            LogVerbose("Constructing ZodiacOaeDevice starting");

            // Serial number, firmware and calibration date are placeholders here; Connected
            // overwrites them from the device information once a matching probe is found.
            _deviceInfo = new OaeCommmon.DeviceInfo()
            {
                DisplayName = "ZodiacOAE",
                Name = "ZodiacOAE",
                SerialNo = "na",
                DeviceCapability = DeviceCapability.Microphone,
                CalibrationDate = new DateTime(),
                DeviceType = DeviceType.Otoscreen,
                FirmwareVersion = "na",
                DSPFileVersion = "SW " + Assembly.GetAssembly(typeof(ZodiacOaeDevice)).GetName().Version.ToString(),
                InterfaceDllVersion = "na",
            };

            // Exceptions reported through the shared Logging instance are routed to SendError, so
            // they also raise UnhandledExceptionOccured.
            Logging.Instance.SetSendExceptionMethod(SendError);

            StreamingControl = new StreamingControl(this);
            AutoConnect = true;

            _zalrivioHeartbeatStopwatch = Stopwatch.StartNew();
            // The first tick comes 60 s after construction and then every 60 s, independent of
            // heartbeats. If the last HeartBeat came 10 s after construction, the tick at 60 s
            // sees 50 s elapsed and keeps the link. The tick at 120 s sees 110 s and disconnects.
            _zalrivioHeartbeatTimer = new Timer(CheckZalriVioHeartBeat, null, 60000, 60000);
            

            Cache = new CachedValues();
            ResetAllStates();
            LogVerbose("Constructing ZodiacOaeDevice done");
        }
        /// <summary>
        /// Set in Connected. It is true only when a diagnostic probe is present and its serial
        /// number starts with "ZodiacOAE".
        /// </summary>
        protected bool ZodiacOAEProbeConnected { get; private set; }

        protected StreamingControl StreamingControl { get; private set; }

        public CachedValues Cache { get; private set; }

        #region implemented abstract members of Device specific implementations.




        /// <summary>
        /// Timer callback on a thread-pool thread. Disconnecting also aborts any running
        /// measurement through Disconnecting.
        /// </summary>
        protected virtual void CheckZalriVioHeartBeat(object state)
        {
            if (_zalrivioHeartbeatStopwatch.ElapsedMilliseconds > 65000)
            {
                Disconnect();
            }

        }
          
        /// <summary>
        /// Restarts the inactivity stopwatch. Measurement starts and StartProbeFit call it, and
        /// other callers must call it within 65 s to keep the device connected.
        /// </summary>
        public void HeartBeat()
        {
            _zalrivioHeartbeatStopwatch.Restart();
        }

        /// <summary>
        /// The timeout argument is ignored; access is granted only if it is free at this moment.
        /// </summary>
        protected override bool RequestAccess(int timeout = -1)
        {
            return Access.GetAccessIfFree();
        }

        /// <summary>
        /// Always reports success, disconnecting first if the port is open.
        /// </summary>
        protected override bool GiveAwayAccess()
        {
            if (IsPortConnected)
            {
                Disconnect();
            }
            return true; ;
        }

        /// <summary>
        /// Aborting first stops streaming and wakes any measurement task waiting on the abort flag,
        /// before state 0 is requested and the base class tears down the port.
        /// </summary>
        protected override void Disconnecting()
        {
            AbortMeasurement();

            SetStateRequest(0);

            base.Disconnecting();
        }

        /// <summary>
        /// DeviceInformation is filled by UpdateDeviceInformation in Connected, so a port opened
        /// during firmware upload does not count as connected.
        /// </summary>
        public override bool IsConnected
        {
            get { return IsPortConnected && DeviceInformation != null; }
        }

      

        /// <summary>
        /// Raw mic/pressure frames from the device go to StreamingControl, which drives the active
        /// processors and their response callbacks.
        /// </summary>
        protected override void OnMicPresData(MicPresData data)
        {
            StreamingControl.OnMicPresData(data);
        }

        /// <summary>
        /// Connection handshake: verify the probe, wait for state 0, enable blackbox mode, set the
        /// clock, select probe and ear, switch to state 2, start the mic/pressure stream, then load
        /// calibration. A wrong probe or a missing calibration sets the Disconnect state without an
        /// exception. A device that cannot reach a usable state is disconnected and an exception is
        /// thrown.
        /// </summary>
        protected override void Connected()
        {
            // Nothing is queried while a firmware upload owns the connection.
            if (FirmwareuploadActive)
            {
                return;
            }
            UpdateDeviceInformation();
            Probe diagProbe = DeviceInformation.DiagnosticProbe;
            ZodiacOAEProbeConnected = diagProbe != null && diagProbe.SerialNumber.StartsWith("ZodiacOAE");

            // The port stays open in this case; only the reported OAE state becomes Disconnect.
            if (!ZodiacOAEProbeConnected)
            {
                SendError(new Exception("ZodiacOAE: No diagnostic OAE prototype probe connected"));
                DeviceState = OaeCommmon.DeviceState.Disconnect;
                return;
            }

            _deviceInfo.FirmwareVersion = DeviceInformation.FirmwareVersion.ToString();
            _deviceInfo.SerialNo = DeviceInformation.SerialNumber;
            _deviceInfo.CalibrationDate = DeviceInformation.DiagnosticProbe.CalibrationDate;

            DevCmd.ESTATE_Command estateCmd = new DevCmd.ESTATE_Command();

            bool loaderDetected = false;
            // A reply of -1 or 3 aborts the connection. A reply of 6 sets loaderDetected, which
            // skips waiting for state 0.
            if (ExecuteCommand(estateCmd, false))
            {
                int state = estateCmd.State;
                if (state == -1 || state == 3)
                {
                    Disconnect();
                    throw new Exception("Device is in unsupported state: " + estateCmd.State);
                }
                if (estateCmd.State == 6)
                {
                    loaderDetected = true;
                }
            }

            bool firstStateGiven = false;
            Stopwatch failSafeTimer = Stopwatch.StartNew();
            // Requests state 0 and polls ESTATE for at most 30 s, re-requesting state 0 after each
            // 1 s pause. The Connecting state is raised only once, on the first non-zero reply.
            bool getStateZero = SetStateRequest(0);
            while (!getStateZero && !loaderDetected && failSafeTimer.ElapsedMilliseconds < 30000)
            {
                if (ExecuteCommand(estateCmd, false))
                {
                    getStateZero = estateCmd.State == 0;
                    loaderDetected = estateCmd.State == 6;
                    if (!getStateZero)
                    {
                        if (!firstStateGiven)
                        {
                            DeviceState = OaeCommmon.DeviceState.Connecting;
                            firstStateGiven = true;
                        }
                        Thread.Sleep(1000);
                        SetStateRequest(0);
                    }
                }
            }

            // The loop ends on state 0, on loader state 6 or on the 30 s limit, and only the limit
            // counts as failure.
            if (!getStateZero && !loaderDetected)
            {
                Disconnect();
                throw new Exception("Connect Failed, could not get STATE 0");
            }

            // The blackbox query must succeed, and if blackbox mode is reported off it is switched
            // on. A failed switch is reported as a device that is not PC-based.
            DevCmd.EBLACKBOX_Command eblackboxCommand = new DevCmd.EBLACKBOX_Command();
            if (!ExecuteCommand(eblackboxCommand, false))
            {
                Disconnect();
                throw new Exception("Connect Failed to execute EBLACKBOX_Command");
            }
            SetDateAndTime();

            if (!eblackboxCommand.Enabled)
            {
                if (!ExecuteCommand(new DevCmd.BLACKBOX_Command(true), false))
                {
                    throw new Exception("Device is not PC-Based");
                }
            }

            // On PromICS this command takes one second so have to wait...
            Thread.Sleep(200);
            ExecuteCommand(new DevCmd.PROBEANDEAR_Command("1", "0"));
            Thread.Sleep(1000);

            // The device is put in state 2 before the mic/pressure stream is configured on the
            // next line.
            ExecuteCommand(new DevCmd.STATE_Command(2));
            Thread.Sleep(100);

            ExecuteTextAck("MICPRESSTREAM 0 1 2 0 127 127 1024 0", 1000, false);
            Thread.Sleep(100);

            // StreamingControl is initialized even when the probe has no calibration, but the
            // device then reports Disconnect instead of Available.
            ProbeCalibrationData probeCalibrationData = ProbeDataUtility.LoadProbeDataUsingSerial(diagProbe.SerialNumber);
            StreamingControl.Initialize(probeCalibrationData);

            if (!probeCalibrationData.Calibrated)
            {
                SendError(new Exception("ZodiacOAE: No OAE Calibration file for this probe with serialnumber = " + diagProbe.SerialNumber));
                DeviceState = OaeCommmon.DeviceState.Disconnect;
                return;
            }
            DeviceState = OaeCommmon.DeviceState.Available;
        }

        protected override void Disconnected()
        {
            // Clears cache, signals, streaming and the meatal response, and reports Disconnect.
            ResetAllStates();
        }

        protected override void LogError(params string[] texts)
        {
            OdsTrace.Instance.WriteError(string.Concat(texts));
        }

        /// <summary>
        /// Any message containing CURRENTMEAS or MICPRESD is dropped, so those command texts never
        /// reach the verbose trace.
        /// </summary>
        protected override void LogVerbose(params string[] texts)
        {
            string uniText = string.Concat(texts);
            if (uniText.Contains("CURRENTMEAS") || uniText.Contains("MICPRESD"))
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose(uniText);
        }

        protected override void LogWarning(params string[] texts)
        {
            OdsTrace.Instance.WriteWarning(string.Concat(texts));
        }

        /// <summary>
        /// Writes the exception to the trace, then raises UnhandledExceptionOccured if anyone
        /// subscribes.
        /// </summary>
        protected override void SendError(Exception ex)
        {
            OdsTrace.Instance.TraceException(ex, false);
            UnhandledExceptionOccured?.Invoke(this, new EventArgs<Exception>(ex));
        }
        #endregion


        #region Reset
        /// <summary>
        /// Called from the constructor and after every disconnect. Setting DeviceState raises
        /// DeviceStateChanged only when the state actually changes.
        /// </summary>
        private void ResetAllStates()
        {
            Cache.Reset();
            ResetSignals();

            StreamingControl.Disconnected();

            _meatalResponse = null;

            DeviceState = OaeCommmon.DeviceState.Disconnect;
        }

        /// <summary>
        /// Clears every flag so a set left over from an earlier run cannot end a new wait at once.
        /// Measurement starts and runs call it before each waiting phase.
        /// </summary>
        private void ResetSignals()
        {
            _abortSignal.Reset();
            _pauseSignal.Reset();
            _resumeSignal.Reset();
            _measurementCountSignal.Reset();
            _dpPointAcceptedSignal.Reset();
            _probeFitResponseSignal.Reset();
            _acceptedSignal.Reset();
        }
        #endregion
        #region Public OAE Device implemented members
        /// <summary>
        /// Guards _meatalResponse between the log-sweep callback and MakeProbeFit.
        /// </summary>
        private object _meatalResponseMutex;
        private OaeCommmon.MeatalResponse _meatalResponse;

        /// <summary>
        /// Unlike the other flags, this one carries a MeasurementStatus (Aborted,
        /// StoppedByStopCriteria) that EndOngoingMeasurement reports as the reason the run ended.
        /// </summary>
        private readonly SignalFlag<OaeCommmon.MeasurementStatus> _abortSignal = new SignalFlag<OaeCommmon.MeasurementStatus>(OaeCommmon.MeasurementStatus.Accepted);
        private readonly SignalFlag _pauseSignal = new SignalFlag(false);
        private readonly SignalFlag _resumeSignal = new SignalFlag(false);
        private readonly SignalFlag _measurementCountSignal = new SignalFlag(false);
        private readonly SignalFlag _dpPointAcceptedSignal = new SignalFlag(false);
        private readonly SignalFlag _probeFitResponseSignal = new SignalFlag(false);
        private readonly SignalFlag _acceptedSignal = new SignalFlag(false);

        private OaeCommmon.DeviceState _deviceState;
        private OaeCommmon.DeviceInfo _deviceInfo;

        /// <summary>
        /// Reading the state while not connected has side effects: it requests access with a 100 ms
        /// timeout and calls Connect, which can run Connected and change the state before the value
        /// is returned.
        /// </summary>
        public OaeCommmon.DeviceState DeviceState
        {
            get
            {
                if (!IsConnected)
                {
                    LogVerbose("Get DeviceState is calling RequestAccess");
                    Access.RequestAccess(100);
                    Connect();
                }
                return _deviceState;
            }
            protected set
            {
                // Events fire only on real transitions, so repeated sets of the same state are
                // silent.
                if (_deviceState == value)
                {
                    return;
                }
                _deviceState = value;
                DeviceStateChanged?.Invoke(this, new EventArgs<OaeCommmon.DeviceState>(_deviceState));
            }
        }

        public event EventHandler<EventArgs<OaeCommmon.DeviceState>> DeviceStateChanged;
        public event EventHandler<EventArgs<OaeCommmon.DpCurve, OaeCommmon.FrequencySpectrum, int>> LiveDpCurveChanged;
        public event EventHandler<EventArgs<OaeCommmon.TeSeOaeData, OaeCommmon.OaeDataType>> LiveTeSeDataChanged;
        public event EventHandler<EventArgs<OaeCommmon.MeasurementStatus, OaeCommmon.OaeDataType>> MeasurementEnded;
        public event EventHandler<EventArgs<int>> MeasurementProgressChanged;
        public event EventHandler<EventArgs<OaeCommmon.MeatalResponse>> MeatalResponseChanged;
        public event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;

        /// <summary>
        /// Streaming is stopped before the flag is set, so the handlers, which ignore responses
        /// once the flag is set, see no further data. Any WaitAny on the abort flag returns.
        /// </summary>
        public void AbortMeasurement()
        {
            LogVerbose("AbortMeasurement()");
            StreamingControl.Stop();
            _abortSignal.Set(OaeCommmon.MeasurementStatus.Aborted);
        }

        public override void Dispose()
        {
            // The heartbeat timer is disposed first so its callback cannot disconnect during
            // teardown.
            _zalrivioHeartbeatTimer.Dispose();
            StreamingControl.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Ends a probe fit started by StartProbeFit by aborting, which stops its endless log
        /// sweep.
        /// </summary>
        public int EndProbeFit()
        {
            AbortMeasurement();
            return 0;
        }

        public OaeCommmon.DeviceInfo GetDeviceInfo()
        {
            LogVerbose("GetDeviceInfo");
            return _deviceInfo;
        }

        public OaeCommmon.DpCurve GetDpCurve()
        {
            LogVerbose("GetDpCurve");
            // Requires a DP measurement to have been started; with _ongoing null this dereference
            // throws.
            return _ongoing.DpCurve;
        }

        public OaeCommmon.FrequencySpectrum GetDpPointSpectrum(int pointIndex)
        {
            LogVerbose($"GetDpPointSpectrum({pointIndex})");
            // pointIndex must be a valid index into the spectra of the ongoing DP measurement.
            return _ongoing.DpPointSpectra[pointIndex];
        }

        public OaeCommmon.MeatalResponse GetLiveMeatalResponse()
        {
            LogVerbose("GetLiveMeatalResponse()");
            // Returns the shared instance that the log-sweep callback keeps updating, whereas
            // MeatalResponseChanged delivers a Clone taken under the lock.
            return _meatalResponse;
        }

        public OaeCommmon.MeatalResponse GetMeasurementMeatalResponse()
        {
            LogVerbose("GetMeasurementMeatalResponse()");
            // Same object as GetLiveMeatalResponse; nothing separates live and measurement values
            // here.
            return _meatalResponse;
        }

        public OaeCommmon.TeSeOaeData GetTeSeData()
        {
            LogVerbose("GetTeSeData()");
            // Unlike GetDpCurve, returns null when no measurement has been started.
            return _ongoing?.TeSeData;
        }

        /// <summary>
        /// Only the DP iteration loop waits on the pause flag. TE and SE runs keep waiting for
        /// acceptance, abort or timeout after streaming stops.
        /// </summary>
        public int PauseMeasurement()
        {
            LogVerbose("PauseMeasurement()");
            StreamingControl.Stop();
            _pauseSignal.Set();
            return 0;
        }

        /// <summary>
        /// The index is ignored; resuming restarts the point that was running when the pause
        /// arrived.
        /// </summary>
        public int ResumeMeasurement(int index)
        {
            LogVerbose($"ResumeMeasurement({index})");
            _resumeSignal.Set();
            return 0;
        }

        public int SetTeArtifactRejectLevel(double artifactRejectLevel)
        {
            LogVerbose($"SetTeArtifactRejectLevel({artifactRejectLevel})");
            StreamingControl.SetRejectLevel(artifactRejectLevel);
            return 0;
        }

        /// <summary>
        /// Builds a new OngoingMeasurement around the existing curve so that only pointIndex is
        /// run. The setup's runtime type picks the DP-gram or DP I/O constructor.
        /// </summary>
        public int RemeasureDpPoint(OaeCommmon.DpCurve curve, int pointIndex, bool doProbeFit)
        {
            LogVerbose($"RemeasureDpPoint({pointIndex}; {doProbeFit})");

            OaeCommmon.DpMeasurementSetup setup = curve.MeasurementSetup;
            if (setup is OaeCommmon.DpGramMeasurementSetup)
                StartOngoingDpMeasurement(new OngoingMeasurement(setup as OaeCommmon.DpGramMeasurementSetup, curve), doProbeFit, pointIndex);
            else if (setup is OaeCommmon.DpIoMeasurementSetup)
                StartOngoingDpMeasurement(new OngoingMeasurement(setup as OaeCommmon.DpIoMeasurementSetup, curve), doProbeFit, pointIndex);
            else
                throw new ArgumentException("RemeasureDpPoint: Unknown type");

            return 0;
        }

        public int StartDpGramMeasurement(OaeCommmon.DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit)
        {
            StartOngoingDpMeasurement(new OngoingMeasurement(dpGramMeasurementSetup), doProbeFit);
            return 0;
        }

        public int StartDpIoMeasurement(OaeCommmon.DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit)
        {
            StartOngoingDpMeasurement(new OngoingMeasurement(dpIoMeasurementSetup), doProbeFit);
            return 0;
        }

        /// <summary>
        /// Current measurement, read by the background task and by every response handler.
        /// </summary>
        private OngoingMeasurement _ongoing;
        /// <summary>
        /// When set, the DP run measures only this point instead of all setups.
        /// </summary>
        private int? _remeasureIndex;
        private bool _doProbeFit;
        /// <summary>
        /// Log-sweep responses from the Spk1 and Spk2 probe fits, passed to StartDpOae for stimulus
        /// correction; cleared at the start of each DP run.
        /// </summary>
        private LogSweepResponse _probeFitResponse1;
        private LogSweepResponse _probeFitResponse2;
        /// <summary>
        /// Lets in-situ calibration adjust levels only once per point; reset before each point
        /// starts streaming.
        /// </summary>
        private bool _optimizedInsituCalibrated;

        /// <summary>
        /// The fields are assigned before the task starts because the task reads them. Signals are
        /// reset here so an earlier abort cannot end the new run at once.
        /// </summary>
        private void StartOngoingDpMeasurement(OngoingMeasurement ongoing, bool doProbeFit, int? remeasureIndex = null)
        {
            _ongoing = ongoing;
            _doProbeFit = doProbeFit;
            _remeasureIndex = remeasureIndex;

            HeartBeat();
            LogVerbose("StartOngoingDpeasurement(", _ongoing.DataType.ToString(), ") " + (doProbeFit ? "with" : "no") + " ProbeFit");
            WriteRawDpMeasurementsToLog(_ongoing.DataType.ToString(), _ongoing.DpOaeProcessorSetups);
            ResetSignals();
            // The task runs on the thread pool and this method returns immediately. Results arrive
            // only through the events.
            var ongoingTask = new Task(RunOngoingDpMeasurement);
            ongoingTask.Start();
        }

        private void WriteRawDpMeasurementsToLog(string prefix, IList<DpOaeSetup> list)
        {
            foreach (var setup in list)
            {
                LogVerbose(prefix, ": ", setup.ToString());
            }
        }

        /// <summary>
        /// Streaming callback for each DP response of the running point. It may first correct
        /// stimulus levels (optimized in-situ calibration), then updates the curve. It sets the
        /// accepted or sweep-count flag that releases RunOngoingDpMeasurementIteration.
        /// </summary>
        private void HandleDpOaeResponse(DpOaeResponse dpResponse)
        {
            if (_ongoing == null || _abortSignal.Flag)
            {
                return;     // Do nothing when aborted
            }

            LogVerbose($"HandleDpOaeResponse UpdateDpCurve({_runningSetupIndex}): {dpResponse.NofAccepted} / {dpResponse.NofRejected}");
            try
            {
                var setup = _ongoing.DpMeasurementSetup;
                // The correction is tried once per point, only under OptimizedInSituCalibration
                // and only while FrameNoiseFloorRatio_dB is below 30.
                if ((!_optimizedInsituCalibrated && setup.StimulusCorrection == StimulusCorrection.OptimizedInSituCalibration) && dpResponse.FrameNoiseFloorRatio_dB < 30)
                {
                    _optimizedInsituCalibrated = true;

                    var dpSetup = _ongoing.DpOaeProcessorSetups[_runningSetupIndex];

                    // Each delta is the target level minus the measured FFT level at the primary
                    // frequency. A 65 dB SPL target measured at 61.5 dB SPL gives delta1 = 3.5.
                    double delta1 = (dpSetup.Target1_dBSPL - dpResponse.Fft_Pa.GetLevel_Pa(dpResponse.FrequencyResolution, dpSetup.F1).PaTo_dBSPL());
                    double delta2 = (dpSetup.Target2_dBSPL - dpResponse.Fft_Pa.GetLevel_Pa(dpResponse.FrequencyResolution, dpSetup.F2).PaTo_dBSPL());
                    // Restart only when a primary is off by more than 2 dB and SetPlayDelta_dB
                    // also returns more than 2. The response that triggered it is then discarded
                    // and a new processor is started.
                    if ((Math.Abs(delta1) > 2 || Math.Abs(delta2) > 2) && dpSetup.SetPlayDelta_dB(delta1, delta2) > 2)
                    {
                        StreamingControl.Stop();
                        LogVerbose("HandleDpOaeResponse Delta [dB]: " + delta1.ToString("F1") + " and " + delta2.ToString("F1"));
                        StreamingControl.StartDpOae(dpSetup, _ongoing.DpMeasurementSetup, HandleDpOaeResponse, _probeFitResponse1, _probeFitResponse2, null);
                        
                        _optimizedInsituCalibrated = true;
                        return;
                    }
                }


                _ongoing.UpdateDpCurve(dpResponse, _runningSetupIndex);
                LiveDpCurveChanged?.Invoke(this, new EventArgs<OaeCommmon.DpCurve, OaeCommmon.FrequencySpectrum, int>(_ongoing.DpCurve, _ongoing.DpPointSpectra[_runningSetupIndex], _runningSetupIndex));

                // With ResponseAutoStop, an accepted point ends at once. Otherwise the sweep limit
                // grows with the retry pass: Sweeps = 200 signals at 200 frames on pass 0 and 400
                // on pass 1.
                if (_ongoing.DpMeasurementSetup.ResponseAutoStop && _ongoing.DpCurve.DpPoints[_runningSetupIndex].DpPointResult == DpPointResult.Accepted)
                {
                    LogVerbose("HandleDpOaeResponse Point Accepted " + _runningSetupIndex);
                    _dpPointAcceptedSignal.Set();
                }
                else if (dpResponse.NofFrames >= _ongoing.DpMeasurementSetup.Sweeps * (1 + _ongoing.RetryNumber))
                {
                    LogVerbose("HandleDpOaeResponse Number of Frames (Sweeps) reached " + _runningSetupIndex);
                    _measurementCountSignal.Set();
                }
            }
            catch (Exception ex)
            {
                SendError(ex);
            }
        }

        /// <summary>
        /// Streaming callback for TE click responses. It accumulates data, signals acceptance and
        /// throttles live updates.
        /// </summary>
        private void HandleRawTeResponse(TeOaeClickResponse teResponse)
        {
            if (_ongoing == null || _abortSignal.Flag)
            {
                return;     // Do nothing when aborted
            }

            try
            {
                _ongoing.UpdateTeData(teResponse);

                var setup = _ongoing.TeMeasurementSetup;
                bool forced = false;

                // Reaching the accepted-sweep count releases the TE run's wait and forces one last
                // live update.
                if (_ongoing.TeSeData.AcceptedSweeps >= setup.NoOfAcceptedSweeps)
                {
                    _acceptedSignal.Set();
                    forced = true;
                }

                // Live updates are limited to MeasurementRefreshRate per second. A rate of 4
                // allows one event per 250 ms, except the forced final one.
                if (forced || _lastDataStopwatch.ElapsedMilliseconds >= 1000d / _ongoing.TeMeasurementSetup.MeasurementRefreshRate)
                {
                    _lastDataStopwatch.Restart();

                    LiveTeSeDataChanged?.Invoke(this, new EventArgs<OaeCommmon.TeSeOaeData, OaeCommmon.OaeDataType>(_ongoing.TeSeData, OaeCommmon.OaeDataType.TePIC));
                }
            }
            catch (Exception ex)
            {
                SendError(ex);
            }
        }

        /// <summary>
        /// Log-sweep callback for probe fits. The average deviation between 500 and 4000 decides
        /// the fit: below 1 dB the response is stored for DP stimulus correction and the probe-fit
        /// flag is set. Spk1 sweeps also update the meatal response and raise
        /// MeatalResponseChanged; Spk2 sweeps do not.
        /// </summary>
        private void HandleLogSweepResponse(LogSweepResponse ir)
        {
            if (_abortSignal.Flag)
            {
                return;     // Do nothing when aborted
            }

            var avg = ir.AvgDeviation_dB(500, 4000);
            LogVerbose("HandleLogSweepResponse error [dB]: " + avg.ToString("F1"));

            if (ir.Spk1)
            {
                OaeCommmon.MeatalResponse meatalResponse;
                lock (_meatalResponseMutex)
                {
                    if (_meatalResponse == null)
                    {
                        _meatalResponse = new OaeCommmon.MeatalResponse();
                    }

                    // The last argument is true only for a TE measurement in progress.
                    ResponseAnalyzer.UpdateMeatalResponse(_meatalResponse, ir, _isProbeFitInitial, _ongoing != null && _ongoing.DataType == OaeCommmon.OaeDataType.TePIC);
                    if (avg < 1)
                    {
                        _probeFitResponse1 = ir;
                        _probeFitResponseSignal.Set();
                    }
                }

                // The clone is taken under the lock and the event is raised outside it, so
                // subscribers get a snapshot and cannot block the callback.
                lock (_meatalResponseMutex)
                {
                    meatalResponse = _meatalResponse.Clone();
                }

                MeatalResponseChanged?.Invoke(this, new EventArgs<OaeCommmon.MeatalResponse>(meatalResponse));
            }
            else
            {
                if (avg < 1)
                {
                    _probeFitResponse2 = ir;
                    _probeFitResponseSignal.Set();
                }
            }
        }

        /// <summary>
        /// Pairs each setup index with a null processor for the first pass. Later passes carry the
        /// processor returned by StartDpOae.
        /// </summary>
        private static List<Tuple<int, DpOaeProcessor>> CreateIndexPList(int count)
        {
            var lst = new List<Tuple<int, DpOaeProcessor>>(count);
            for (int i = 0; i < count; i++)
            {
                lst.Add(new Tuple<int, DpOaeProcessor>(i, null));
            }
            return lst;
        }

        /// <summary>
        /// The single exit point of every run. Streaming is stopped, and a set abort flag overrides
        /// the given status with its own.
        /// </summary>
        private void EndOngoingMeasurement(OaeCommmon.MeasurementStatus status)
        {
            StreamingControl.Stop();
            if (_abortSignal.Flag)
            {
                status = _abortSignal.Data;
            }

            // With no measurement, the end is reported as DpGram.
            OaeCommmon.OaeDataType type = _ongoing != null ? _ongoing.DataType : OaeCommmon.OaeDataType.DpGram;
            LogVerbose($"MeasurementEnded({type}): {status}");
            MeasurementEnded?.Invoke(this, new EventArgs<OaeCommmon.MeasurementStatus, OaeCommmon.OaeDataType>(status, type));
            // Reads IsConnected, so a device lost during the run ends as Disconnect.
            DeviceState = IsConnected ? OaeCommmon.DeviceState.Available : OaeCommmon.DeviceState.Disconnect;
        }

        #region DpGram


        /// <summary>
        /// DP run: optional initial probe fit, up to Retry+1 passes over the points, then a closing
        /// Spk1 probe fit and the MeasurementEnded report. Any exception ends the run as Failed.
        /// </summary>
        private void RunOngoingDpMeasurement()
        {
            try
            {
                LogVerbose("RunOngoingDpMeasurement(", _ongoing.DataType.ToString(), ") started...");

                DeviceState = OaeCommmon.DeviceState.MeasurementInProgress;

                _probeFitResponse1 = null;
                _probeFitResponse2 = null;

                // Stimulus correction modes that use both speakers also need a Spk2 fit. Signals
                // are reset between the fits so the Spk1 probe-fit flag cannot satisfy the Spk2
                // wait.
                if (_doProbeFit)
                {
                    if (!MakeProbeFit(true))
                    {
                        LogVerbose("RunOngoingDpMeasurement: Spk1 ProbeFit Failed - Stopping");
                        EndOngoingMeasurement(OaeCommmon.MeasurementStatus.InitialProbeFitFailed);
                        return;
                    }
                    var stimCorr = _ongoing.DpMeasurementSetup.StimulusCorrection;
                    if ((stimCorr == StimulusCorrection.AverageCanal || stimCorr == StimulusCorrection.OptimizedInSituCalibration))
                    {
                        ResetSignals();
                        if (!MakeProbeFit(true, false, false))
                        {
                            LogVerbose("RunOngoingDpMeasurement: Spk2 ProbeFit Failed - Stopping");
                            EndOngoingMeasurement(OaeCommmon.MeasurementStatus.InitialProbeFitFailed);
                            return;
                        }
                    }
                }

                _dpPointAcceptedSignal.Reset();
                var indexPToRun = CreateIndexPList(_ongoing.DpOaeProcessorSetups.Count);

                if (_remeasureIndex != null)
                {
                    indexPToRun = new List<Tuple<int, DpOaeProcessor>>() { new Tuple<int, DpOaeProcessor>(_remeasureIndex.Value, null) };
                }

                int number = 0;
                // Retry = 2 allows passes 0, 1 and 2. Each pass reruns only the points that hit
                // the sweep limit. A null list (abort or stop criteria) ends the loop, and an
                // empty list makes later passes run nothing.
                while (!_abortSignal.Flag && number <= _ongoing.DpMeasurementSetup.Retry && indexPToRun != null)
                {
                    _ongoing.RetryNumber = number;
                    LogVerbose("RunOngoingDpMeasurement: ", number.ToString(), " / ", _ongoing.DpMeasurementSetup.Retry.ToString(), " Number of setups: ", indexPToRun.Count.ToString());
                    indexPToRun = RunOngoingDpMeasurementIteration(indexPToRun);
                    number++;
                }

                // Captured before the closing probe fit because MakeProbeFit resets the abort
                // flag.
                bool isAborted = _abortSignal.Flag;
                OaeCommmon.MeasurementStatus abortStatus = _abortSignal.Data;       // To be used in case of Abort

                // A failed closing fit is reported as ProbeFitFailed even when the run had been
                // aborted.
                if (!MakeProbeFit(false, false, true))
                {
                    EndOngoingMeasurement(OaeCommmon.MeasurementStatus.ProbeFitFailed);
                    return;
                }

                if (isAborted)
                {
                    LogVerbose("RunOngoingDpMeasurement(", _ongoing.DataType.ToString(), ") aborted: " + abortStatus);
                    EndOngoingMeasurement(abortStatus);
                    return;
                }

                LogVerbose("RunOngoingDpMeasurement(", _ongoing.DataType.ToString(), ") ended");
                EndOngoingMeasurement(OaeCommmon.MeasurementStatus.Accepted);
            }
            catch (Exception ex)
            {
                EndOngoingMeasurement(OaeCommmon.MeasurementStatus.Failed);
                SendError(ex);
                return;
            }
        }
        
        /// <summary>
        /// Written by the iteration loop and read by HandleDpOaeResponse on the streaming thread to
        /// know which point a response belongs to.
        /// </summary>
        private int _runningSetupIndex;
        /// <summary>
        /// Created at the start of TE and SE runs; only their handlers use it for throttling.
        /// </summary>
        private Stopwatch _lastDataStopwatch;
        private Stopwatch _zalrivioHeartbeatStopwatch;
        private Timer _zalrivioHeartbeatTimer;

        /// <summary>
        /// Runs each listed point once, restarting it after a pause is resumed. Returns the points
        /// that hit the sweep limit, or null when aborted or stopped by criteria.
        /// </summary>
        private List<Tuple<int, DpOaeProcessor>> RunOngoingDpMeasurementIteration(List<Tuple<int, DpOaeProcessor>> indexPToRun)
        {
            List<Tuple<int, DpOaeProcessor>> notAccepted = new List<Tuple<int, DpOaeProcessor>>();
            foreach (var indexProc in indexPToRun)
            {
                int index = indexProc.Item1;
                DpOaeProcessor proc = indexProc.Item2;
                bool restart = true;
                while (restart)
                {
                    restart = false;
                    _runningSetupIndex = index;
                    var setup = _ongoing.DpOaeProcessorSetups[index];

                    _dpPointAcceptedSignal.Reset();
                    _measurementCountSignal.Reset();

                    // The previous stream is stopped and given 100 ms before this point's
                    // processor starts, so responses from the old point are not mixed in.
                    StreamingControl.Stop();
                    Thread.Sleep(100);
                    _optimizedInsituCalibrated = false;
                    proc = StreamingControl.StartDpOae(setup, _ongoing.DpMeasurementSetup, HandleDpOaeResponse, _probeFitResponse1, _probeFitResponse2, proc);

                    // Waits up to 10 minutes. If none of the flags is set in that time, the point
                    // is neither retried nor flagged, and the loop moves on.
                    SignalFlag.WaitAny(10 * 60 * 1000, _dpPointAcceptedSignal, _measurementCountSignal, _pauseSignal, _abortSignal);

                    // Only points that ran out of sweeps are retried; accepted points are not.
                    if (_measurementCountSignal.Flag)
                    {
                        LogVerbose("RunOngoingDpMeasurementIteration Adding ", index.ToString(), " to retry list");
                        notAccepted.Add(new Tuple<int, DpOaeProcessor>(index, proc));
                    }

                    // DP-gram only: the overall result is re-evaluated after each point, and the
                    // stop criteria end the whole run through the abort flag with
                    // StoppedByStopCriteria.
                    if (_ongoing.DpGramMeasurementSetup != null)
                    {
                        _ongoing.DpCurve.DpResult = MeasurementEvaluation.EvaluateAcceptanceCriteriaOverall(_ongoing.DpCurve);
                        if ((_ongoing.DpGramMeasurementSetup.StopWhenPassed && _ongoing.DpCurve.DpResult == MeasurementResult.Accepted ||
                            (_ongoing.DpGramMeasurementSetup.StopWhenNoChanceToPass && _ongoing.DpCurve.DpResult == MeasurementResult.NotAccepted)))
                        {
                            LogVerbose("RunOngoingDpMeasurementIteration sending MeasurementStatus.StoppedByStopCriteria: ", _ongoing.DpCurve.DpResult.ToString());
                            _abortSignal.Set(OaeCommmon.MeasurementStatus.StoppedByStopCriteria);
                            return null;
                        }
                    }

                    // Pause waits up to 10 minutes for resume or abort; without resume the run is
                    // aborted. Both flags are cleared so the next pause works.
                    if (_pauseSignal.Flag)
                    {
                        LogVerbose("RunOngoingDpMeasurementIteration Paused...");
                        DeviceState = OaeCommmon.DeviceState.MeasurementPaused;
                        SignalFlag.WaitAny(10 * 60 * 1000, _resumeSignal, _abortSignal);

                        if (_resumeSignal.Flag)
                        {
                            LogVerbose("RunOngoingDpMeasurementIteration Paused is now Resumed");
                            restart = true;
                            DeviceState = OaeCommmon.DeviceState.MeasurementInProgress;
                        }
                        else
                        {
                            LogVerbose("RunOngoingDpMeasurementIteration Paused is now Aborted");
                            _abortSignal.Set(OaeCommmon.MeasurementStatus.Aborted);
                        }
                        _pauseSignal.Reset();
                        _resumeSignal.Reset();
                    }

                    if (_abortSignal.Flag)
                    {
                        LogVerbose("RunOngoingDpMeasurementIteration aborted");
                        return null;
                    }
                }
            }
            return notAccepted;
        }

        #endregion

        /// <summary>
        /// Starts an endless Spk1 log sweep and returns at once. Results arrive through
        /// MeatalResponseChanged until EndProbeFit, an abort or another measurement stops
        /// streaming.
        /// </summary>
        public int StartProbeFit()
        {
            LogVerbose("Start ProbeFit");
            HeartBeat();
            MakeProbeFit(false, true, true);
            return 0;
        }

        #region ProbeFit helpers

        /// <summary>
        /// Passed to ResponseAnalyzer so it knows whether a sweep belongs to the opening or the
        /// closing fit.
        /// </summary>
        private bool _isProbeFitInitial;

        /// <summary>
        /// Runs one log sweep on Spk1 or Spk2. Unless forever is set, waits up to 5 s for a sweep
        /// deviating less than 1 dB, then stops streaming. Returns true only when that signal wins.
        /// </summary>
        private bool MakeProbeFit(bool initial, bool forever = false, bool spk1 = true)
        {
            if (!spk1)
            {
                LogVerbose("MakeProbeFit for Spk2");
            }
            else
            {
                LogVerbose("MakeProbeFit for Spk1" + (initial ? " Initial " : " End ") + (forever ? "Forever" : ""));
            }
            _isProbeFitInitial = initial;
            // Only the opening Spk1 fit starts a fresh meatal response; closing and Spk2 fits add
            // to the existing one.
            if (spk1 & initial)
            {
                lock (_meatalResponseMutex)
                {
                    _meatalResponse = null;
                }
            }
            StreamingControl.Stop();
            // Clears any earlier abort so the fit can run. This is why callers save the abort
            // status first.
            _abortSignal.Reset();

            _probeFitResponseSignal.Reset();
            StreamingControl.StartLogSweep(spk1, 4916, 70, HandleLogSweepResponse, 2);

            if (forever)
            {
                return true; // When it is forever it cannot fail.
            }

            LogVerbose("MakeProbeFit  waiting for _probeFitResponseSignal...");
            // WaitAny returns the index of the flag that fired. Index 0 (abort) or a timeout means
            // the fit failed.
            bool isOk = SignalFlag.WaitAny(5000, _abortSignal, _probeFitResponseSignal) == 1;
            if (isOk)
            {
                LogVerbose("MakeProbeFit got signal for ", spk1 ? "spk1" : "spk2");
            }
            StreamingControl.Stop();
            return isOk;
        }
        #endregion

        #region SE Measurement
        /// <summary>
        /// Fields are set on the caller's thread before the task starts; the task reads them.
        /// </summary>
        public int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit)
        {
            HeartBeat();
            _doProbeFit = doProbeFit;
            _ongoing = new OngoingMeasurement(seMeasurementSetup);
            StartOngoingSeMeasurement();
            return 0;
        }

        private void StartOngoingSeMeasurement()
        {
            LogVerbose("StartOngoingSeMeasurement(", _ongoing.DataType.ToString(), ")");
            var ongoingTask = new Task(RunOngoingSeMeasurement);
            ongoingTask.Start();
        }

        /// <summary>
        /// SE run: optional initial probe fit, SOAE recording until accepted, aborted or timed out,
        /// then a closing probe fit.
        /// </summary>
        private void RunOngoingSeMeasurement()
        {
            try
            {
                LogVerbose("RunOngoingSeMeasurement(", _ongoing.DataType.ToString(), ") started...");
                _lastDataStopwatch = Stopwatch.StartNew();

                DeviceState = OaeCommmon.DeviceState.MeasurementInProgress;
                if (_doProbeFit)
                {
                    if (!MakeProbeFit(true))
                    {
                        EndOngoingMeasurement(OaeCommmon.MeasurementStatus.InitialProbeFitFailed);
                        return;
                    }
                }

                ResetSignals();

                StreamingControl.StartSOAERecording(_ongoing.SOAEProcessorSetup, HandleSOAEResponse, _ongoing.SeMeasurementSetup.ArtifactRejectLevel);
                // The timeout is Timeout seconds when enabled (30 gives 30000 ms), else 10
                // minutes. A timeout leaves the abort flag clear, so the run ends as Accepted.
                SignalFlag.WaitAny(_ongoing.SeMeasurementSetup.TimeoutEnabled ? _ongoing.SeMeasurementSetup.Timeout * 1000 : 10 * 60 * 1000, _acceptedSignal, _abortSignal);

                StreamingControl.Stop();
                bool isAborted = _abortSignal.Flag;
                OaeCommmon.MeasurementStatus abortStatus = _abortSignal.Data;

                if (!MakeProbeFit(false))
                {
                    EndOngoingMeasurement(OaeCommmon.MeasurementStatus.ProbeFitFailed);
                    return;
                }

                EndOngoingMeasurement(isAborted ? abortStatus : OaeCommmon.MeasurementStatus.Accepted);
                LogVerbose("RunOngoingSeMeasurement(", _ongoing.DataType.ToString(), ") ended");
            }
            catch (Exception ex)
            {
                EndOngoingMeasurement(OaeCommmon.MeasurementStatus.Failed);
                SendError(ex);
                return;
            }
        }

        /// <summary>
        /// Streaming callback for SOAE responses. It accumulates data, signals acceptance and
        /// throttles live updates, as the TE handler does.
        /// </summary>
        private void HandleSOAEResponse(SOAEResponse response)
        {
            if (_ongoing == null || _abortSignal.Flag)
            {
                return;     // Do nothing when aborted
            }
            try
            {
                _ongoing.UpdateSeData(response);

                var setup = _ongoing.SeMeasurementSetup;
                bool forced = false;

                if (_ongoing.TeSeData.AcceptedSweeps >= setup.NoOfAcceptedSweeps)
                {
                    _acceptedSignal.Set();
                    forced = true;
                }

                if (forced || _lastDataStopwatch.ElapsedMilliseconds >= 1000d / _ongoing.SeMeasurementSetup.MeasurementRefreshRate)
                {
                    _lastDataStopwatch.Restart();
                    LiveTeSeDataChanged?.Invoke(this, new EventArgs<OaeCommmon.TeSeOaeData, OaeCommmon.OaeDataType>(_ongoing.TeSeData, OaeCommmon.OaeDataType.SEPIC));
                }
            }
            catch (Exception ex)
            {
                SendError(ex);
            }
        }
        #endregion

        #region TE Measurement
        /// <summary>
        /// _ongoing and _doProbeFit are replaced before the stimulus check, so a rejected setup
        /// still replaces the previous measurement.
        /// </summary>
        public int StartTeMeasurement(TeMeasurementSetup teMeasurementSetup, bool doProbeFit)
        {
            HeartBeat();
            _doProbeFit = doProbeFit;
            _ongoing = new OngoingMeasurement(teMeasurementSetup);
            StartOngoingTeMeasurement();
            return 0;
        }

        private void StartOngoingTeMeasurement()
        {
            // Only click stimuli are supported; anything else throws on the caller's thread and no
            // task starts.
            if (_ongoing.TeMeasurementSetup.StimulusType != StimulusType.Click)
            {
                throw new NotImplementedException("Only support for StimulusType.Click, not:" + _ongoing.TeMeasurementSetup.StimulusType);
            }

            LogVerbose("StartOngoingTeMeasurement(", _ongoing.DataType.ToString(), ")");
            var ongoingTask = new Task(RunOngoingTeMeasurement);
            ongoingTask.Start();
        }

        /// <summary>
        /// TE run, same sequence as the SE run: optional initial probe fit, click streaming until
        /// accepted, aborted or timed out, then a closing probe fit.
        /// </summary>
        private void RunOngoingTeMeasurement()
        {
            try
            {
                LogVerbose("RunOngoingTeMeasurement(", _ongoing.DataType.ToString(), ") started...");
                _lastDataStopwatch = Stopwatch.StartNew();

                DeviceState = OaeCommmon.DeviceState.MeasurementInProgress;
                if (_doProbeFit)
                {
                    if (!MakeProbeFit(true))
                    {
                        EndOngoingMeasurement(OaeCommmon.MeasurementStatus.InitialProbeFitFailed);
                        return;
                    }
                }

                ResetSignals();

                StreamingControl.StartTeOaeClick(_ongoing.TeOaeProcessorSetup, HandleRawTeResponse, _ongoing.TeMeasurementSetup.ArtifactRejectLevel);

                // Same timeout rule as the SE run; a timeout ends as Accepted.
                SignalFlag.WaitAny(_ongoing.TeMeasurementSetup.TimeoutEnabled ? _ongoing.TeMeasurementSetup.Timeout * 1000 : 10 * 60 * 1000, _acceptedSignal, _abortSignal);
                StreamingControl.Stop();
                bool isAborted = _abortSignal.Flag;
                OaeCommmon.MeasurementStatus abortStatus = _abortSignal.Data;

                if (!MakeProbeFit(false))
                {
                    EndOngoingMeasurement(OaeCommmon.MeasurementStatus.ProbeFitFailed);
                    return;
                }

                EndOngoingMeasurement(isAborted ? abortStatus : OaeCommmon.MeasurementStatus.Accepted);
                LogVerbose("RunOngoingTeMeasurement(", _ongoing.DataType.ToString(), ") ended");
            }
            catch (Exception ex)
            {
                EndOngoingMeasurement(OaeCommmon.MeasurementStatus.Failed);
                SendError(ex);
                return;
            }
        }
        #endregion
        
        /// <summary>
        /// Stopping is handled the same way as aborting, so the run reports Aborted.
        /// </summary>
        public void StopMeasurement()
        {
            AbortMeasurement();
        }

        #endregion
    }
}
