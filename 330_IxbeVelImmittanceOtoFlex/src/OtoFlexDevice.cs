/*
 * Drives an immittance device over one of several Bluetooth serial links using a framed binary
 * protocol: each packet has a 10-byte header whose byte 7 is the packet type and bytes 8–9 the
 * big-endian payload size, followed by 24-bit payload fields. Commands go out one at a time
 * through ExecuteCommand, which blocks until the receive handler matches an acknowledgement to the
 * command's id and signals _gotReply. Incoming bytes are reassembled by InterpretPacket on the
 * serial callback's thread. Event packets are queued for a background dispatcher thread, which
 * turns measurement start, sample, result, live-reading and probe-status events into calls on the
 * tymp, reflex and status sinks. Initialize must run before Connect or any measurement call. A
 * measurement is started by writing configuration objects and then the run state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.OtoFlex.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using ValdaVan.Modules.Common.BtSerial.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using AdmittancePressurePoint = IxbeVel.Immittance.Interface.AdmittancePressurePoint;
using AdmittanceTimePoint = IxbeVel.Immittance.Interface.AdmittanceTimePoint;
using ProbeType = IxbeVel.Immittance.Interface.ProbeType;

namespace IxbeVel.Immittance.OtoFlex
{
    [RegisterType(typeof(IOtoFlexDevice))]
    public sealed class OtoFlexDevice : IOtoFlexDevice
    {
        /// <summary>
        /// Starts with hardcoded tymp settings and one hardcoded settings object per reflex type.
        /// SetDeviceSettingsCommand therefore has all four objects even before any Start call
        /// supplies its own.
        /// </summary>
        public OtoFlexDevice(bool manualMeasurement)
        {
            _tympDeviceSettings = new HardcodedTympDeviceSettings();
            // manualMeasurement is passed only to the three reflex defaults; the tymp default
            // takes no argument.
            _reflexScreeningDeviceSettings = HardcodedReflexDeviceSettings.CreateNew(ReflexType.Screening, manualMeasurement);
            _reflexThresholdDeviceSettings = HardcodedReflexDeviceSettings.CreateNew(ReflexType.Threshold, manualMeasurement);
            _reflexDecayDeviceSettings = HardcodedReflexDeviceSettings.CreateNew(ReflexType.Decay, manualMeasurement);
        }

        /// <summary>
        /// Must be called before Connect, CollectDeviceInfo or any Start method, because those read
        /// _btSerial, _connectInfo and _logger without null checks. EnsureDeviceOpen tries the
        /// links in the order of this list.
        /// </summary>
        public void Initialize(List<IBtSerial> btSerial, IConnectInfo connectInfo, ILogger logger)
        {
            _connectInfo = connectInfo;
            _btSerial = btSerial;
            _logger = logger;

            // Provisional device info built from the connect data; CollectDeviceInfo replaces it
            // with values read from the device but keeps this ComPort.
            _deviceInfo = new DeviceInfo(_connectInfo.BluetoothFriendlyName, _connectInfo.ComPort, _connectInfo.SerialNumber, _connectInfo.MACAddressString, DeviceType.OtoFlex, DeviceSubType.AURICALHIT);
        }

        /// <summary>
        /// Reflects the last value set by EnsureDeviceOpen, Disconnect or the port-closed handler;
        /// no traffic is sent to check the link.
        /// </summary>
        public bool IsConnected { get { return _isOpen; } }
        /// <summary>
        /// Same value as IsConnected; presence is not probed separately.
        /// </summary>
        public bool IsPresent { get { return IsConnected; } }

        /// <summary>
        /// Returns false when no link in the selected list reports available, and throws when an
        /// available link fails to open.
        /// </summary>
        public bool Connect()
        {
            _logger.WriteInfo("OtoFlexDevice.Connect");
            return EnsureDeviceOpen();
        }

        public void Disconnect()
        {
            // Clearing _isOpen before setting the event lets the dispatcher thread wake, see the
            // cleared flag and leave its loop.
            if (_isOpen)
            {
                _isOpen = false;
                _eventReceivedEvent.Set();
                _logger.WriteInfo("OtoFlexDevice.Disconnect");
                _currentBtSerial.Close();
                if (_statusSink != null)
                {
                    // The status sink hears of a disconnect here; the port-closed handler does not
                    // notify it.
                    _statusSink.Disconnected();
                }
            }
        }

        public void SetStatusSink(IImmittanceStatusSink sink)
        {
            _statusSink = sink;
        }

        /// <summary>
        /// Only affects later EnsureDeviceOpen calls: when true, links whose Priority is not 10 are
        /// skipped.
        /// </summary>
        public void SetUseOnlyOTOair(bool useOnlyOtoair)
        {
            _useOnlyOTOair = useOnlyOtoair;
        }

        public DeviceInfo DeviceInfo
        {
            get { return _deviceInfo; }
        }

        /// <summary>
        /// Runs three blocking commands in order and rebuilds DeviceInfo from their parsed replies.
        /// resetEvent is set only on success. If the device cannot be opened, the method returns
        /// false. If a command times out or its reply fails to parse, the exception propagates and
        /// the event stays unset.
        /// </summary>
        public bool CollectDeviceInfo(ManualResetEvent resetEvent)
        {
            bool isOpen = EnsureDeviceOpen();
            if (isOpen)
            {
                GetBluetoothFriendlyNameCommand nameCmd = new GetBluetoothFriendlyNameCommand();
                ExecuteCommand(nameCmd);

                GetMACAddressCommand macCmd = new GetMACAddressCommand();
                ExecuteCommand(macCmd);

                GetDeviceInfoCommand serialCmd = new GetDeviceInfoCommand();
                ExecuteCommand(serialCmd);

                // ComPort is carried over from the earlier info because none of the three commands
                // supplies it.
                _deviceInfo = new DeviceInfo(nameCmd.Name, _deviceInfo.ComPort, serialCmd.SerialNumber, macCmd.MACAddress, DeviceType.OtoFlex, DeviceSubType.AURICALHIT);

                resetEvent.Set();

                return true;
            }

            return false;
        }

        public void SetTympDataSink(ITympDataSink sink)
        {
            _tympDataSink = sink;
        }

        public void SetReflexDataSink(IReflexDataSink sink)
        {
            _reflexDataSink = sink;
        }

        /// <summary>
        /// Returns without error when no link can be opened, so the caller gets no sign that
        /// nothing was started.
        /// </summary>
        public void StartTympMeasurement(ITympDeviceSettings settings, bool isManual = false,
            double? manualTympPressure = null)
        {
            if (!EnsureDeviceOpen()) return;

            // The stored settings feed the SetDeviceSettingsCommand below. They also supply the
            // Ear, pump speed and sweep direction reported when the device later sends MeasStart.
            _tympDeviceSettings = settings.TypedClone();

            // Each write is a separate blocking command; a timeout or parse error throws and
            // leaves the remaining writes unsent.
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.Event, (int) OtoFlexEventIds.MessageboxReply));
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.Ear, (int) _tympDeviceSettings.Ear));
            // CurveNumber from the settings is written as the measurement index, whereas the
            // reflex path always writes 1.
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.MeasIndex, _tympDeviceSettings.CurveNumber));
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.TestType, (int) OtoFlexTestType.TympAuto));
            // All four settings objects are sent together. The reflex settings sent are the ones
            // from the constructor or from the last StartReflexMeasurement.
            ExecuteCommand(new SetDeviceSettingsCommand(
                _tympDeviceSettings,
                _reflexScreeningDeviceSettings,
                _reflexThresholdDeviceSettings,
                _reflexDecayDeviceSettings));
            
            // Run is written last, after every configuration object, so the device has its full
            // configuration before it starts.
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.RunningState, (int)OtoFlexRunningState.Run));

        }

        public void StopTympButKeepPressure()
        {
            throw new NotImplementedException("OtoFlexDevice.StopTympButKeepPressure()");
        }

        public void UpdatePressure(double pressure)
        {
            throw new NotImplementedException("OtoFlexDevice.ContinueManualTympMeasurement(...)");
        }
          
        public void Abort()
        {
            throw new NotImplementedException("OtoFlexDevice.Abort()");
        }

        /// <summary>
        /// Stores the clone in the slot that matches its ReflexType; a type other than the three
        /// known ones stores nothing.
        /// </summary>
        private void SetReflexDeviceSettings(IReflexDeviceSettings settings)
        {
            IReflexDeviceSettings typedClone = settings.TypedClone();
            if (typedClone.ReflexType == ReflexType.Threshold)
                _reflexThresholdDeviceSettings = typedClone;
            else if (typedClone.ReflexType == ReflexType.Screening)
                _reflexScreeningDeviceSettings = typedClone;
            else if (typedClone.ReflexType == ReflexType.Decay)
                _reflexDecayDeviceSettings = typedClone;
        }

        /// <summary>
        /// Settings are stored before the open check. They are therefore kept for later settings
        /// sends even when the device cannot be opened and the method returns early.
        /// </summary>
        public void StartReflexMeasurement(IReflexDeviceSettings settings)
        {
            SetReflexDeviceSettings(settings);
            if (!EnsureDeviceOpen())
                return;

            // Must be set before the Ear write below, because ReflexDeviceSettings selects the
            // settings object by _currentReflexType.
            _currentReflexType = settings.ReflexType;

            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.Event, (int)OtoFlexEventIds.MessageboxReply));
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.Ear, (int)ReflexDeviceSettings.Ear));
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.MeasIndex, 1));
            // The device test type depends on both the reflex type and UseManualSettings, as
            // mapped by OTOFlexConverter.
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.TestType, (int)OTOFlexConverter.ReflexTypeToTestType(_currentReflexType, settings.UseManualSettings)));
            ExecuteCommand(new SetDeviceSettingsCommand(
                _tympDeviceSettings,
                _reflexScreeningDeviceSettings,
                _reflexThresholdDeviceSettings,
                _reflexDecayDeviceSettings));
            ExecuteCommand(new SetOtoFlexObjectCommand(OtoFlexObjectId.RunningState, (int)OtoFlexRunningState.Run));
        }

        public void ResumeReflexMeasurement(bool resume, bool isHighSoundPause)
        {
            throw new NotImplementedException("OtoFlexDevice.ResumeReflexMeasurement()");
        }

        [ExcludeFromCodeCoverage]
        public Dictionary<ReflexSignalType, int> GetMaxStimulusLevel(ContraPhoneType contraPhoneType, bool pulsedStimulus)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Used only to render header fields and debug payloads as text in the log.
        /// </summary>
        private readonly Encoding _encoder = Encoding.GetEncoding(28591);
        /// <summary>
        /// Accumulates raw bytes across BytesReady calls so that a packet split over several reads
        /// can be reassembled; InterpretPacket consumes it.
        /// </summary>
        private readonly ConcurrentQueue<byte> _receiveBuffer = new ConcurrentQueue<byte>();
        /// <summary>
        /// Hands event packets from the receive handler to the dispatcher thread; EnsureDeviceOpen
        /// drains it when it opens a new link.
        /// </summary>
        private readonly ConcurrentQueue<byte[]> _eventPacketQueue = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Wakes the dispatcher thread when events are queued. It is also set when the link closes,
        /// so the thread can see that _isOpen is false and exit.
        /// </summary>
        private readonly AutoResetEvent _eventReceivedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Signalled by the receive side when a matching reply or a parse error arrives while
        /// ExecuteCommand is waiting.
        /// </summary>
        private readonly AutoResetEvent _gotReply = new AutoResetEvent(false);
        private IImmittanceStatusSink _statusSink;
        private ITympDataSink _tympDataSink;
        private IReflexDataSink _reflexDataSink;

        private readonly List<AdmittancePressurePoint> _tympCurve =
            new List<AdmittancePressurePoint>();

        /// <summary>
        /// Largest-magnitude reflex sample of the current curve; reset on each reflex MeasStart and
        /// reported at MeasResult.
        /// </summary>
        private Complex _maxDeflection = new Complex(0.0, 0.0);
        private Complex _admittanceBaseLine = new Complex(0.0, 0.0);
        private ILogger _logger;
        private ITympDeviceSettings _tympDeviceSettings;
        private IReflexDeviceSettings _reflexThresholdDeviceSettings;
        private IReflexDeviceSettings _reflexScreeningDeviceSettings;
        private IReflexDeviceSettings _reflexDecayDeviceSettings;
        private List<IBtSerial> _btSerial;
        private IBtSerial _currentBtSerial;
        private bool _isOpen;
        private IConnectInfo _connectInfo;
        /// <summary>
        /// The command awaiting its reply; InterpretPacket reads it to check the reply id and to
        /// let the command parse the reply.
        /// </summary>
        private OtoFlexCommand _currentCommand;
        /// <summary>
        /// True from the start of ExecuteCommand until a reply, a parse error or a failure ends the
        /// wait. A reply that arrives while this is false is treated as an error.
        /// </summary>
        private bool _waitingForReply;
        /// <summary>
        /// Set by the receive handler when parsing fails during a wait, and then rethrown by
        /// ExecuteCommand on the caller's thread.
        /// </summary>
        private Exception _parserError;
        /// <summary>
        /// Index of the next sample expected for the current curve. Zero means no sample has been
        /// accepted since MeasStart.
        /// </summary>
        private long _currentSampleIndex;
        private int _currentCurveNumber;
        private OtoFlexTestType _currentTestType;
        private ReflexType _currentReflexType;
        private ReflexSignalType _currentSignalType;
        /// <summary>
        /// Unit used to decode complex admittance values. MeasStart and reflex MeasResult update
        /// it, and OnlineVolume and MeasSample read it.
        /// </summary>
        private OtoFlexUnit _admittanceUnit;
        private int _probeFreq;
        private int _sweepSpeed;
        private DeviceInfo _deviceInfo;
        private bool _useOnlyOTOair;

        /// <summary>
        /// Selects the stored settings for _currentReflexType, and any other value throws.
        /// _currentReflexType is set both by StartReflexMeasurement and by reflex MeasStart events
        /// from the device.
        /// </summary>
        IReflexDeviceSettings ReflexDeviceSettings
        {
            get
            {
                switch (_currentReflexType)
                {
                    case ReflexType.Screening:
                        return _reflexScreeningDeviceSettings;
                    case ReflexType.Threshold:
                        return _reflexThresholdDeviceSettings;
                    case ReflexType.Decay:
                        return _reflexDecayDeviceSettings;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public HardwareInfo HardwareInfo
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Picks the first link that reports available and opens it if nothing is open yet,
        /// throwing when Open returns false. When already open, it opens nothing new and returns
        /// true at the first available link. With no available link it returns the current _isOpen:
        /// an open connection still reports true without raising Connected, and an empty list
        /// leaves it false.
        /// </summary>
        private bool EnsureDeviceOpen()
        {
            IEnumerable<IBtSerial> availableBtSerials;

            if (_useOnlyOTOair)
            {
                // Only links with Priority 10 are considered in this mode.
                availableBtSerials = _btSerial.Where(x => x.Priority == 10);
            }
            else
            {
                availableBtSerials = _btSerial;
            }


            foreach (IBtSerial btSerial in availableBtSerials)
            {
                if (btSerial.IsAvailalable)
                {
                    if (!_isOpen)
                    {
                        // The chosen link is the one ExecuteCommand, Disconnect and the
                        // port-closed handler use afterwards.
                        _currentBtSerial = btSerial;
                        _isOpen = _currentBtSerial.Open(_connectInfo);
                        if (!_isOpen)
                            throw new Exception("Connecting to device failed");

                        // Empty command queue
                        while (true)
                        {
                            byte[] element;
                            // Drops event packets left over from an earlier session, so the new
                            // dispatcher thread does not report stale measurements.
                            if (!_eventPacketQueue.TryDequeue(out element))
                                break;
                        }

                        // Register OTOflex port events if Port is OPEN
                        _currentBtSerial.SerialComEventSet.PortClosed += SerialComEventSet_PortClosed;
                        // Handlers are added once per successful open. The port-closed handler
                        // removes both, so a reopen does not register them twice.
                        _currentBtSerial.SerialComEventSet.BytesReady += SerialComEventSet_BytesReady;

                        // A new dispatcher thread is started for each open. The previous thread
                        // exits once _isOpen goes false and it is woken.
                        StartEventDispatcherThread();
                    }

                    if (_isOpen)
                    {
                        if (_statusSink != null)
                        {
                            // Connected is raised on every successful call, including calls from
                            // measurement starts while the link is already open.
                            _statusSink.Connected();
                        }
                        return _isOpen;
                    }
                }
            }
            return _isOpen;
        }

        private void StartEventDispatcherThread()
        {
            Thread eventDispatcherThread = new Thread(RunEventDispatcherThread);
            eventDispatcherThread.Name = "EventDispatcherThread";
            // As a background thread it does not keep the process alive on its own.
            eventDispatcherThread.IsBackground = true;
            eventDispatcherThread.Start();
        }

        /// <summary>
        /// Runs until _isOpen is false. Each wake drains every queued event packet in order. An
        /// exception from one packet is logged and passed to the status sink, and the loop then
        /// carries on with the packets still queued. The outer catch ends the thread quietly if
        /// anything fails outside the inner handler, such as the final log call.
        /// </summary>
        private void RunEventDispatcherThread()
        {
            try
            {
                _logger.WriteInfo("EventDispatcherThread started");
                while (_isOpen)
                {
                    try
                    {
                        // With an AutoResetEvent, several Set calls made before this wait produce
                        // a single wake, which is why the inner loop drains the queue until it is
                        // empty.
                        _eventReceivedEvent.WaitOne(Timeout.Infinite);

                        while (_isOpen && !_eventPacketQueue.IsEmpty)
                        {
                            byte[] element;
                            if (_eventPacketQueue.TryDequeue(out element))
                            {
                                // The payload starts after the 10-byte header. Each field read
                                // advances idx by its own width, so fields must be read in wire
                                // order even when they are discarded.
                                int idx = 10;
                                OtoFlexEventIds eventType = (OtoFlexEventIds)OtoFlexPayloadHelper.GetInt24(element, ref idx);

                                switch (eventType)
                                {
                                    // These event types are consumed without any action.
                                    case OtoFlexEventIds.ReflexOverride:
                                        break;
                                    case OtoFlexEventIds.TympOverride:
                                        break;
                                    case OtoFlexEventIds.MeasCfgChange: // Found on WedgeV3 measurements ... (Apparently unused so far...)
                                        break;
                                    case OtoFlexEventIds.Messagebox:
                                        break;
                                    case OtoFlexEventIds.MessageboxReply:
                                        break;
                                    case OtoFlexEventIds.ActionNew:
                                        break;
                                    case OtoFlexEventIds.ActionDelete:
                                        break;
                                    case OtoFlexEventIds.ActionSwap:
                                        break;
                                    case OtoFlexEventIds.ActionMeasDelete:
                                        break;
                                    case OtoFlexEventIds.PrintRequest:
                                        break;
                                    case OtoFlexEventIds.MeasReload:
                                        break;
                                    // Live reading: the device's current test type overwrites
                                    // _currentTestType, and the pressure and admittance are then
                                    // forwarded with the current time. The admittance is decoded
                                    // with whatever unit the last MeasStart or MeasResult stored.
                                    case OtoFlexEventIds.OnlineVolume:
                                        {
                                            _currentTestType =
                                                (OtoFlexTestType)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                            int dispPressure = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                            Complex admittance = OtoFlexPayloadHelper.GetComplexAdmittance(element,
                                                _admittanceUnit, ref idx);
                                            if (_statusSink != null)
                                            {
                                                _statusSink.CurrentValuesChanged(
                                                    _admittanceBaseLine,
                                                    new AdmittancePressurePoint(
                                                        dispPressure,
                                                        admittance),
                                                    DateTime.Now);
                                            }
                                        }
                                        break;
                                    // Starts a new curve. The sample index goes back to 0, so the
                                    // first accepted MeasSample block must begin at 0.
                                    case OtoFlexEventIds.MeasStart:
                                        _currentSampleIndex = 0;
                                        _currentTestType = (OtoFlexTestType)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        OtoFlexPayloadHelper.GetInt24(element, ref idx); // Index is always 1?
                                        OtoFlexPayloadHelper.GetInt24(element, ref idx); // TotalCount
                                        int measIndex = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        // _currentCurveNumber comes from the fourth field after
                                        // the event id.
                                        _currentCurveNumber = measIndex;

                                        switch (_currentTestType)
                                        {
                                            case OtoFlexTestType.TympAuto:
                                            case OtoFlexTestType.TympManual:
                                                // Without a tymp sink the remaining fields are not
                                                // read, so _admittanceUnit keeps its previous value.
                                                if (_tympDataSink == null) break;
                                                _admittanceUnit = OtoFlexPayloadHelper.GetComplexAdmittanceUnit(element, ref idx);
                                                _sweepSpeed = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                                _probeFreq = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                                // Read only to advance idx past a 21-byte
                                                // fixed-width field.
                                                OtoFlexPayloadHelper.GetFixedString(element, 21, ref idx); // PipeIdentifier
                                                OtoFlexPayloadHelper.GetInt24(element, ref idx); // ToneType
                                                OtoFlexPayloadHelper.GetInt24(element, ref idx); // Direction
                                                // These admittance values and the unit after them
                                                // are read and discarded to keep idx aligned.
                                                OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx);
                                                OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx);  // it appears that this is not a multiplexer
                                                OtoFlexPayloadHelper.GetComplexAdmittanceUnit(element, ref idx);

                                                // The stored tymp curve is cleared at each tymp
                                                // start.
                                                _tympCurve.Clear();

                                                // Only the probe frequency comes from the packet.
                                                // Ear, pump speed, sweep direction and type
                                                // calculation come from the settings stored by
                                                // StartTympMeasurement.
                                                _tympDataSink.TympCurveStarted(_tympDeviceSettings.Ear, _probeFreq,
                                                                               _tympDeviceSettings.PumpSpeedScreener.ToSpeedEnum(true),
                                                                               _tympDeviceSettings.SweepDirectionScreener,
                                                                               ProbeType.Control,
                                                                               _tympDeviceSettings.TympTypeCalculationEnabledScreener);
                                                break;
                                             case OtoFlexTestType.ReflexScreening:
                                             case OtoFlexTestType.ReflexAutoThresholdSearch:
                                             case OtoFlexTestType.ReflexAutoDecay:
                                             case OtoFlexTestType.ReflexLatency:
                                             case OtoFlexTestType.ReflexSemiAutoThreshold:
                                             case OtoFlexTestType.ReflexManualDecay:
                                             case OtoFlexTestType.ReflexManualThreshold:
                                                // Set before the sink check, so ReflexDeviceSettings
                                                // follows the device's test type even when no reflex
                                                // sink is attached. A measurement started on the
                                                // device itself therefore switches the selected
                                                // settings.
                                                _currentReflexType = OTOFlexConverter.TestTypeToReflexType(_currentTestType);
                                                if (_reflexDataSink == null) break;

                                                // Reset per curve so that the max deflection
                                                // reported at MeasResult covers only this curve's
                                                // samples.
                                                _maxDeflection = new Complex(0.0, 0.0);
                                                _admittanceUnit = OtoFlexPayloadHelper.GetComplexAdmittanceUnit(element, ref idx);
                                                // ExtractInfo reads the reflex measurement
                                                // conditions and advances idx past them; the
                                                // stimulus type is kept in _currentSignalType.
                                                IxbeVel.Immittance.Interface.Reflex.ReflexMeasCond reflexMeasCond = OtoFlexPayloadHelper.ExtractInfo(element, ref idx);
                                                _currentSignalType = reflexMeasCond.StimulusType;

                                                // Ear comes from the stored settings for the reflex
                                                // type just derived, not from the packet.
                                                _reflexDataSink.ReflexCurveStarted(ReflexDeviceSettings.Ear,
                                                                                   ProbeType.ControlManual, reflexMeasCond);

                                                break;

                                            default:
                                                break;


                                        } 
                                        break;
                                    // Sample block: the fields are the test type and the first and
                                    // last sample index, followed by one record per sample.
                                    case OtoFlexEventIds.MeasSample:
                                        OtoFlexTestType testType = (OtoFlexTestType)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        // Samples for a test other than the one last set by
                                        // MeasStart or OnlineVolume are dropped with a warning.
                                        if (_currentTestType != testType)
                                        {
                                            _logger.WriteWarning("Ignore samples for mismatching test");
                                            break;
                                        }

                                        int startIdx = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        int endIdx = OtoFlexPayloadHelper.GetInt24(element, ref idx);

                                        // Checks against the next expected index. Example: after
                                        // samples 0–4, _currentSampleIndex is 5. A block starting
                                        // at 5 continues the curve, one starting at 7 throws, and
                                        // one starting at 3 rewinds to 3 so that resent samples
                                        // are accepted.
                                        if (startIdx > _currentSampleIndex)
                                        {
                                            // Before any sample is accepted, a block starting
                                            // above 0 is dropped silently. The index then stays 0,
                                            // so later blocks of the same curve are dropped too
                                            // and MeasResult skips completion.
                                            if (_currentSampleIndex == 0)
                                                break;
                                            throw new Exception("Samples are missing");
                                        }
                                        else if (startIdx < 0)
                                        {
                                            throw new Exception("Negative sample index");
                                        }
                                        else if (startIdx != _currentSampleIndex)
                                        {
                                            _currentSampleIndex = startIdx;
                                        }
                                        // When less than 5 samples there are occasionaly 
                                        // problems with the endIndex. Looks like sometimes 
                                        // 255 is set as last value?!?!?
                                        int samples = endIdx - startIdx + 1;
                                        // The range is inclusive: start 0 and end 4 give 5
                                        // samples. An end below the start gives 0 or less and
                                        // throws.
                                        if (samples < 1)
                                        {
                                            throw new Exception("End Index < Start Index");
                                        }

                                        switch (_currentTestType)
                                        {
                                            case OtoFlexTestType.TympAuto:
                                            case OtoFlexTestType.TympManual:
                                                if (_tympDataSink == null) break;
                                                // Length check at 9 bytes per sample: 5 samples need
                                                // a packet of at least 57 bytes.
                                                if (element.Length < 12 + samples * 9)
                                                    throw new Exception("Event packet not complete");
                                                // _currentSampleIndex equals startIdx here, so this
                                                // caps a tymp curve at end index 249 (startIdx +
                                                // samples = endIdx + 1 must not exceed 250).
                                                if (_currentSampleIndex + samples > 250)
                                                    throw new Exception("Too many samples");
                                                List<AdmittancePressurePoint> points = new List<AdmittancePressurePoint>();
                                                _currentSampleIndex = startIdx;

                                                while (_currentSampleIndex <= endIdx)
                                                {
                                                    // less than 1 bar, 1 bar = 1000 dPa
                                                    int pressure = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                                    Complex admittance = OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx);
                                                    points.Add(new AdmittancePressurePoint(pressure, admittance));
                                                    // A point is appended to _tympCurve only when the
                                                    // running index exceeds the curve's length, so
                                                    // resent indices add nothing. Example: samples 0–4
                                                    // append for 1–4 (index 0 fails 0 > 0), leaving four
                                                    // entries; resending 3–4 then appends nothing.
                                                    if (_currentSampleIndex > _tympCurve.Count)
                                                    {
                                                        _tympCurve.Add(new AdmittancePressurePoint(pressure, admittance));
                                                    }
                                                    _currentSampleIndex++;
                                                }

                                                // The sink receives every decoded point of this
                                                // block, including resent ones.
                                                _tympDataSink.TympPointsMeasured(points);
                                                break;
                                             case OtoFlexTestType.ReflexScreening:
                                             case OtoFlexTestType.ReflexAutoThresholdSearch:
                                             case OtoFlexTestType.ReflexAutoDecay:
                                             case OtoFlexTestType.ReflexLatency:
                                             case OtoFlexTestType.ReflexSemiAutoThreshold:
                                             case OtoFlexTestType.ReflexManualDecay:
                                             case OtoFlexTestType.ReflexManualThreshold:
                                                    if (_reflexDataSink == null) break;
                                                    if (element.Length < 12 + samples * 9)
                                                        throw new Exception("Event packet not complete");
                                                    // Reflex curves are capped the same way at 128, so
                                                    // the end index may reach 127.
                                                    if (_currentSampleIndex + samples > 128)
                                                        throw new Exception("Too many samples");
                                                    List<AdmittanceTimePoint> reflexpoints =
                                                        new List<AdmittanceTimePoint>();
                                                    _currentSampleIndex = startIdx;

                                                    while (_currentSampleIndex <= endIdx)
                                                    {
                                                        // Milliseconds from the device become seconds: 250
                                                        // gives 0.25.
                                                        int timeMsec = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                                        double timeSec = timeMsec / 1000.0d;
                                                        Complex admittance = OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx);

                                                        // A sample whose time value is -32767 is neither
                                                        // reported nor counted for max deflection, though
                                                        // its index still advances.
                                                        if (timeMsec != -32767)
                                                        {
                                                            // This keeps the sample with the largest magnitude
                                                            // seen so far in this curve.
                                                            if (admittance.Magnitude > _maxDeflection.Magnitude)
                                                                _maxDeflection = new Complex(admittance.Real, admittance.Imaginary);
                                                            reflexpoints.Add(new AdmittanceTimePoint(timeSec, admittance));
                                                        }
                                                        _currentSampleIndex++;
                                                    }

                                                    // Called even when every sample was skipped, and
                                                    // then the list is empty.
                                                    _reflexDataSink.ReflexPointsMeasured(reflexpoints);
                                                    break;
                                                // Other known test types are accepted without
                                                // action. An unknown value throws, and the
                                                // dispatcher then reports it to the status sink.
                                                case OtoFlexTestType.ReflexSequence:
                                                case OtoFlexTestType.ReflexMultiplexed:
                                                case OtoFlexTestType.ReflexReflex:
                                                case OtoFlexTestType.ReflexMonitoring:
                                                case OtoFlexTestType.EtfP:
                                                case OtoFlexTestType.CurrentSequence:
                                                case OtoFlexTestType.SequenceTympScreening:
                                                case OtoFlexTestType.SequenceTympThreshold:
                                                case OtoFlexTestType.SequenceTympThresholdDecay:
                                                case OtoFlexTestType.Calibration1:
                                                case OtoFlexTestType.Calibration2:
                                                case OtoFlexTestType.Calibration3:
                                                case OtoFlexTestType.Calibration4:
                                                    break;
                                                default:
                                                    throw new ArgumentOutOfRangeException();

                                        } 
                                        break;
                                    // Curve end, checked against the current test type in the same
                                    // way as samples.
                                    case OtoFlexEventIds.MeasResult:
                                        testType = (OtoFlexTestType)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        if (_currentTestType != testType)
                                        {
                                            _logger.WriteWarning("Ignore Curve complete for mismatching test");
                                            break;
                                        }
                                        int statusAndDataPoints = OtoFlexPayloadHelper.GetInt24(element, ref idx);
 
                                        // when test quality = 0 (no failures) TOTAL curve points fit inside the available Observation points, 
                                        // e.g. tympanometry 250 TOTAL curve points in 250 available Observation Points
                                        //      test quality = 1 (failures occured) TOTAL curve points IS GREATER THAN available Observation points, 
                                        // e.g. reflex, 500 TOTAL curve points in 250 available Observation Points 
                                        // (see OTOtest V.5.1.6 Data Transfer rev 4.doc, p. 59-60 for more details)
                                        int statusIndicatorbit7to0;
                                        int statusIndicatorbit13to8;
                                        int statusIndicatorbit15to14;
                                        int statusIndicatorbit23to16;

                                        // Splits the 24-bit status word into bit fields. Example:
                                        // 0x120501 gives 0x01 for bits 7–0, 0x05 for bits 13–8, 0
                                        // for bits 15–14 and 0x12 for bits 23–16.
                                        statusIndicatorbit7to0 = statusAndDataPoints & 0xFF; // Test Quality            
                                        statusIndicatorbit13to8 = (statusAndDataPoints >> 8) & 0x3F; // Available Observation Points
                                        statusIndicatorbit15to14 = (statusAndDataPoints >> 14) & 0x3; // Reserved Bit
                                        statusIndicatorbit23to16 = (statusAndDataPoints >> 16) & 0xFF; // Total Data Points
                                       
                                        switch (_currentTestType)
                                        {
                                                // Test types without a tymp or reflex curve end
                                                // without action.
                                                case OtoFlexTestType.ReflexSequence:
                                                case OtoFlexTestType.ReflexMultiplexed:
                                                case OtoFlexTestType.ReflexReflex:
                                                case OtoFlexTestType.ReflexMonitoring:
                                                case OtoFlexTestType.EtfP:
                                                case OtoFlexTestType.CurrentSequence:
                                                case OtoFlexTestType.SequenceTympScreening:
                                                case OtoFlexTestType.SequenceTympThreshold:
                                                case OtoFlexTestType.SequenceTympThresholdDecay:
                                                case OtoFlexTestType.Calibration1:
                                                case OtoFlexTestType.Calibration2:
                                                case OtoFlexTestType.Calibration3:
                                                case OtoFlexTestType.Calibration4:
                                                    break;
                                                case OtoFlexTestType.TympAuto:
                                                case OtoFlexTestType.TympManual:
                                                    if (_tympDataSink == null)
                                                        break;
                                                    // Completion needs at least one accepted sample, so
                                                    // a curve whose blocks were all dropped never
                                                    // reports completion.
                                                    if (_currentSampleIndex == 0)
                                                        break;

                                                    // These reads only advance idx past the result
                                                    // fields; nothing decoded here reaches the sink.
                                                    OtoFlexPayloadHelper.GetComplexAdmittanceFollowedByUnit(element, ref idx); // Compensation B
                                                    OtoFlexPayloadHelper.GetComplexAdmittanceFollowedByUnit(element, ref idx); // Compensation C
                                                    OtoFlexPayloadHelper.GetComplexAdmittanceFollowedBySingleUnit(element, ref idx); // The interaural phase angle...
                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Peak volume
                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local pipe compensation
                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local ETF
                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local Gradient

                                                    _tympDataSink.TympCurveCompleted(false);
                                                    break;
                                                case OtoFlexTestType.ReflexScreening:
                                                case OtoFlexTestType.ReflexAutoThresholdSearch:
                                                case OtoFlexTestType.ReflexAutoDecay:
                                                case OtoFlexTestType.ReflexLatency:
                                                case OtoFlexTestType.ReflexSemiAutoThreshold:
                                                case OtoFlexTestType.ReflexManualDecay:
                                                case OtoFlexTestType.ReflexManualThreshold:
                                                    if (_reflexDataSink == null)
                                                        break;
                                                    if (_currentSampleIndex == 0)
                                                        break;

                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local pipe compensation
                                                    OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local ETF
                                                    // The unit read here replaces _admittanceUnit for
                                                    // the ten admittance values that follow and for
                                                    // later live readings.
                                                    _admittanceUnit = OtoFlexPayloadHelper.GetComplexAdmittanceUnit(element, ref idx);
                                                    // Two tables of five records each are skipped; each
                                                    // record is a 24-bit value followed by an
                                                    // admittance.
                                                    for (int i = 0; i < 5; i++)
                                                    {
                                                        OtoFlexPayloadHelper.GetInt24(element, ref idx); // Local gradient[i]
                                                        OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx); // APG[i]
                                                    }
                                                    for (int i = 0; i < 5; i++)
                                                    {
                                                        OtoFlexPayloadHelper.GetInt24(element, ref idx); // ASR[i]
                                                        OtoFlexPayloadHelper.GetComplexAdmittance(element, _admittanceUnit, ref idx); // AG[i]
                                                    }

                                                    // Reports the max deflection tracked over this
                                                    // curve's samples. The remaining arguments are
                                                    // constants, not values taken from the packet.
                                                    _reflexDataSink.ReflexCurveCompleted(_maxDeflection,
                                                        false, false,
                                                        DataModel.Interface.Reflex.ThresholdStatus.Unmeasurable,
                                                        new Complex(0.0, 0.0), (float)5.0);

                                                    break;
                                                default:
                                                    throw new ArgumentOutOfRangeException();

                                        } 
                                        break;
                                    // Configuration change: the object id and data type come
                                    // first, followed by the value.
                                    case OtoFlexEventIds.CfgChanged:
                                        OtoFlexObjectId objId = (OtoFlexObjectId)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        int dataType = OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                        // The data type must match the one expected for the
                                        // object; otherwise the packet throws and is reported as
                                        // an error.
                                        if (dataType != (int)OTOFlexConverter.GetExpectedDataType(objId))
                                            throw new Exception("ObjectId and DataType mismatch");

                                        switch (objId)
                                        {
                                            case OtoFlexObjectId.BarometricPressure: // 32 Bit/IEEE
                                            case OtoFlexObjectId.StepVersion: // String Null-Terminated ASCII
                                            case OtoFlexObjectId.HardwareVersion: // String Null-Terminated ASCII
                                            case OtoFlexObjectId.PlatformId: // String Null-Terminated ASCII, e.g. A, S, B
                                            case OtoFlexObjectId.SerialNumber: // String Null-Terminated ASCII
                                            case OtoFlexObjectId.Opmode: // 24 bit / Int (0xFF00 | opmode)
                                            case OtoFlexObjectId.Baudrate: // 24 bit / Int
                                            case OtoFlexObjectId.ButtonEvent: // Button event: 0 released, 1 pressed
                                            case OtoFlexObjectId.RunningState: // 24 Bit / 0: Abort, 1: Run, 2: Complete
                                            case OtoFlexObjectId.SubPressure: // "Sub" = "calibration / offset / baseline", 32 Bit/IEEE
                                            case OtoFlexObjectId.MeasPressure: // "Meas" = "measurement", 32 Bit/IEEE
                                            case OtoFlexObjectId.Ear: // TestModel.Interface.Ear
                                            case OtoFlexObjectId.TestType: // OtoFlexTestType.
                                            case OtoFlexObjectId.CalSource: // 24 Bit Domain = 1, OtoFlexCalSource.External = 1, OtoFlexCalSource.Device = 2
                                            case OtoFlexObjectId.QualityIO: // Quality input: Value: 0 or 1
                                            case OtoFlexObjectId.PowerSource: // OtoFlexPowerSource, 24 Bit 
                                            case OtoFlexObjectId.Battery: // OtoFlexBatteryStatus, 24 Bit
                                            case OtoFlexObjectId.PowerOff: // Power off event: Value: 0 Normal; 1 By Button; 2 Due to Low Battery
                                            case OtoFlexObjectId.MeasIndex: // OtoFlexRunning state. Currently running index number
                                            case OtoFlexObjectId.Event: // 37 Bit; 0=MessageBoxQuestion; 1=MessageBoxReply; 2=New; 3=Delete; 4=Swap; 5=Delete Meas, 6=Print Request, 7=Reload
                                            case OtoFlexObjectId.Action: // number of new action list
                                            case OtoFlexObjectId.PumpDirection: // 0=pump down; 1=pump up
                                            case OtoFlexObjectId.Location: // Location Name; String Null-Terminated ASCII 
                                            case OtoFlexObjectId.PcName: // Name of the PC; String Null-Terminated ASCII
                                            case OtoFlexObjectId.StartPres: // daPa(mbar); Start pressure value for the tympanometry
                                            case OtoFlexObjectId.CalibrationTest: // Complete Test Data
                                            case OtoFlexObjectId.SequenceType: // OtoFlexSequenceType
                                            case OtoFlexObjectId.DeleteMeas: // index of the measurement that has been deleted
                                                // These objects are acknowledged without their value
                                                // being read.
                                                break;
                                            // Only a leak report acts: its 24-bit value is cast to
                                            // ProbeStatus and forwarded. An object id not listed
                                            // here leaves the switch without action.
                                            case OtoFlexObjectId.Leak:
                                                ProbeStatus probeStatus = (ProbeStatus)OtoFlexPayloadHelper.GetInt24(element, ref idx);
                                                if (_statusSink != null)
                                                {
                                                    _statusSink.ProbeStatusChanged(probeStatus);
                                                }
                                                break;
                                        } break;
                                    // An unknown event id throws. The inner catch reports it, and
                                    // the dispatcher continues with the next queued packet.
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            }
                            else
                            {
                                // Reached when the queue empties between the IsEmpty check and the
                                // dequeue.
                                throw new Exception("Could not dequeue command queue");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors from the logger or the sink are swallowed so the dispatcher keeps
                        // running; the sink receives the exception with the flag set to true.
                        try
                        {
                            _logger.WriteError("EventDispatcherThread caught Exception:" + e);
                            if (_statusSink != null)
                            {
                                _statusSink.ErrorOccurred(e, true);
                            }
                        }
                        catch { } // Ignore
                    }
                }
                _logger.WriteInfo("EventDispatcherThread ended");
            }
            catch { } // ignore 
        }


        /// <summary>
        /// Writes one log line per packet: byte 0 as a character, bytes 1–3 and 4–6 as text, the
        /// packet type name, and the big-endian size from bytes 8–9 (0x01 and 0x2C give 300). The
        /// packet must hold at least the 10-byte header.
        /// </summary>
        private void LogPacket(byte[] packet, bool receive)
        {
            int size = (packet[8] * 256 + packet[9]);
            string packetType = OTOFlexConverter.PacketTypeToString(packet[7]);

            string description = (receive == true ? "Received: " : "Send    : ") +
                                 ((char)packet[0]).ToString() + " " +
                                 _encoder.GetString(packet, 1, 3) + " " +
                                 _encoder.GetString(packet, 4, 3) + " " +
                                 packetType + " Size=" + size + " Payload:";

            for (int i = 10; i < packet.Length; i++)
            {
                // Offset 10 gives 10 % 3 == 1, so groups start at offsets 10, 13, 16 and so on,
                // matching 24-bit fields. Payload bytes 00 00 05 00 00 07 print as " 0x000005
                // 0x000007".
                if (i % 3 == 1) description += " 0x";
                description += packet[i].ToString("X2");


            }

            _logger.WriteInfo(description);
        }

        /// <summary>
        /// Runs on the serial link's callback. A parse error during a command wait is passed to
        /// ExecuteCommand through _parserError and _gotReply, so the caller's thread throws it;
        /// otherwise the error goes to the status sink. Bytes already dequeued for the failing
        /// packet are lost, and any later bytes stay buffered until the next call.
        /// </summary>
        private void SerialComEventSet_BytesReady(byte[] bytes)
        {
            try
            {
                InterpretPacket(bytes);
            }
            catch (Exception e)
            {
                try
                {
                    _logger.WriteInfo("Exception interpreting packet: " + e);

                    if (_waitingForReply)
                    {
                        _parserError = e;
                        _waitingForReply = false;
                        _gotReply.Set();
                    }
                    else
                    {
                        if (_statusSink != null)
                        {
                            _statusSink.ErrorOccurred(e, true);
                        }
                    }
                }
                catch { } // Ignore
            }
        }

        /// <summary>
        /// Appends the new bytes, discards everything before the next byte with value 64, and
        /// handles at most one complete packet, then calls itself with no new bytes to handle any
        /// further complete packets. It returns quietly while fewer than 10 header bytes or fewer
        /// than size + 10 bytes are buffered, leaving them for a later call. Example: header bytes
        /// 8–9 of 0x00 and 0x0C require 22 buffered bytes.
        /// </summary>
        private void InterpretPacket(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                _receiveBuffer.Enqueue(b);
            }

            // skip bytes until packet header
            byte peekedByte;
            List<byte> unexpectedBytes = new List<byte>();

            // Resynchronises on the header byte; the skipped bytes are logged below as one list.
            while (_receiveBuffer.TryPeek(out peekedByte) && peekedByte != 64)
            {
                _receiveBuffer.TryDequeue(out peekedByte);
                unexpectedBytes.Add(peekedByte);
            }

            if (unexpectedBytes.Count > 0)
            {
                _logger.WriteInfo("Unexpected bytes: " + BitConverter.ToString(unexpectedBytes.ToArray()).Replace("-", ", "));
            }

            // A full 10-byte header is needed before the size can be read.
            if (_receiveBuffer.Count <= 9)
                return;
            // Check if packet is complete
            byte[] temp = _receiveBuffer.Take(10).ToArray();
            if (temp.Length < 10)
                throw new Exception("receiveBuffer too short");
            // The payload size is big-endian in header bytes 8–9.
            int payloadSize = temp[8] * 256 + temp[9];

            // Incomplete packet: the bytes stay queued and the check repeats when more arrive.
            if (_receiveBuffer.Count < payloadSize + 10)
                return;

            // Get packet
            byte[] packet = new byte[payloadSize + 10];
            // This dequeues exactly one packet. Extra bytes from the next packet stay queued and
            // are parsed after this packet is handled.
            for (int i = 0; i < payloadSize + 10; i++)
            {
                _receiveBuffer.TryDequeue(out packet[i]);
            }

            LogPacket(packet, true);

            // Handle packet
            PacketType rep = (PacketType)packet[7];
            switch (rep)
            {
                case PacketType.CommandAck:
                case PacketType.CommandBusy:
                case PacketType.UnknownData:
                    // Replies are valid only while a command is waiting. The first 24-bit payload
                    // field of the reply must equal the same field of the sent command, both read
                    // at offset 10 after the header.
                    if (_waitingForReply)
                    {
                        int idx = 10;
                        int replyForId = OtoFlexPayloadHelper.GetInt24(packet, ref idx);
                        idx = 10;
                        byte[] cmd = _currentCommand.GetCommand();
                        if (cmd == null) throw new NullReferenceException("Cmd is null!");
                        int commandUsedId = OtoFlexPayloadHelper.GetInt24(cmd, ref idx);

                        if (replyForId != commandUsedId)
                            throw new Exception(String.Format(
                                "Ack of another command received. Got reply on {0:X4} but expected reply on {1:X4} ",
                                replyForId, commandUsedId));


                        // The command parses its own reply before the waiting caller is released,
                        // so values such as Name or SerialNumber are ready when ExecuteCommand
                        // returns.
                        _currentCommand.ProcessReply(packet);
                        _waitingForReply = false;
                        _gotReply.Set();
                    }
                    else
                    {
                        throw new Exception("Unexpected reply");
                    }
                    break;
                case PacketType.Event:
                    // Event decoding is left to the dispatcher thread; this handler only queues
                    // the packet and signals.
                    _eventPacketQueue.Enqueue(packet);
                    _eventReceivedEvent.Set();
                    break;
                case PacketType.DebugData:
                    // The whole payload is logged as text.
                    _logger.WriteInfo("Debug string: " + _encoder.GetString(packet, 10, payloadSize));
                    break;
                default:
                    // temp holds the first ten bytes of this packet, so temp[7] is the same type
                    // byte.
                    throw new Exception("Unexpected packet type: " + temp[7]);
            }

            // The recursion ends when the buffer lacks a complete header or packet; each level
            // handles one packet.
            InterpretPacket(new byte[0]);
        }

        /// <summary>
        /// Marks the device closed and wakes the dispatcher so that it exits. It also removes both
        /// handlers added in EnsureDeviceOpen, so a later open registers them only once.
        /// </summary>
        private void SerialComEventSet_PortClosed(bool obj)
        {
            _isOpen = false;
            _eventReceivedEvent.Set();
            // Unregister OTOflex port events
            _currentBtSerial.SerialComEventSet.PortClosed -= SerialComEventSet_PortClosed;
            _currentBtSerial.SerialComEventSet.BytesReady -= SerialComEventSet_BytesReady;
        }

        /// <summary>
        /// Sends one command and blocks until InterpretPacket signals a matching reply or a parse
        /// error. Only one command may be outstanding, because _currentCommand and _waitingForReply
        /// are shared with the receive side. On timeout the link is closed and an exception is
        /// thrown. Any failure resets _waitingForReply before the exception is rethrown.
        /// </summary>
        private void ExecuteCommand(OtoFlexCommand command)
        {
            // Set before sending, so a fast reply is accepted rather than rejected as unexpected.
            _waitingForReply = true;
            try
            {
                _currentCommand = command;
                _parserError = null;

                byte[] cmd = command.GetCommand();
                // Every command must carry at least the 10-byte header, whose layout LogPacket
                // reads.
                if (cmd == null || cmd.Length < 10)
                    throw new Exception("Too short command: " + command);


                LogPacket(cmd, false);

                _currentBtSerial.Send(cmd);
                bool receivedReply;
                int waitStart;
                do
                {
                    waitStart = Environment.TickCount;
                    // Waits up to 10 seconds for the reply signal.
                    receivedReply = _gotReply.WaitOne(10000);
                } while (!receivedReply && (Environment.TickCount - waitStart) > 10020);

                if (!receivedReply)
                {
                    _currentBtSerial.Close();
                    throw new Exception("Timeout executing command: " + command);
                }
                if (_parserError != null)
                {
                    _logger.WriteVerbose("Error parsing reply detected in ExecuteCommand()");
                    // Rethrown on the caller's thread; the receive side has already cleared
                    // _waitingForReply and signalled.
                    throw _parserError;
                }
            }
            catch (Exception)
            {
                _waitingForReply = false;
                throw;
            }
        }

        #region StubsNotToBeCoveredByUnitTests

        /// <summary>
        /// The attribute covers SetEar only; this setter and the three after it have empty bodies.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void SetEar(Ear ear)
        {}

        public void SetProbeToneFrequency(int probeToneFrequency)
        {}

        public void UpdateDeviceSoundOptions(DeviceSoundOptions deviceSoundOptions)
        { }

        public void UpdateAutoStartHighSensitivityEnabled(bool autoStartHighSensitivityEnabled)
        {}

        #endregion StubsNotToBeCoveredByUnitTests 
    }
}
