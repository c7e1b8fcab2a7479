/*
 * Drives a Zodiac immittance instrument over its serial link, building on ZodiacDeviceRaw. It
 * takes the device through connection, keeps a cache of what the device last confirmed, and passes
 * measurement, data transfer and calibration work to handler objects that each receive this
 * instance. Firmware events arrive as keyword strings, and AddMyEventHandlers routes each one to a
 * handler or to one of the Handle_ methods here, which update the cache and report to the status
 * sinks. Probe, ear, probe tone and sound settings requested while the device is not controllable
 * are kept in fields and sent once control is gained in OnIsBlackBoxChanged. The Mode property is
 * the state machine that most entry points check before sending commands. A three-step firmware
 * upgrade writes a boot image, then the main image, then reruns Connected on a worker task while
 * reporting progress.
 */
using NorsaVel.FeatureLicense.Decryption;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.Zodiac.Commands;
using IxbeVel.Immittance.Zodiac.Handlers;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ReflexMeasurementHandler = IxbeVel.Immittance.Zodiac.Handlers.ReflexMeasurementHandler;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    /// <summary>
    /// Implements both IZodiacDevice and IFwUpgradeableDevice in one object, so measurement calls
    /// and the firmware upgrade share the same connection, Mode and Cache.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ZodiacDevice : ZodiacDeviceRaw, IZodiacDevice, IFwUpgradeableDevice
    {
        /// <summary>
        /// Builds every handler eagerly with this instance. The sequence handler also receives the
        /// reflex handler, so sequence runs drive the same reflex handler that single reflex tests
        /// use. Each new instance takes the next value of the static _instanceCount.
        /// </summary>
        public ZodiacDevice(ILogger logger, ITracking tracking, IZodiacSerialPortFactory portFactory, IZodiacUsbUtility usbUtility, IReflexThresholdDefaultValues reflexThresholdDefaultValues, IReflexDecayDefaultValues reflexDecayDefaultValues, IReleaseInfo applicationReleaseInfo)
        {
            _logger = logger;
            _tracking = tracking;
            _usbUtility = usbUtility;
            _portFactory = portFactory;
            _instanceNumber = ++_instanceCount;
            Cache = new CachedValues();
            _tympMeasurementHandler = new TympMeasurementHandler(this, _logger);
            _reflexMeasurementHandler = new ReflexMeasurementHandler(this, _logger, reflexThresholdDefaultValues, reflexDecayDefaultValues);
            _dataTransferHandler = new DataTransferHandler(this, _logger);
            _calibrationHandler = new CalibrationHandler(this, _logger);
            _etfpMeasurementHandler = new ETFPMeasurementHandler(this, _logger);
            _sequenceMeasurementHandler = new SequenceMeasurementHandler(_reflexMeasurementHandler, this, _logger);
            _applicationReleaseInfo = applicationReleaseInfo;
            HeartBeatTimeout = true;
            // Must come after the handlers are created, because the dictionary binds to their
            // instance methods.
            AddMyEventHandlers();
        }

        private readonly ILogger _logger;
        private readonly IZodiacSerialPortFactory _portFactory;
        private IImmittanceStatusSink _statusSink;
        private IZodiacDeviceStatusSink _zodiacStatusSink;
        private IFwUpgradeSink _fwUpgradeSink;
        private readonly IZodiacUsbUtility _usbUtility;
        private int _instanceNumber;
        /// <summary>
        /// _ear, _probeType and _probeToneFrequency hold what the application asked for, while
        /// Cache holds what the device was last told or reported. OnIsBlackBoxChanged copies these
        /// requests to the device when control is gained.
        /// </summary>
        private Ear _ear;
        private ProbeType _probeType;
        /// <summary>
        /// Set when a screener probe becomes active or a probe-tip wait begins. While it is set, a
        /// TertiaryTymp status in Idle mode requests a start and a released probe button no longer
        /// does. Stopped clears it, and so does selecting a non-screener probe.
        /// </summary>
        private bool _readyForAutoStart;
        private readonly TympMeasurementHandler _tympMeasurementHandler;
        private readonly ReflexMeasurementHandler _reflexMeasurementHandler;
        private readonly DataTransferHandler _dataTransferHandler;
        private readonly SequenceMeasurementHandler _sequenceMeasurementHandler;
        private readonly CalibrationHandler _calibrationHandler;
        private readonly ETFPMeasurementHandler _etfpMeasurementHandler;
        private readonly ITracking _tracking;
        private int _probeToneFrequency;
        /// <summary>
        /// Seconds of Y-recorder time, summed from the per-event millisecond field of CURRENTMEAS.
        /// A total at or over 30 ends the recording.
        /// </summary>
        private double _yRecorderTimer_s;
        /// <summary>
        /// Set by YRecorderStartedNow so that the next CURRENTMEAS replaces the baseline with its
        /// own value.
        /// </summary>
        private bool _yRecorderStartedNow;
        /// <summary>
        /// Records that entering Calibrating sent a control request, so that leaving through the
        /// state-4 answer in the Idle path hands control back with BLACKBOX false.
        /// </summary>
        private bool _modeCalibratingDidTakeControl;
        private ZodiacDeviceMode _mode = ZodiacDeviceMode.Unknown;
        /// <summary>
        /// True while a delayed probe-tone and pressure update runs. New requests that arrive in
        /// that time are dropped rather than queued.
        /// </summary>
        private bool _lastUpdateActive;
        /// <summary>
        /// Guard against Stopped being entered again while it is still running.
        /// </summary>
        private bool _inStopped;
        private DeviceSoundOptions _deviceSoundOptions;
        /// <summary>
        /// Null until the application supplies a value, and nothing is sent to the device while it
        /// is null.
        /// </summary>
        private bool? _autoStartHighSensitivityEnabled;
        private string _firmwareFile;
        private string _firmwareFileUplPgm;
        private Version _firmwareFileVersion;
        private Version _firmwareFileVersionUplPgm;
        /// <summary>
        /// Step shown in upgrade progress text: 1 for the boot image, 2 for the main image, 3 for
        /// startup, and 0 when no upgrade is running.
        /// </summary>
        private int _firmwareUpgradeMajorStep;
        /// <summary>
        /// _connectedSignal and _connectedException carry the outcome of the background Connected
        /// call in upgrade step 3 back to FirmwareUpgrade.
        /// </summary>
        private ManualResetEvent _connectedSignal;
        private Exception _connectedException;
        /// <summary>
        /// Last status reported through FirmwareUploadStatus. FirmwareUpgrade reads it after each
        /// upload to decide whether to continue.
        /// </summary>
        private FirmwareUploadStatusRaw _firmwareUploadStatus;
        private readonly IReleaseInfo _applicationReleaseInfo;
        private MeasurementType _measurementType = MeasurementType.Tymp;

        /// <summary>
        /// Values the device confirmed or reported. ResetAllStates clears it when the device
        /// disconnects.
        /// </summary>
        internal CachedValues Cache { get; private set; }
        /// <summary>
        /// Baseline admittance used for every Y-recorder point of one recording; see
        /// YRecorderStartedNow and Handle_CURRENTMEAS.
        /// </summary>
        internal System.Numerics.Complex YRecorderBaseline { get; private set; }
        /// <summary>
        /// Baseline from the most recent CURRENTMEAS event, whatever the mode.
        /// </summary>
        internal System.Numerics.Complex LastAdmittanceBaseline { get; private set; }

        /// <summary>
        /// Setting Mode drives the device into the matching firmware state. _mode changes only when
        /// the needed requests succeed, except for Calibrating, which is stored up front. Values
        /// without a case below, such as Measuring or IdleForCalibrations, are stored without any
        /// device command.
        /// </summary>
        public ZodiacDeviceMode Mode
        {
            get { return _mode; }
            set
            {
                if (value == _mode)
                    return;
                var failed = false;
                LogVerbose("Change Mode from " + _mode + " to " + value);
                switch (value)
                {
                    case ZodiacDeviceMode.Idle:
                        {
                            // When connected, the firmware state is read first, and only answers 4
                            // and 7 are left actively with state request 0. Any other answer
                            // leaves the device as it is, yet _mode still becomes Idle.
                            if (IsConnected)
                            {
                                var ESTATE_Command = new ESTATE_Command();
                                ExecuteCommand(ESTATE_Command, true);
                                switch (ESTATE_Command.Answer)
                                {
                                    case "6":
                                        //autoStart does trigger a mode change when AutoStart.
                                        break;
                                    case "4":
                                        // 4 is the state requested on entering Calibrating. If
                                        // that entry had taken control, control is handed back
                                        // here with BLACKBOX false and the flag is cleared.
                                        SetStateRequest(0);
                                        if (_modeCalibratingDidTakeControl)
                                        {
                                            var c = new BLACKBOX_Command(false);
                                            ExecuteCommand(c, true);
                                            _modeCalibratingDidTakeControl = false;
                                        }
                                        break;
                                    case "7": //error state
                                        SetStateRequest(0);
                                        break;
                                }
                            }
                            else
                            {
                                // Without a full connection, a short 500 ms wait for idle is tried
                                // before requesting state 0. The change is rejected and _mode kept
                                // only when both fail.
                                if (!WaitForIdleState(500) && !SetStateRequest(0))
                                {
                                    failed = true;
                                }
                            }
                        }
                        break;
                    // On success the idle flag is cleared. A failed request still lets _mode
                    // become IdleApplicationSleep, because failed is never set in this case.
                    case ZodiacDeviceMode.IdleApplicationSleep:
                        if (SetStateRequest(7))
                        {
                            IsInIdleState = false;
                        }
                        break;
                    case ZodiacDeviceMode.Calibrating:
                        // Stored before control is taken, so an OnIsBlackBoxChanged call made in
                        // the meantime sees Calibrating and does not switch Mode back to Idle. As
                        // a result, _mode stays Calibrating even when the requests below fail.
                        _mode = ZodiacDeviceMode.Calibrating;
                        if (!Controllable)
                        {
                            RequestControl();
                            _modeCalibratingDidTakeControl = true;
                            Thread.Sleep(500);
                        }
                        // Both state 4 and the default probe tone must be accepted. The second
                        // command is skipped if the first one fails.
                        if (!SetStateRequest(4) || !ExecuteCommand(new DEFAULTPROBETONE_Command(false), true))
                        {
                            failed = true;
                        }
                        break;
                }
                if (!failed)
                    _mode = value;
            }
        }

        /// <summary>
        /// A change notifies the status sink on a separate task, so the setter returns without
        /// waiting for the sink. The task reads the property when it runs, so two quick changes can
        /// both report the latest value.
        /// </summary>
        public MeasurementType MeasurementType
        {
            get { return _measurementType; }
            set
            {
                if (_measurementType == value)
                    return;
                _measurementType = value;
                var task = new Task(() =>
                {
                    _statusSink.ActiveMeasurementTypeChanged(MeasurementType);
                });
                task.Start();
            }
        }

        /// <summary>
        /// The factory result is cast with as, so a port object that is not an ISerialPortRaw comes
        /// back as null.
        /// </summary>
        protected override ISerialPortRaw CreateSerialPort()
        {
            return _portFactory.CreateSerialPort() as ISerialPortRaw;
        }

        /// <summary>
        /// All three log overrides join their parts with no separator, so callers supply their own
        /// spacing.
        /// </summary>
        protected override void LogVerbose(params string[] texts)
        {
            _logger.WriteVerbose(string.Concat(texts));
        }

        protected override void LogWarning(params string[] texts)
        {
            _logger.WriteWarning(string.Concat(texts));
        }

        protected override void LogError(params string[] texts)
        {
            _logger.WriteError(string.Concat(texts));
        }

        /// <summary>
        /// Reports a device error to the application. Two kinds of DeviceException get localized
        /// text, every other exception keeps its own message, and the original exception travels as
        /// the inner exception. Without a status sink the error is only logged.
        /// </summary>
        protected override void SendError(Exception ex)
        {
            LogError("SendError(" + ex.Message + ")");
            if (_statusSink == null)
            {
                LogError("SendError says _statusSink == null");
                return;
            }

            var msgText = ex.Message;
            if (ex is DeviceException)
            {
                switch ((ex as DeviceException).Type)
                {
                    case DeviceExceptionEnum.DeviceIsPresentButInUse:
                        msgText = Resource.DeviceIsPresentButInUse;
                        break;
                    case DeviceExceptionEnum.DeviceIsPresentButInvalid:
                    case DeviceExceptionEnum.DeviceIsPresentButInvalidUsbDescriptor:
                        msgText = Resource.DeviceIsPresentButInvalid;
                        break;
                }
            }

            // Raised on a new task so the caller does not wait on the sink.
            var task = new Task(() => _statusSink.ErrorOccurred(new System.Exception(msgText, ex), true));
            task.Start();
        }

        /// <summary>
        /// Lines starting with CURRENTMEAS get false and every other line gets true. The base class
        /// decides what to do with the answer.
        /// </summary>
        protected override bool PortReadLog(string text)
        {
            return !text.StartsWith("CURRENTMEAS");
        }
        
        /// <summary>
        /// Unknown matches no target value, so the next assignment to Mode always passes the
        /// equality check and runs its switch.
        /// </summary>
        private void ResetAllStates()
        {
            Cache.Reset();
            _mode = ZodiacDeviceMode.Unknown;
        }

        protected override void Disconnected()
        {
            ResetAllStates();
            // Abort sends ABORT, stops every handler and calls _statusSink.MeasurementAborted()
            // when a sink exists.
            Abort();
            if (_statusSink != null)
            {
                _statusSink.Disconnected();
            }
        }

        /// <summary>
        /// The ABORT result is ignored, and each handler is stopped whether or not it was active.
        /// Stopped then puts the measurement type back to Tymp and, when measuring outside a
        /// sequence, puts Mode back to Idle.
        /// </summary>
        public void Abort()
        {
            ExecuteCommand(new ABORT_Command(), false); //could be that we alrdy stopped, so abort could say NOK.

            _tympMeasurementHandler.StopMeasurement();
            _sequenceMeasurementHandler.StopMeasurement();
            _reflexMeasurementHandler.StopMeasurement();
            _calibrationHandler.AbortCalibration();
            _etfpMeasurementHandler.StopMeasurement();
            if (_statusSink != null)
            {
                _statusSink.MeasurementAborted();
            }
            Stopped();
        }

        /// <summary>
        /// A probe-tip wait lights the probe LED. The same PROBELED command that Stopped uses for
        /// ProbeTip is sent here before the base implementation runs.
        /// </summary>
        protected override void Disconnecting()
        {
            if (IsPortConnected && MeasurementType == MeasurementType.ProbeTip)
            {
                ExecuteCommand(new PROBELED_Command("1", true, true, false, false), true);
            }
            base.Disconnecting();
        }

        /// <summary>
        /// An open port is not enough. Cache.InitializedSuccessfully is set only near the end of
        /// Connected, so IsConnected is false during connection setup, and methods that check it,
        /// such as SetEar and SetProbeToneFrequency, send nothing then.
        /// </summary>
        public override bool IsConnected
        {
            get { return IsPortConnected && Cache.InitializedSuccessfully; }
        }

        /// <summary>
        /// Runs after the port opens. It checks for error or boot-image firmware, brings the device
        /// to idle, reads device data and the license, chooses the active probe and control, and
        /// only then marks the cache initialized and reports Connected. The idle,
        /// device-information and detail failures call Disconnect and throw, while an empty license
        /// only throws.
        /// </summary>
        protected override void Connected()
        {
            // Setup is skipped while an upload is running; FirmwareUpgrade calls Connected itself
            // once the images are written.
            if (FirmwareuploadActive)
            {
                return;
            }

            // When Mode is Unknown, as after ResetAllStates, the ActiveProbe setter only clears
            // _readyForAutoStart and sends no command.
            ActiveProbe = ProbeType.None;

            var eStateCommand = new ESTATE_Command();
            // The version read during connection is compared, in the checks below, with the
            // version inside the FirmwareFileUplPgm image.
            var deviceFirmwareVersion = ConnectCommands.EVER.Version;
            if (ExecuteCommand(eStateCommand, false))
            {
                // State 3 with any other version means a reset: the user is told, SWRESET is sent
                // with a 1000 ms timeout, and setup stops here.
                if (eStateCommand.State == 3 && deviceFirmwareVersion != FirmwareFileVersionUplPgm)
                {
                    //restarting after error.
                    SendError(new Exception(Resource.FwState3Restart));
                    ExecuteText("SWRESET", 1000, false);
                    return;
                }
                if (deviceFirmwareVersion == FirmwareFileVersionUplPgm)
                {
                    //If device's firmware is in the same range as our UplPgm we will show a fw upgrade needed
                    SendError(new Exception(Resource.DeviceIsInFwUpgradeState));
                    // _statusSink is used here and in several later notifications without a null
                    // check, so a status sink must be set before connecting.
                    _statusSink.FirmwareUpgradeIsNeeded();
                    return;
                }
                // -1 is the error state that OnStateEvent also handles. Error details are fetched
                // on a background task, and setup stops.
                if (eStateCommand.State == -1)
                {
                    StartHandleErrorState();
                    return;
                }
            }

            // Each round waits up to 1 s for idle and, if the device is still not idle, requests
            // state 0. The loop ends on idle or after 30 s, which allows roughly 30 requests.
            if (!IsInIdleState)
            {
                _statusSink.Connecting();
                var swConnectingTimeout = Stopwatch.StartNew();
                while (swConnectingTimeout.ElapsedMilliseconds < 30000 && !WaitForIdleState(1000))
                {
                    SetStateRequest(0);
                }
            }

            if (!IsInIdleState)
            {
                //device is in some state we should not be
                Disconnect();
                throw new System.Exception("Connect Failed, could not get device into idle state");
            }

            if (!UpdateDeviceInformation())
            {
                Disconnect();
                throw new System.Exception("Connect Failed, could not update device information");
            }

            // The Enabled answer of EBLACKBOX decides Controllable for standalone units further
            // down.
            var eBlackBoxCommand = new EBLACKBOX_Command();
            var eMainUnitHwPressuresCommand = new EMAINUNITHWPRESSURECAL_Command();
            if (!ExecuteCommands(new List<ICommand> { eBlackBoxCommand, eMainUnitHwPressuresCommand }, false)) //these commands may fail
            {
                Disconnect();
                throw new System.Exception("Connect Failed, could execute device details commands");
            }

            SetDateAndTime();
            GetInstrumentType();

            // An Alpha keyboard marks a PC-based unit, and any other keyboard type marks a
            // standalone one. The subtype decides below whether control comes from the device's
            // black-box flag or is always granted.
            DeviceSubType subtype = FwConvertTypes.ToZodiacDeviceKeyboard(DeviceInformation.KeyboardType) == ZodiacDeviceKeyboard.Alpha ? DeviceSubType.PCBased : DeviceSubType.StandAlone;
            Cache.DeviceInfo = new DeviceInfo("Zodiac", "Zodiac", DeviceInformation.SerialNumber, null, DeviceType.FortesA, subtype);

            // Needs Cache.DeviceInfo from the line above, because it compares the counters against
            // it.
            UpdateMeasurementStatistics();

            // Capabilities come from decrypting the device license with its CPU id. An empty list
            // stops the connection with an exception, so an unlicensed unit never reaches the
            // initialized state.
            var caps = GetCapabilities();
            if (caps.Count == 0)
            {
                throw new System.Exception("No Valid License found");
            }
            foreach (var cap in caps)
            {
                LogVerbose("Enabled capability: " + cap.ToString());
            }

            Cache.HardwareInfo = FwConvertTypes.ToHardwareInfo(DeviceInformation, caps);

            // A logged firmware error is tracked, shown with the raw reply, and then cleared on
            // the device with CLEARERR, so it is not shown again on the next connect.
            var commandEerrlog = new EERRLOG_Command();
            ExecuteCommand(commandEerrlog, false);
            if (commandEerrlog.HasError)
            {
                TrackFeature("EERRLOG", commandEerrlog.SourceFile, commandEerrlog.ErrorType, commandEerrlog.ErrorLine);
                SendError(new Exception(Resource.DeviceHasAnErrorLogged + Environment.NewLine + Environment.NewLine + commandEerrlog.Reply));
                ExecuteTextAck("CLEARERR", 1000, false);
            }

            // From here on IsConnected is true, which the control setup below depends on, since
            // SetEar and SetProbeToneFrequency check it.
            Cache.InitializedSuccessfully = true;
            // The screener probe wins when both probes are available, and choosing it also arms
            // auto start.
            if (Cache.HardwareInfo.ScreenerProbeAvailable)
            {
                Cache.ActiveProbe = ProbeType.Screener;
                if (Cache.ActiveProbe == ProbeType.Screener)
                    _readyForAutoStart = true;
            }
            else if (Cache.HardwareInfo.DiagnosticProbeAvailable)
            {
                Cache.ActiveProbe = ProbeType.Diagnostic;
            }
            // Standalone units are controllable only when the device reports black-box mode
            // enabled; PC-based units always are.
            if (Cache.DeviceInfo.DeviceSubType == DeviceSubType.StandAlone)
            {
                Cache.Controllable = eBlackBoxCommand.Enabled;
            }
            else
            {
                Cache.Controllable = true;
            }

            // Sends the stored auto-start sensitivity and, through OnIsBlackBoxChanged, the
            // requested probe, ear, probe tone and sound options.
            if (Cache.Controllable)
            {
                SendAutoStartHighSensitivityEnabled();
                //set controllable
                OnIsBlackBoxChanged(true); //updates the activeProbe
            }

            if (_statusSink != null)
            {
                _statusSink.HardwareInfoChanged(Cache.HardwareInfo);
                _statusSink.Connected();
            }
            if (_zodiacStatusSink != null)
            {
                _zodiacStatusSink.ControllableChanged(Cache.Controllable);
                _zodiacStatusSink.ActiveProbeChanged(Cache.ActiveProbe);
            }
            // Assigned to the field rather than the property, so no state request is sent; the
            // device was already brought to idle above.
            _mode = ZodiacDeviceMode.Idle;
            TrackFeature("Connected", Cache.DeviceInfo.DeviceSubType == DeviceSubType.StandAlone ? "StandAlone" : "PCBased", Cache.HardwareInfo.DeviceSegment);
        }

        /// <summary>
        /// Called when control of the device changes. Losing control clears the cached ear and
        /// probe tone, and gaining it sends the requested settings again. Cache.Controllable is set
        /// first because SetProbeToneFrequency returns early while it is false.
        /// </summary>
        protected override void OnIsBlackBoxChanged(bool blackbox)
        {
            //eg. boot. device controllable functionality
            Cache.Controllable = blackbox;
            // Zeroing Cache.ProbeToneFrequency makes the next gain of control see a difference
            // from any nonzero requested frequency and resend it. For example, a requested 1000
            // against a cached 0 calls SetProbeToneFrequency(1000).
            if (!blackbox)
            {
                Cache.Ear = Ear.Unknown;
                Cache.ProbeToneFrequency = 0;
            }
            else
            {
                // If no probe has been requested yet, the screener is used when present and the
                // diagnostic probe otherwise.
                if (_probeType == ProbeType.None)
                {
                    _probeType = HardwareInfo.ScreenerProbeAvailable ? ProbeType.Screener : ProbeType.Diagnostic;
                }
                if (_probeToneFrequency != Cache.ProbeToneFrequency)
                {
                    SetProbeToneFrequency(_probeToneFrequency);
                }
                // The cache takes the requested ear and probe without checking the command's
                // result.
                ExecuteCommand(new PROBEANDEAR_Command(FwConvertTypes.ToFwString(_probeType), FwConvertTypes.ToFwString(_ear)), false);
                Cache.Ear = _ear;
                Cache.ActiveProbe = _probeType;
                // Cache.ActiveProbe already equals the value, so the setter sends no command but
                // sets or clears _readyForAutoStart for the chosen probe.
                ActiveProbe = _probeType;

                // Any mode other than Idle or Calibrating, including Measuring, is forced back to
                // Idle. The idle flag is set even if that Mode change did not succeed.
                if (Mode != ZodiacDeviceMode.Idle && Mode != ZodiacDeviceMode.Calibrating)
                {
                    Mode = ZodiacDeviceMode.Idle;
                    if (!IsInIdleState)
                    {
                        IsInIdleState = true;
                    }
                }
                SendDeviceSoundOptions();
            }

            if (_zodiacStatusSink != null)
            {
                _zodiacStatusSink.ControllableChanged(Cache.Controllable);
            }
        }

        protected override string GetComPortName(int usbVid, int usbPid)
        {
            return _usbUtility.GetComPortName(usbVid, usbPid);
        }

        /// <summary>
        /// Maps each firmware event keyword to the method that parses its argument. Measurement,
        /// transfer, sequence, calibration and ETFP events go to the handlers, while probe,
        /// measurement-state, live-value and log events stay in this class.
        /// </summary>
        void AddMyEventHandlers()
        {
            AddEventHandlers(new Dictionary<string, Action<string>>
            {
                {"TYMPD", _tympMeasurementHandler.Handle_TYMPD},
                {"ENDTYMP", _tympMeasurementHandler.Handle_ENDTYMP},

                {"REFD", _reflexMeasurementHandler.Handle_REFD},
                {"REFEND", _reflexMeasurementHandler.Handle_REFEND},
                {"REFHIGHSOUND", _reflexMeasurementHandler.Handle_REFHIGHSOUND},

                {"DATATRANSFEREND", _dataTransferHandler.Handle_DATATRANSFEREND},

                {"TYMPTRANSFER", _dataTransferHandler.Handle_TYMPTRANSFER},
                {"TYMPTRANSFEREND", _dataTransferHandler.Handle_TYMPTRANSFEREND},
                {"TYMPTRANSD", _dataTransferHandler.Handle_TYMPTRANSD},

                {"REFLEXTRANSFER", _dataTransferHandler.Handle_REFLEXTRANSFER},
                {"REFLEXTRANSFEREND", _dataTransferHandler.Handle_REFLEXTRANSFEREND},
                {"REFLEXTRANSD", _dataTransferHandler.Handle_REFLEXTRANSD},

                {"ETFPTRANSFER", _dataTransferHandler.Handle_ETFPTRANSFER },
                {"ETFPTRANSFEREND", _dataTransferHandler.Handle_ETFPTRANSFEREND},
                {"ETFPTRANSD", _dataTransferHandler.Handle_ETFPTRANSD},
                {"YRECORDTRANSFER", _dataTransferHandler.Handle_YRECORDTRANSFER},
                {"YRECORDERTRANSD", _dataTransferHandler.Handle_YRECORDERTRANSD},
                {"YRECORDERTRANSFEREND", _dataTransferHandler.Handle_YRECORDERTRANSFEREND},

                {"REFSTART", _sequenceMeasurementHandler.Handle_REFSTART},
                {"ENDMEASSEQ", _sequenceMeasurementHandler.Handle_ENDMEASSEQ},
                {"REFVERITH", _sequenceMeasurementHandler.Handle_REFVERITH},

                {"TSTPMPSETPRESSTATUSEVENT", _calibrationHandler.Handle_TSTPMPSETPRESSTATUSEVENT},
                {"TSTPMPSAFETYPRSRELHWEVENT", _calibrationHandler.Handle_TSTPMPSAFETYPRSRELHWEVENT},
                {"PRBCHKRESULT", _calibrationHandler.Handle_PRBCHKRESULT},
                {"ADMITTANCECALIBEVENT", _calibrationHandler.Handle_ADMITTANCECALIBEVENT},
                {"ADMITTANCECALIBRESULT", _calibrationHandler.Handle_ADMITTANCECALIBRESULT},
                {"ADMITTANCECALIBH0Y0", _calibrationHandler.Handle_ADMITTANCECALIBH0Y0},
                {"ADMITTANCECALIBERROR", _calibrationHandler.Handle_ADMITTANCECALIBERROR},

                {"ETFPD", _etfpMeasurementHandler.Handle_ETFPD},
                {"ENDETFP", _etfpMeasurementHandler.Handle_ENDETFP},

                {"MEASEVENT", Handle_MEASEVENT},
                {"PROBEEVENT", Handle_PROBEEVENT},
                {"PROBEBUTTONEVENT", Handle_PROBEBUTTONEVENT},
                {"CONTRAPHONEEVENT", Handle_CONTRAPHONEEVENT},
                {"CURRENTMEAS", Handle_CURRENTMEAS},
                {"LOGEVENT", Handle_LOGEVENT},
            });
        }

        /// <summary>
        /// Parses a live reading. Fields 0 and 1 form the complex admittance, field 2 is the
        /// pressure, field 3 is "0" when inFrontOfEar is true, fields 4 and 5 are the baseline's
        /// real and imaginary parts, and field 6 gives the milliseconds used by the Y recorder. The
        /// reading updates the live display, feeds Y-recorder points, and sets the probe status
        /// from field 3.
        /// </summary>
        void Handle_CURRENTMEAS(string arg)
        {
            // Ignored while connecting, while uploading firmware, or before a status sink exists.
            if (Connecting || FirmwareuploadActive || _statusSink == null)
            {
                return;
            }
            var stringInput = FwStringParser.SplitQuoted(arg, true);
            var tm = FwConvert.ToComplex(stringInput[0], stringInput[1]);
            var Pe = FwConvert.ToDouble(stringInput[2]);
            var inFrontOfEar = stringInput[3] == "0";
            var yBaseline = new Complex(FwConvert.ToDouble(stringInput[4]), FwConvert.ToDouble(stringInput[5]));
            LastAdmittanceBaseline = yBaseline;

            // Live values are not shown while calibrating.
            if (Mode != ZodiacDeviceMode.Calibrating && Mode != ZodiacDeviceMode.IdleForCalibrations)
            {
                _statusSink.CurrentValuesChanged(yBaseline, new AdmittancePressurePoint(Pe, tm), DateTime.Now);
            }

            if (MeasurementType == MeasurementType.YRecorder)
            {
                // For example, a field 6 of 250 adds 0.25 s, and after 120 such events the total
                // reaches 30 s and the recording ends below.
                _yRecorderTimer_s += 0.001 * FwConvert.ToDouble(stringInput[6]); //will not add anything if it is pause.

                if (_yRecorderStartedNow)
                {
                    // The first reading after YRecorderStartedNow fixes the baseline that every
                    // later point of this recording uses.
                    YRecorderBaseline = yBaseline;
                    _yRecorderStartedNow = false;
                }

                // Time is rounded to milliseconds, so 12.34567 s becomes 12.346.
                var admittanceTestPoint = new AdmittanceTimePoint(Math.Round(_yRecorderTimer_s, 3), tm, YRecorderBaseline);

                _reflexMeasurementHandler.ReflexDataSink.ReflexPointsMeasured(new List<AdmittanceTimePoint> { admittanceTestPoint });

                // Stopped runs before the completion call, so the measurement type is already back
                // to Tymp when the sink learns the curve is complete.
                if (_yRecorderTimer_s >= 30)
                {
                    Stopped();
                    _reflexMeasurementHandler.ReflexDataSink.ReflexCurveCompleted(Complex.Zero, true, true, ThresholdStatus.NotFound, YRecorderBaseline, 0);
                }
            }

            // A screener that was IdleNoEar and now reports a nonzero field 3 moves to Idle. A
            // reading with field 3 equal to "0" while the status is still Unknown sets IdleInEar.
            if (!inFrontOfEar && Cache.ProbeStatus == ProbeStatus.IdleNoEar && Cache.ActiveProbe == ProbeType.Screener)
            {
                OnProbeStatus(ProbeStatus.Idle);
            }

            if (inFrontOfEar && Cache.ProbeStatus == ProbeStatus.Unknown)
            {
                OnProbeStatus(ProbeStatus.IdleInEar);
            }
        }

        /// <summary>
        /// Resets the Y-recorder clock. The baseline from the last reading is used until the next
        /// CURRENTMEAS replaces it.
        /// </summary>
        internal void YRecorderStartedNow()
        {
            _yRecorderTimer_s = 0;
            _yRecorderStartedNow = true;
            YRecorderBaseline = LastAdmittanceBaseline;
        }

        /// <summary>
        /// Field 0 carries the probe status. An unknown value is logged but still passed on, so the
        /// cached status becomes Unknown.
        /// </summary>
        void Handle_MEASEVENT(string arg)
        {
            if (Connecting || FirmwareuploadActive)
            {
                return;
            }
            var stringInput = FwStringParser.SplitQuoted(arg, true);

            var probeStatus = FwConvertTypes.ToProbeStatus(stringInput[0]);
            if (probeStatus == ProbeStatus.Unknown)
            {
                LogError(string.Format("MEASEVENT: {0}, not in specification.", stringInput[0]));
            }
            OnProbeStatus(probeStatus);
        }

        /// <summary>
        /// Applies a new probe status. It may request an automatic start, arm auto start, or abort
        /// a Y-recorder curve. Only on an actual change does it reset the measurement type when the
        /// ear is lost and notify the sink.
        /// </summary>
        void OnProbeStatus(ProbeStatus probestatus)
        {
            var statusChanged = Cache.ProbeStatus != probestatus;

            if (probestatus == ProbeStatus.Idle && Cache.ProbeStatus == ProbeStatus.TertiaryTymp)
            {
                //Our MeasurementEvent in the device.cpp wont look for the tube state, so it will always give an id in ear when completing a tymp auto.
                //but our state is already idle
                return;
            }

            Cache.ProbeStatus = probestatus;

            // Auto start fires on every TertiaryTymp report in Idle while it is armed, even if the
            // status did not change.
            if (Mode == ZodiacDeviceMode.Idle && probestatus == ProbeStatus.TertiaryTymp && _readyForAutoStart && _statusSink != null)
            {
                _statusSink.StartRequested();
            }
            else if (Mode == ZodiacDeviceMode.Idle && statusChanged && !_readyForAutoStart && ActiveProbe == ProbeType.Screener) //When IdleInEar we dont show the icon to wake up because we can assume we want to autostart
            {
                // The first status change in Idle with a screener and auto start not yet armed
                // only arms it; the start waits for a later TertiaryTymp.
                _readyForAutoStart = true;
            }
            else if (MeasurementType == MeasurementType.YRecorder && probestatus == ProbeStatus.IdleNoEar)
            {
                // Losing the ear during a Y recording aborts the curve. This branch is skipped
                // when one of the earlier branches matched.
                _reflexMeasurementHandler.ReflexDataSink.ReflexCurveAborted();
            }

            if (statusChanged)
            {
                // Losing the ear also ends any probe-tip wait or Y-recorder mode by returning to
                // Tymp.
                if (probestatus == ProbeStatus.IdleNoEar)
                {
                    MeasurementType = MeasurementType.Tymp;
                }
                if (_statusSink != null)
                {
                    _statusSink.ProbeStatusChanged(Cache.ProbeStatus);
                }
            }
        }

        /// <summary>
        /// True only for TertiaryTymp and IdleInEar. StartTympMeasurement and StartSequence also
        /// accept a screener while this is false.
        /// </summary>
        public bool ReadyForMeasurement
        {
            get { return new[] { ProbeStatus.TertiaryTymp, ProbeStatus.IdleInEar }.Contains(Cache.ProbeStatus); }
        }

        /// <summary>
        /// Field 0 names the probe, and fields 1 and 2 are the pressed and released flags, each "1"
        /// when set. A report with neither flag set is ignored, and one with both set does nothing
        /// on the active probe. Buttons wake a sleeping application, act on the active probe, or
        /// make another probe active.
        /// </summary>
        void Handle_PROBEBUTTONEVENT(string arg)
        {
            var stringInput = FwStringParser.SplitQuoted(arg, true);
            var type = FwConvertTypes.ToProbeType(stringInput[0]);
            var pressed = stringInput[1] == "1";
            var released = stringInput[2] == "1";
            if (!pressed && !released)
            {
                return;
            }

            if (Mode == ZodiacDeviceMode.IdleApplicationSleep)
            {
                _statusSink.Wakeup();
            }
            else if (type == Cache.ActiveProbe)
            {
                if (pressed && !released)
                {
                    // In Tymp mode a press toggles the ear, unless a measurement is running.
                    if (MeasurementType == MeasurementType.Tymp && Mode != ZodiacDeviceMode.Measuring)
                    {
                        SetEar(FwConvertTypes.ToTheOtherEar(Cache.Ear));
                        _statusSink.EarChanged(Cache.Ear);
                    }
                }
                else if (released && !pressed)
                {
                    // A release starts a Tymp measurement when auto start is not armed and starts
                    // a probe check in IdleForCalibrations. In every other case, including Idle
                    // with auto start armed, it aborts.
                    if (Mode == ZodiacDeviceMode.Idle && MeasurementType == MeasurementType.Tymp && !_readyForAutoStart)
                    {
                        _statusSink.StartRequested();
                    }
                    else if (Mode == ZodiacDeviceMode.IdleForCalibrations)
                    {
                        _calibrationHandler.StartProbeCheck(false);
                    }
                    else
                    {
                        Abort();
                    }
                }
            }
            else if (MeasurementType == MeasurementType.Tymp && LastStateEvent != 6 && WaitForIdleState(1000))
            {
                // A button on another probe makes that probe active only in Tymp mode, outside
                // state 6, and once the device reaches idle within one second.
                ActiveProbe = type;
                _zodiacStatusSink.ActiveProbeChanged(type);
            }
        }

        /// <summary>
        /// Updates only the cached probe and informs the Zodiac sink. The requested _probeType is
        /// left as it is, so OnIsBlackBoxChanged may later send a different probe.
        /// </summary>
        void Handle_PROBEEVENT(string arg)
        {
            var type = FwConvertTypes.ToProbeType(FwStringParser.SplitQuoted(arg, true)[0]);
            if (Cache.ActiveProbe != type)
            {
                Cache.ActiveProbe = type;
                if (_zodiacStatusSink != null)
                {
                    _zodiacStatusSink.ActiveProbeChanged(type);
                }
            }
        }

        /// <summary>
        /// Any running calibration is aborted first. Field 1 must be "0"; otherwise an error is
        /// shown and nothing changes. A field 0 of "0" removes the contra phone, and any other
        /// value queries the connected one. The stored level calibration is dropped in both of
        /// these cases.
        /// </summary>
        void Handle_CONTRAPHONEEVENT(string arg)
        {
            _calibrationHandler.AbortCalibration();
            var response = FwStringParser.SplitQuoted(arg, true);
            if (response[1] != "0")
            {
                SendError(new System.Exception(Resource.ContraPhoneIsUnknown));
                return;
            }
            if (response[0] == "0")
            {
                Cache.HardwareInfo.DiagnosticProbe.ContraPhone = null;
            }
            else
            {
                Cache.HardwareInfo.DiagnosticProbe.ContraPhone = FwConvertTypes.ToContraPhone(GetConnectedContraPhone(true));
            }
            Cache.LevelCalibration = null;
            _statusSink.HardwareInfoChanged(Cache.HardwareInfo);
        }

        void Handle_LOGEVENT(string arg)
        {
        }
         
        /// <summary>
        /// Only the pump pressure safety limit flag, alone or with others, leads to a restart.
        /// </summary>
        private static bool TryRestart(FwErrors errors)
        {
            return errors.HasFlag(FwErrors.status_NOK_Pump_PresSafeLimExceeded);
        }

        /// <summary>
        /// Moves a known error out of the list and writes it with its localized text, so the
        /// generic loop in FwErrorsToInfo does not print it a second time.
        /// </summary>
        private static void MaybeAddErrorText(IList<FwErrors> elist, StringBuilder sb, FwErrors error, string msg)
        {
            if (elist.Contains(error))
            {
                sb.AppendLine(FwConvert.ToFwHexString((int)error) + " = " + msg);
                elist.Remove(error);
            }
        }

        /// <summary>
        /// Every nonzero FwErrors value. Zero is left out because HasFlag with zero is true for any
        /// value.
        /// </summary>
        internal static readonly IList<FwErrors> _fwErrorList = Enum.GetValues(typeof(FwErrors)).Cast<FwErrors>().Where(e => (uint)e != 0).ToList();

        /// <summary>
        /// Counts constructed instances, and each constructor call takes the next number.
        /// </summary>
        private static int _instanceCount = 0;

        /// <summary>
        /// For example, a value combining two defined flags yields both of them, in declaration
        /// order.
        /// </summary>
        private static IList<FwErrors> FlagsToList(FwErrors errors)
        {
            var l = new List<FwErrors>();
            foreach (var flag in _fwErrorList)
            {
                if (errors.HasFlag(flag))
                {
                    l.Add(flag);
                }
            }
            return l;
        }

        /// <summary>
        /// Each line holds the hex code, " = ", and a text. For example, the pump limit flag plus
        /// the probe flag plus one other flag gives the two localized lines first, then the
        /// remaining flag with its enum name.
        /// </summary>
        internal static string FwErrorsToInfo(FwErrors errors)
        {
            var sb = new StringBuilder();

            var elist = FlagsToList(errors);

            MaybeAddErrorText(elist, sb, FwErrors.status_NOK_Pump_PresSafeLimExceeded, Resource.FwError_NOK_Pump_PresSafeLimExceeded);
            MaybeAddErrorText(elist, sb, FwErrors.status_NOK_Probe, Resource.FwError_NOK_Probe);

            foreach (var error in elist)
            {
                sb.AppendLine(FwConvert.ToFwHexString((int)error) + " = " + error.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Runs HandleErrorState on a task so that the caller, Connected or a state event, returns
        /// at once.
        /// </summary>
        void StartHandleErrorState()
        {
            var task = new Task(HandleErrorState);
            task.Start();
        }

        /// <summary>
        /// Builds one message from the flags GETERROR returns and shows it. When the pump pressure
        /// flag is set, the device is also restarted.
        /// </summary>
        void HandleErrorState()
        {
            var sb = new StringBuilder();
            sb.AppendLine(Resource.UnrecoverableErrorsOccured);
            var needReset = false;
            var c = new GETERROR_Command();
            Thread.Sleep(1000); //one second delay becsue of that the .exe needs to start
            if (ExecuteCommand(c, false))
            {
                sb.Append(FwErrorsToInfo(c.Errors));
                if (TryRestart(c.Errors))
                {
                    needReset = true;
                    sb.AppendLine();
                    sb.AppendLine(Resource.DeviceWillBeRestarted);
                }
            }
            else
            {
                sb.AppendLine(Resource.FailedToGetErrorDetails);
            }

            SendError(new System.Exception(sb.ToString()));

            if (needReset)
            {
                // SetStateRequest runs before the counter check, so it is tried up to 11 times
                // with 10 one-second pauses. SWRESET is sent whether or not a request succeeded.
                int i = 0;
                while (!SetStateRequest(3) && i++ < 10)
                {
                    Thread.Sleep(1000);
                }
                ExecuteText("SWRESET", 1000, false);
            }
        }

        protected override void UnhandledEvent(string eventWithArg)
        {
            LogWarning("UnhandledEvent(" + eventWithArg + ")");
        }

        /// <summary>
        /// State -1 starts the same error handling that Connected uses. State 6 is reported as
        /// IdleInEar without changing Cache.ProbeStatus.
        /// </summary>
        protected override void OnStateEvent(int state)
        {
            switch (state)
            {
                case -1:
                    StartHandleErrorState();
                    break;
                case 6:
                    _statusSink.ProbeStatusChanged(ProbeStatus.IdleInEar);
                    break;
            }
        }

        /// <summary>
        /// Passes the sink to five of the handlers; the sequence handler does not get it here.
        /// </summary>
        public void SetStatusSink(IImmittanceStatusSink sink)
        {
            _statusSink = sink;
            _calibrationHandler.SetStatusSink(sink);
            _dataTransferHandler.SetStatusSink(sink);
            _reflexMeasurementHandler.SetStatusSink(sink);
            _tympMeasurementHandler.SetStatusSink(sink);
            _etfpMeasurementHandler.SetStatusSink(sink);
        }

        /// <summary>
        /// Accepts the flag and does nothing with it.
        /// </summary>
        public void SetUseOnlyOTOair(bool useOnlyOtoair) { }

        public DeviceInfo DeviceInfo
        {
            get { return Cache.DeviceInfo; }
        }

        /// <summary>
        /// Joins the parts with Tracking.FeatureText and sends the result as one feature.
        /// </summary>
        internal void TrackFeature(params string[] features)
        {
            string featurestring = Tracking.FeatureText(features);
            _tracking.TrackFeature(featurestring);
        }

        /// <summary>
        /// Starts at once with a screener or with a probe already in the ear. Otherwise an
        /// automatic request lights the probe LED, arms auto start and switches to ProbeTip, so a
        /// later TertiaryTymp status in Idle can request the start. A manual request in that case
        /// does nothing.
        /// </summary>
        public void StartTympMeasurement(ITympDeviceSettings settings, bool isManual = false, double? manualTympPressure = null)
        {
            TrackFeature("PcTymp", settings.ProbeToneFrequency.ToString(), ActiveProbe.ToString());
            if (ActiveProbe == ProbeType.Screener || ReadyForMeasurement)
            {
                _tympMeasurementHandler.StartTympMeasurement(settings, isManual, manualTympPressure);
            }
            else if (!isManual)
            {
                _readyForAutoStart = true;
                ExecuteCommand(new PROBELED_Command("1", false, true, false, false), true);
                MeasurementType = MeasurementType.ProbeTip;
            }
        }

        public void StopTympButKeepPressure()
        {
            _tympMeasurementHandler.StopTympButKeepPressure();
        }

        public void UpdatePressure(double pressure)
        {
            _tympMeasurementHandler.UpdatePressure(pressure);
        }

        /// <summary>
        /// Given to three handlers, so live, transferred and sequence tymp data all reach the same
        /// sink.
        /// </summary>
        public void SetTympDataSink(ITympDataSink sink)
        {
            _tympMeasurementHandler.SetTympDataSink(sink);
            _dataTransferHandler.SetTympDataSink(sink);
            _sequenceMeasurementHandler.SetTympDataSink(sink);
        }

        /// <summary>
        /// Does nothing unless the probe is in the ear, meaning TertiaryTymp or IdleInEar. Unlike
        /// tymp, the screener gets no exception here.
        /// </summary>
        public void StartReflexMeasurement(IReflexDeviceSettings settings)
        {
            if (ReadyForMeasurement)
            {
                _reflexMeasurementHandler.StartReflexMeasurement(settings);
            }
        }

        public void ResumeReflexMeasurement(bool resume, bool isHighSoundPause)
        {
            _reflexMeasurementHandler.ResumeReflexMeasurement(resume, isHighSoundPause);
        }

        public void SetReflexDataSink(IReflexDataSink sink)
        {
            _reflexMeasurementHandler.SetReflexDataSink(sink);
            _dataTransferHandler.SetReflexDataSink(sink);
            _sequenceMeasurementHandler.SetReflexDataSink(sink);
        }

        /// <summary>
        /// _ear is always kept, so OnIsBlackBoxChanged can apply it later. The device is told only
        /// when it is controllable, the ear differs from the cache, and IsConnected is true. While
        /// the device is not connected, the cache still takes the new ear.
        /// </summary>
        public void SetEar(Ear ear)
        {
            _ear = ear;
            if (Cache.Controllable && Cache.Ear != ear)
            {
                Cache.Ear = ear;
                if (IsConnected)
                {
                    ExecuteCommand(new PROBEANDEAR_Command(FwConvertTypes.ToFwString(Cache.ActiveProbe), FwConvertTypes.ToFwString(ear)), true);
                }
            }
        }

        public int ActiveProbeToneFrequency
        {
            get { return Cache.ProbeToneFrequency; }
        }

        /// <summary>
        /// Selecting the screener arms auto start and selecting any other probe clears it, in every
        /// mode. The probe is stored and sent only in Idle, Calibrating and IdleForCalibrations. In
        /// other modes, such as Measuring, the request changes only the auto-start flag.
        /// </summary>
        public ProbeType ActiveProbe
        {
            get { return Cache.ActiveProbe; }
            set
            {
                _readyForAutoStart = value == ProbeType.Screener;

                switch (Mode)
                {
                    case ZodiacDeviceMode.Idle:
                        _probeType = value;
                        if (Cache.Controllable && Cache.ActiveProbe != value)
                        {
                            Cache.ActiveProbe = value;
                            // Waits up to one second for idle, and the command is sent even if
                            // idle was not reached.
                            WaitForIdleState(1000);
                            ExecuteCommand(new PROBEANDEAR_Command(FwConvertTypes.ToFwString(value), FwConvertTypes.ToFwString(Cache.Ear)), true);
                        }
                        return;

                    case ZodiacDeviceMode.Calibrating:
                        _probeType = value;
                        if (Cache.Controllable && Cache.ActiveProbe != value)
                        {
                            // A calibration that was actually aborted gets half a second before
                            // the probe switch.
                            if (_calibrationHandler.AbortCalibration())
                            {
                                Thread.Sleep(500);
                            }
                            Cache.ActiveProbe = value;
                            ExecuteCommand(new PROBEANDEAR_Command(FwConvertTypes.ToFwString(value), FwConvertTypes.ToFwString(Cache.Ear)), true);
                            // The pump's probe-select valve follows the new probe, using that
                            // probe's port number plus one; port 0, for example, sends
                            // TSTPMPSETPROBESELVALVE 1.
                            int port = (value == ProbeType.Screener) ? DeviceInformation.QuickCheckProbe.Port : DeviceInformation.DiagnosticProbe.Port;
                            ExecuteTextAck("TSTPMPSETPROBESELVALVE " + (port + 1), 1000, true);
                            _zodiacStatusSink.ActiveProbeChanged(value);
                        }
                        return;
                    case ZodiacDeviceMode.IdleForCalibrations:
                        // Calibration is aborted even when the probe does not change.
                        _calibrationHandler.AbortCalibration();
                        _probeType = value;
                        if (Cache.Controllable && Cache.ActiveProbe != value)
                        {
                            Thread.Sleep(500);
                            Cache.ActiveProbe = value;
                            ExecuteCommand(new PROBEANDEAR_Command(FwConvertTypes.ToFwString(value), FwConvertTypes.ToFwString(Cache.Ear)), true);
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// Besides storing the sink, sets AutoConnect; this is the only place in this class that
        /// does so.
        /// </summary>
        public void SetZodiacStatusSink(IZodiacDeviceStatusSink zodiacDeviceStatusSink)
        {
            _zodiacStatusSink = zodiacDeviceStatusSink;
            AutoConnect = true;
        }

        public HardwareInfo HardwareInfo
        {
            get { return Cache.HardwareInfo; }
        }

        /// <summary>
        /// Maximum stimulus levels per signal type. GetMaxStimulusLevel chooses a table by output
        /// transducer and, for ipsi, by pulsed or steady stimulation. The steady ipsi table lists
        /// only two signal types.
        /// </summary>
        private readonly Dictionary<ReflexSignalType, int> StimulusLevelMaxInsertIpsiPulsed = new Dictionary<ReflexSignalType, int>
        {
            {ReflexSignalType.NoiseNarrow, 110},
            {ReflexSignalType.CliqueNarrow, 115},
            {ReflexSignalType.PuretoneTriggered, 110},
            {ReflexSignalType.ClickTriggered, 115},
            {ReflexSignalType.CliqueW1, 115},
            {ReflexSignalType.PuretoneTriggeredLow, 105},
            {ReflexSignalType.PuretoneTriggeredHalf, 105},
            {ReflexSignalType.PuretoneTriggeredHigh, 105},
        };

        private readonly Dictionary<ReflexSignalType, int> StimulusLevelMaxInsertIpsiSteady = new Dictionary<ReflexSignalType, int>
        {
            {ReflexSignalType.NoiseNarrow, 100}, 
            {ReflexSignalType.CliqueNarrow, 100},
        };

        private readonly Dictionary<ReflexSignalType, int> StimulusLevelMaxInsertContra = new Dictionary<ReflexSignalType, int>
        {
            {ReflexSignalType.Tone, 105},
            {ReflexSignalType.NoiseNarrow, 115},
            {ReflexSignalType.CliqueNarrow, 120},
            {ReflexSignalType.PuretoneTriggered, 120},
            {ReflexSignalType.ClickTriggered, 120},
            {ReflexSignalType.CliqueW1, 120},
            {ReflexSignalType.PuretoneTriggeredLow, 110},
            {ReflexSignalType.PuretoneTriggeredHalf, 110},
            {ReflexSignalType.PuretoneTriggeredHigh, 110},
        };

        private readonly Dictionary<ReflexSignalType, int> StimulusLevelMaxTDH39Contra = new Dictionary<ReflexSignalType, int>
        {
            {ReflexSignalType.Tone, 100},
            {ReflexSignalType.NoiseNarrow, 120},
            {ReflexSignalType.CliqueNarrow, 120},
            {ReflexSignalType.PuretoneTriggered, 120},
            {ReflexSignalType.ClickTriggered, 120},
            {ReflexSignalType.CliqueW1, 120},
            {ReflexSignalType.PuretoneTriggeredLow, 110},
            {ReflexSignalType.PuretoneTriggeredHalf, 110},
            {ReflexSignalType.PuretoneTriggeredHigh, 110},
        };

        /// <summary>
        /// Returns the stored dictionary itself, so any change a caller makes stays for later
        /// calls. For example, Ipsi with pulsedStimulus false returns the steady table, where
        /// CliqueNarrow is 100. Unknown and any unlisted value throw ArgumentException.
        /// </summary>
        public Dictionary<ReflexSignalType, int> GetMaxStimulusLevel(ContraPhoneType contraPhoneType, bool pulsedStimulus)
        {
            switch (contraPhoneType)
            {
                case ContraPhoneType.Insert: return StimulusLevelMaxInsertContra;
                case ContraPhoneType.TDH39: return StimulusLevelMaxTDH39Contra;
                case ContraPhoneType.Ipsi:
                    return pulsedStimulus
                        ? StimulusLevelMaxInsertIpsiPulsed
                        : StimulusLevelMaxInsertIpsiSteady;
                case ContraPhoneType.Unknown: throw new ArgumentException(string.Format("Undefined contra probe: {0}", contraPhoneType));
            }
            throw new ArgumentException(string.Format("Undefined contra probe: {0}", contraPhoneType));
        }

        /// <summary>
        /// With a screener or with a probe in the ear, the sequence handler starts. A successful
        /// real sequence is reported as IdleInEar, and any tymp settings in the list also go to the
        /// tymp handler. A diagnostic probe not yet in the ear, for a single screening, waits in
        /// ProbeTip mode the same way StartTympMeasurement does.
        /// </summary>
        public void StartSequence(IList<IDeviceSettings> deviceSettings, int probetoneFrequency, bool isSequence, bool isScreening)
        {
            if (ActiveProbe == ProbeType.Screener || ReadyForMeasurement)
            {
                if (_sequenceMeasurementHandler.StartSequenceMeasurement(deviceSettings, probetoneFrequency, isSequence) &&
                    isSequence)
                {
                    _statusSink.ProbeStatusChanged(ProbeStatus.IdleInEar);
                }

                // SingleOrDefault throws when the list holds more than one tymp settings object,
                // so at most one is allowed.
                var tympSettings = deviceSettings.Where(dev => dev is ITympDeviceSettings).SingleOrDefault() as ITympDeviceSettings;
                if (tympSettings != null)
                {
                    _tympMeasurementHandler.SetMeasurementSettings(tympSettings);
                }
            }
            else if (ActiveProbe == ProbeType.Diagnostic && !ReadyForMeasurement && !isSequence && isScreening)
            {
                _readyForAutoStart = true;
                ExecuteCommand(new PROBELED_Command("1", false, true, false, false), true);
                MeasurementType = MeasurementType.ProbeTip;
            }
        }

        public void SetSequenceDataSink(ISequenceDataSink sequenceSink)
        {
            _sequenceMeasurementHandler.SetSequenceDataSink(sequenceSink);
        }

        public bool Controllable { get { return Cache.Controllable; } }

        public void RequestControl()
        {
            TrackFeature("TakeControl");
            ExecuteCommand(new BLACKBOX_Command(true), true); // no correct response message - requires execution on serial thread
            ExecuteCommand(new ESTATE_Command(), true); //did a hard set device.BlackBox = true. So when we get controll back we need to update the device state so we dont block the other state changes.
        }

        public void GetAllData()
        {
            TrackFeature("GetAllData");
            _dataTransferHandler.GetAllData();
        }

        public void DeleteAllData()
        {
            ExecuteCommand(new DELETEALLDATA_Command(), true);
        }

        /// <summary>
        /// Returns false when the query fails, and otherwise the device's answer read as a bool.
        /// </summary>
        public bool HasData()
        {
            var dataSavedCommand = new EDATASAVED_Command();
            if (!ExecuteCommand(dataSavedCommand, true))
            {
                return false;
            }
            return FwConvert.ToBool(dataSavedCommand.Answer);
        }

        public IZodiacCalibration Calibration
        {
            get { return _calibrationHandler; }
        }

        /// <summary>
        /// Dropped during calibration and while a previous update is still running. Otherwise the
        /// work runs on a task, so the caller never waits for the pause or the idle check.
        /// </summary>
        public void UpdateProbetoneFrequencyAndPressure(int probetoneFrequency, double pressure, StimulusOutput stimulusOutput, ThresholdSearch thresholdSearch)
        {
            if (Mode != ZodiacDeviceMode.Calibrating)
            {
                if (!_lastUpdateActive) //stepping pressure and frequnecy at the same time will devalidate the activeProbe for zodiac so pglicious. pump moves
                {
                    var task = new Task(() => UpdateProbetoneFrequencyAndPressureDelayed(probetoneFrequency, pressure, stimulusOutput, thresholdSearch));
                    task.Start();
                }
            }
        }

        /// <summary>
        /// Keeps at least 200 ms between sent updates; if the last one was 50 ms ago, it sleeps 150
        /// ms. It then waits up to 1 s for idle and sends YMONITOR only when connected, not
        /// disconnecting, and in state 6 or idle. An accepted update during a manual threshold
        /// search with the stimulus on enables manual threshold mode again.
        /// </summary>
        private void UpdateProbetoneFrequencyAndPressureDelayed(int probetoneFrequency, double pressure, StimulusOutput stimulusOutput, ThresholdSearch thresholdSearch)
        {
            _lastUpdateActive = true;
            if (_lastUpdateProbetoneFrequencyAndPressure.ElapsedMilliseconds < 200)
            {
                Thread.Sleep((int)(200 - _lastUpdateProbetoneFrequencyAndPressure.ElapsedMilliseconds));
            }
            var isIdle = WaitForIdleState(1000);

            if (IsConnected && !IsDisconnecting && (LastStateEvent == 6 || isIdle))
            {
                var command = new YMONITOR_Command(probetoneFrequency, pressure);
                ExecuteCommand(command, false);
                if (command.ReplyPrefix == "ACK" && thresholdSearch == ThresholdSearch.Manual && stimulusOutput != StimulusOutput.Off)
                {
                    EnableZodiacForManualThreshold(stimulusOutput, true);
                }
                _lastUpdateProbetoneFrequencyAndPressure.Restart();
            }
            _lastUpdateActive = false;
        }

        /// <summary>
        /// Started at construction and restarted only when an update is actually sent, so a skipped
        /// update does not delay the next one.
        /// </summary>
        private Stopwatch _lastUpdateProbetoneFrequencyAndPressure = Stopwatch.StartNew();

        /// <summary>
        /// The birth date is cut to its first 10 characters, so a non-empty BirthDate must be at
        /// least that long. A missing patient or date sends a fixed default date, and a missing
        /// patient also sends empty text fields.
        /// </summary>
        public void UpdatePatient(PatientInfo patient)
        {
            string dateNotNull = (patient != null && !string.IsNullOrEmpty(patient.BirthDate)) ? patient.BirthDate.Substring(0, 10) : "1970-01-01";
            var command = patient != null ? new PATIENT_Command(patient.Id, patient.LastName, patient.FirstName, dateNotNull, patient.UserInitials) : new PATIENT_Command("", "", "", dateNotNull, "");
            ExecuteCommand(command, true);
        }

        /// <summary>
        /// The request is always stored. The device is updated only when it is controllable,
        /// connected, and its cached frequency differs. It must also be in state 6 or reach idle
        /// within 1 s, and not be calibrating. The cache changes only after the command succeeds.
        /// </summary>
        public void SetProbeToneFrequency(int probeToneFrequency)
        {
            _probeToneFrequency = probeToneFrequency;
            if (!Cache.Controllable || Cache.ProbeToneFrequency == probeToneFrequency)
                return;
            var estate = new ESTATE_Command();
            ExecuteCommand(estate, false);
            // An ESTATE answer of 1 clears the idle flag, so the code does not treat the device as
            // idle while it reports that state.
            if (estate.Answer == "1" && IsInIdleState)
            {
                IsInIdleState = false;
            }
            if (IsConnected && Cache.ProbeToneFrequency != probeToneFrequency)
            {
                if (estate.Answer == "6" || WaitForIdleState(1000))
                {
                    if (Mode != ZodiacDeviceMode.Calibrating && ExecuteCommand(new PROBETONEFREQ_Command(_probeToneFrequency), true))
                    {
                        Cache.ProbeToneFrequency = probeToneFrequency;
                    }
                }
            }
        }

        /// <summary>
        /// Without force this acts only in state 6. UpdateProbetoneFrequencyAndPressureDelayed
        /// forces it after an accepted YMONITOR.
        /// </summary>
        public void EnableZodiacForManualThreshold(StimulusOutput simulusOutput, bool force)
        {
            if (LastStateEvent == 6 || force)
            {
                ExecuteCommand(new REFLEXTHMANSTART_Command(simulusOutput), false);
            }
        }

        /// <summary>
        /// Does nothing while a sequence is running or outside state 6.
        /// </summary>
        public void DisableZodiacForManualThreshold()
        {
            if (!_sequenceMeasurementHandler.SequenceIsRunning && LastStateEvent == 6)
            {
                ExecuteCommand(new REFLEXTHMANSTOP_Command(), true);
            }
        }

        List<Capability> GetCapabilities()
        {
            var license = GetLicense();
            var cpuId = CpuId();
            return Decrypt.GetCapabilities(license, cpuId);
        }

        /// <summary>
        /// Called when a measurement begins. Measuring has no case in the Mode setter, so it is
        /// stored without a device command.
        /// </summary>
        internal void Started()
        {
            Mode = ZodiacDeviceMode.Measuring;
            LogVerbose("Started()");
        }

        /// <summary>
        /// Returns to Tymp after any measurement. Mode goes back to Idle only from Measuring and
        /// only when no sequence is still running. _inStopped blocks a nested call made while these
        /// steps run, for example through a sink reacting to a change.
        /// </summary>
        internal void Stopped()
        {
            if (_inStopped)
            {
                return;
            }
            try
            {
                _inStopped = true;
                LogVerbose("Stopped()");
                _readyForAutoStart = false;
                // Sets the idle flag without asking the device.
                IsInIdleState = true;
                if (!_sequenceMeasurementHandler.SequenceIsRunning && Mode == ZodiacDeviceMode.Measuring)
                {
                    Mode = ZodiacDeviceMode.Idle;
                }
                if (IsPortConnected && MeasurementType == MeasurementType.ProbeTip)
                {
                    ExecuteCommand(new PROBELED_Command("1", true, true, false, false), true);
                }
                MeasurementType = MeasurementType.Tymp;
            }
            finally
            {
                _inStopped = false;
            }
        }

        /// <summary>
        /// EUSAGESTAT refreshes the counters compared below. Each of the six counters that differs
        /// from Cache.DeviceInfo is copied into it, and the sink is told once when at least one
        /// changed.
        /// </summary>
        public void UpdateMeasurementStatistics()
        {
            var eusagestat = new EUSAGESTAT_Command(); //so it reads all when the device starts
            ExecuteCommand(eusagestat, false);
            var deviceInfoChanged = false;

            if (Cache.DeviceInfo.NumberOfTymps != NumberOfTymps)
            {
                Cache.DeviceInfo.NumberOfTymps = NumberOfTymps;
                deviceInfoChanged = true;
            }
            if (Cache.DeviceInfo.NumberOfRefelexScreenings != NumberOfReflexScreenings)
            {
                Cache.DeviceInfo.NumberOfRefelexScreenings = NumberOfReflexScreenings;
                deviceInfoChanged = true;
            }
            if (Cache.DeviceInfo.NumberOfRefelexThresholds != NumberOfReflexThresholds)
            {
                Cache.DeviceInfo.NumberOfRefelexThresholds = NumberOfReflexThresholds;
                deviceInfoChanged = true;
            }
            if (Cache.DeviceInfo.NumberOfReflexDecays != NumberOfReflexDecays)
            {
                Cache.DeviceInfo.NumberOfReflexDecays = NumberOfReflexDecays;
                deviceInfoChanged = true;
            }
            if (Cache.DeviceInfo.NumberOfProbeChecks != NumberOfProbeChecks)
            {
                Cache.DeviceInfo.NumberOfProbeChecks = NumberOfProbeChecks;
                deviceInfoChanged = true;
            }
            if (Cache.DeviceInfo.NumberOfAdmittanceCalibrations != NumberOfAdmittanceCalibrations)
            {
                Cache.DeviceInfo.NumberOfAdmittanceCalibrations = NumberOfAdmittanceCalibrations;
                deviceInfoChanged = true;
            }
            
            if (deviceInfoChanged)
            {
                _statusSink.DeviceInfoChanged(Cache.DeviceInfo);
            }
        }

        public void StartMeasurement(IETFPDeviceSettings settings)
        {
            TrackFeature("PcETFP");
            _etfpMeasurementHandler.StartMeasurement(settings);
        }

        public void SetETFPDataSink(IETFPDataSink sink)
        {
            _etfpMeasurementHandler.SetETFPDataSink(sink);
            _dataTransferHandler.SetETFPDataSink(sink);
        }

        public void StopPump()
        {
            _etfpMeasurementHandler.StopPump();
        }

        /// <summary>
        /// The standalone screen is 800 by 480 pixels in 16-bit BGR565. Each row is (16 + 7) / 8 *
        /// 800 = 1600 bytes, and the download asks for 384000 * 2 = 768000 bytes. Returns null if
        /// the screen copy command or the download fails.
        /// </summary>
        public BitmapSource GetStandaloneScreendump()
        {
            byte[] pixels;
            var width = 800;
            var height = 480;
            var npixles = width * height;
            var pf = PixelFormats.Bgr565;
            var stride = (pf.BitsPerPixel + 7) / 8 * width;
            if (ExecuteTextAck("READSCREENTODDR", 1000, false) && DDRDownload((int)npixles * 2, "0", out pixels))
            {
                return BitmapSource.Create(width, height, 96.0, 96.0, pf, null, pixels, stride);
            }
            return null;
        }

        public void ImportConfiguration(string filePath)
        {
            StandaloneConfigHelper.ImportConfiguration(this, filePath);
        }

        public void ExportConfiguration(string file)
        {
            StandaloneConfigHelper.ExportConfiguration(this, _applicationReleaseInfo, file);
        }

        /// <summary>
        /// Stored for later and sent now only when connected and controllable; otherwise
        /// OnIsBlackBoxChanged sends it once control is gained.
        /// </summary>
        public void UpdateDeviceSoundOptions(DeviceSoundOptions deviceSoundOptions)
        {
            _deviceSoundOptions = deviceSoundOptions;
            if (IsConnected && Controllable)
            {
                SendDeviceSoundOptions();
            }
        }

        /// <summary>
        /// Nothing is sent until options have been supplied.
        /// </summary>
        void SendDeviceSoundOptions()
        {
            if (_deviceSoundOptions != null)
            {
                ExecuteCommand(new SOUND_Command(FwConvert.ToFwString(_deviceSoundOptions.System), FwConvert.ToFwString(_deviceSoundOptions.MeasurementCompleted),FwConvert.ToFwString(_deviceSoundOptions.MeasurementFailed)), true);
            }
        }

        /// <summary>
        /// Stored for later and sent now only when connected and controllable; otherwise the next
        /// Connected that grants control sends it.
        /// </summary>
        public void UpdateAutoStartHighSensitivityEnabled(bool autoStartHighSensitivityEnabled)
        {
            _autoStartHighSensitivityEnabled = autoStartHighSensitivityEnabled;
            if (IsConnected && Controllable)
            {
                SendAutoStartHighSensitivityEnabled();
            }
        }

        void SendAutoStartHighSensitivityEnabled()
        {
            if (_autoStartHighSensitivityEnabled.HasValue)
            {
                ExecuteCommand(new AUTOSTARTSENS_Command(_autoStartHighSensitivityEnabled.Value), true);
            }
        }

        public void SetFwUpgradeSink(IFwUpgradeSink sink)
        {
            _fwUpgradeSink = sink;
        }

        /// <summary>
        /// Both image paths resolve lazily to a Firmware folder next to this assembly and are
        /// cached after the first call.
        /// </summary>
        string FirmwareFile
        {
            get
            {
                if (_firmwareFile == null)
                {
                    string libraryFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _firmwareFile = Path.Combine(libraryFolder, "Firmware", "1096_Zodiac.gnosrec");
                }
                return _firmwareFile;
            }
        }

        string FirmwareFileUplPgm
        {
            get
            {
                if (_firmwareFileUplPgm == null)
                {
                    string libraryFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _firmwareFileUplPgm = Path.Combine(libraryFolder, "Firmware", "1096_Zodiac_UplPgm.gnosrec");
                }
                return _firmwareFileUplPgm;
            }
        }

        /// <summary>
        /// Read once from the image file. If reading throws, the error is reported and the value
        /// stays null, so the next access tries again.
        /// </summary>
        Version FirmwareFileVersion
        {
            get
            {
                if (_firmwareFileVersion == null)
                {
                    try
                    {
                        _firmwareFileVersion = SRecordReader.GetJalvetroSRecVersion(FirmwareFile);
                    }
                    catch (Exception e)
                    {
                        SendError(e);
                    }
                }
                return _firmwareFileVersion;
            }
        }

        /// <summary>
        /// Uses the same lazy read for the boot image, whose version Connected and FirmwareUpgrade
        /// compare with the device.
        /// </summary>
        Version FirmwareFileVersionUplPgm
        {
            get
            {
                if (_firmwareFileVersionUplPgm == null)
                {
                    try
                    {
                        _firmwareFileVersionUplPgm = SRecordReader.GetJalvetroSRecVersion(FirmwareFileUplPgm);
                    }
                    catch (Exception e)
                    {
                        SendError(e);
                    }
                }
                return _firmwareFileVersionUplPgm;
            }
        }

        public bool FirmwareUpdateCompatible()
        {
            var eFwupdatemethodCommand = new EFWUPDATEMETHOD_Command();
            // The device is asked for its update method. As in UpdateDeviceInformation the query
            // may fail; Method then keeps 0. Methods 0 and 1 count as compatible.
            ExecuteCommand(eFwupdatemethodCommand, false);
            switch (eFwupdatemethodCommand.Method)
            {
                case 0:
                case 1:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Any difference counts, so an image older than the device firmware also reports an
        /// update.
        /// </summary>
        public bool CheckForFirmwareUpdate()
        {
            return FirmwareFileVersion != null && FirmwareFileVersion != Cache.HardwareInfo.FirmwareVersion;
        }

        public string CurrentFirmwareVersion
        {
            get
            {
                return Cache.HardwareInfo.FirmwareVersion.ToString();
            }
        }

        public string NewFirmwareVersion
        {
            get
            {
                return FirmwareFileVersion.ToString();
            }
        }

        /// <summary>
        /// Runs three steps, each reported through FirmwareUploadStatus with its step number. Step
        /// 1 writes the boot image unless the device already runs it, step 2 writes the main image
        /// and passes !Controllable for both flags, and step 3 reconnects. A failed step 1 or 2
        /// throws with the step text, and step 2 disconnects before throwing.
        /// </summary>
        public void FirmwareUpgrade()
        {
            _firmwareUpgradeMajorStep = 1;
            _firmwareUploadStatus = FirmwareUploadStatusRaw.Started;
            if (ConnectCommands.EVER.Version != FirmwareFileVersionUplPgm)
            {
                FirmwareUpload(FirmwareFileUplPgm, false, false);
            }
            else
            {
                _firmwareUploadStatus = FirmwareUploadStatusRaw.Success; // already gone thru step 1.
            }

            if (_firmwareUploadStatus != FirmwareUploadStatusRaw.Success)
            {
                throw new Exception(ToString(_firmwareUpgradeMajorStep, _firmwareUploadStatus));
            }

            _firmwareUpgradeMajorStep = 2;
            var useControll = !Cache.Controllable;
            FirmwareUpload(FirmwareFile, useControll, useControll);

            if (_firmwareUploadStatus == FirmwareUploadStatusRaw.Success)
            {
                _firmwareUpgradeMajorStep = 3;
                // Progress restarts at 0, and the status field becomes Unknown for the startup
                // step.
                FirmwareUploadStatus(FirmwareUploadStatusRaw.Unknown, 0);
                _connectedSignal = new ManualResetEvent(false);
                // Connected() runs on a worker task so this thread can keep posting progress while
                // the device starts up; ConnctedAsyncWrapper sets _connectedSignal once
                // Connected() returns or throws.
                _connectedException = null;
                Task.Factory.StartNew(ConnctedAsyncWrapper);
                var sw = Stopwatch.StartNew();
                // Waits up to 30 s in one-second slices for Connected to finish. After each slice
                // it posts progress as 100 * elapsed ms / 18000, so 9000 ms shows 50.
                while (sw.ElapsedMilliseconds < 30*1000 && !_connectedSignal.WaitOne(1000))
                {
                    FirmwareUploadStatus(FirmwareUploadStatusRaw.Unknown, (int)(100 * sw.ElapsedMilliseconds / (60 * 300)));
                }
                if (_connectedException != null)
                {
                    throw new Exception(ToString(_firmwareUpgradeMajorStep, FirmwareUploadStatusRaw.Failed), _connectedException);
                }
                // Success is posted only if the device is connected afterwards. Otherwise the
                // method returns without posting success.
                if (IsConnected)
                {
                    FirmwareUploadStatus(FirmwareUploadStatusRaw.Success, 100);
                }
            }
            else
            {
                Disconnect(); //we are in an unknown state, either in firmwareupload or in fwupgrade mode
                throw new Exception(ToString(_firmwareUpgradeMajorStep, _firmwareUploadStatus));
            }

            _firmwareUpgradeMajorStep = 0;
        }

        /// <summary>
        /// Keeps any exception so that FirmwareUpgrade can rethrow it as the inner exception after
        /// the wait.
        /// </summary>
        void ConnctedAsyncWrapper()
        {
            try
            {
                Connected();
            }
            catch (Exception e)
            {
                _connectedException = e;
            }
            finally
            {
                _connectedSignal.Set();
            }
        }

        /// <summary>
        /// Receives the upload status reports from the base class. Besides forwarding progress, it
        /// records the status that FirmwareUpgrade checks after each upload.
        /// </summary>
        protected override void FirmwareUploadStatus(FirmwareUploadStatusRaw status, int step)
        {
            _firmwareUploadStatus = status;
            if (_fwUpgradeSink != null)
            {
                _fwUpgradeSink.UpgradeFirmwareProgress(step, 100, ToString(_firmwareUpgradeMajorStep, status));
            }
        }

        /// <summary>
        /// Unknown and unlisted statuses yield null, which the step text below turns into no
        /// suffix.
        /// </summary>
        private static string ToString(FirmwareUploadStatusRaw status)
        {
            switch (status)
            {
                case FirmwareUploadStatusRaw.Started: return Resource.FwUpgradeStarted;
                case FirmwareUploadStatusRaw.Rebooting: return Resource.FwUpgradeRebooting;
                case FirmwareUploadStatusRaw.Failed: return Resource.FwUpgradeFailed;
                case FirmwareUploadStatusRaw.Success: return Resource.FwUpgradeSuccess;
                case FirmwareUploadStatusRaw.Unknown: break;
                default: break;
            }
            return null;
        }

        /// <summary>
        /// For example, step 2 with Failed gives a first line of the FwUpgradeStep text plus "
        /// 2/3", then the main-image text followed by ": " and the failed text. Step 0 has no case,
        /// so only the first line and any status suffix appear.
        /// </summary>
        private static string ToString(int step, FirmwareUploadStatusRaw status)
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine(Resource.FwUpgradeStep + " " + step + "/" + 3);
            switch(step)
            {
                case 1:
                    info.Append(Resource.FwUpgradeBootImage);
                    break;
                case 2:
                    info.Append(Resource.FwUpgradeMainImage);
                    break;
                case 3:
                    info.Append(Resource.FwUpgradeStartingUp);
                    break;
            }
            var msg = ToString(status);
            if (msg != null)
            {
                info.Append(": " + msg);
            }
            return info.ToString();
        }
    }
}
