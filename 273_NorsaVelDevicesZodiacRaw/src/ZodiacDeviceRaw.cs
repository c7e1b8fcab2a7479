/*
 * Drives a serial-port device over a text protocol where every record ends in ';', except MICPRESD
 * records, whose binary block after '$' can hold any byte. Connect opens the port and starts a
 * reader thread, two event-queue threads and a heartbeat timer. PortReader splits incoming bytes
 * into records and routes each one to exactly one target: a pending WaitForEvent, the reply slot
 * of the command that ExecuteCommand is running, or a normal or high-priority event queue whose
 * thread calls the handler for that prefix. The transfer helpers build DDR upload/download, flash
 * programming and firmware update on top of ExecuteCommand and WaitForEvent. Disconnect, USB plug
 * events and auto-connect timers tear the connection down and bring it back.
 */
namespace NorsaVel.Devices.ZodiacRaw
{
    using NorsaVel.Devices.ZodiacRaw.Commands;
    using NorsaVel.Devices.ZodiacRaw.Types;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using NorsaVel.UsbUtility;

    [ExcludeFromCodeCoverage]
    public class ZodiacDeviceRaw : IDisposable
    {
        /// <summary>
        /// Counts every construction and never goes down, so each instance gets a 1-based
        /// InstanceNumber; the first instance gets 1.
        /// </summary>
        private static int _instanceCount = 0;
        /// <summary>
        /// Goes up in the constructor and down once in Dispose, so it counts instances that have
        /// not been disposed yet.
        /// </summary>
        private static int _activeInstanceCount = 0;

        #region Public Static Readonly Members

        public const string Name = "Zodiac";
        public const int UsbVid = 0x0C33; //3123
        public const int UsbPid = 45;
        #endregion

        #region Public Properties

        /// <summary>
        /// Null while disconnected; IsPortConnected and every reader and queue loop test it, so
        /// setting it to null or closing it ends those threads.
        /// </summary>
        private ISerialPortRaw _port;

        public string PortName
        {
            get
            {
                if (_port == null)
                {
                    return null;
                }
                return _port.PortName;
            }
        }

        /// <summary>
        /// The value of _instanceCount right after this instance was counted; it is used only for
        /// log lines.
        /// </summary>
        protected int InstanceNumber;

        protected int ActiveInstanceCount
        {
            get
            {
                return _activeInstanceCount;
            }
        }

        /// <summary>
        /// Built in the constructor with GiveAwayAccess as its callback; Connect asks it for access
        /// before opening the port, and Disconnect frees it in its finally block.
        /// </summary>
        protected readonly InterProcessAccess Access;

        #endregion Public Properties

        public DeviceInformation DeviceInformation
        {
            get;
            private set;
        }

        #region Private MultiThreading

        /// <summary>
        /// The full record text that last matched _waitForPrefix; PortReader writes it, and
        /// WaitForEvent and ProgramFlashFromDDR read it after the signal fires.
        /// </summary>
        private string _waitForEventEvent;
        /// <summary>
        /// While this is non-null, PortReader hands any record starting with it to
        /// _waitForEventSignal instead of the command reply slot or the event queues.
        /// </summary>
        private string _waitForPrefix;
        /// <summary>
        /// Set by WaitForEventAbort so that a wait woken only by the abort returns false instead of
        /// true.
        /// </summary>
        private bool _waitForAborted;

        #endregion

        #region Private Event Handling

        /// <summary>
        /// Auto-reset, so one Set releases one waiter; WaitForEvent also calls Reset afterwards so
        /// that a leftover Set cannot satisfy the next wait.
        /// </summary>
        private AutoResetEvent _waitForEventSignal = new AutoResetEvent(false);
        private Object _waitForMutex = new object();

        private bool _isBlackBox;
        /// <summary>
        /// Longest run of characters put into PortRead/PortWrite log lines; LogFullPortRW switches
        /// it between 200 and 32767.
        /// </summary>
        private int _maxLogChars = 200;

        private bool _logFullPortRW;
        /// <summary>
        /// Maps a record prefix, meaning the text before the first space, to the handler that gets
        /// the rest of the record without its final character.
        /// </summary>
        private Dictionary<string, Action<string>> _eventHandlers;

        /// <summary>
        /// Tri-state: null means unknown and makes the IsInIdleState getter ask the device, true
        /// means state 0 or 6, false means any other state.
        /// </summary>
        private bool? _isInIdleState;
        private ManualResetEvent _idleStateSignal = new ManualResetEvent(false);
        /// <summary>
        /// Last state that SetStateRequest got acknowledged; -1 after ResetStates forces the next
        /// request to be sent.
        /// </summary>
        private int _setStateRequestState;

        /// <summary>
        /// Set by Disconnect through SetAbortSignal so that WaitForIdleState stops waiting before
        /// its timeout.
        /// </summary>
        private ManualResetEvent _abortSignal = new ManualResetEvent(false);

        /// <summary>
        /// PortReader fills these two queues and a dedicated thread drains each one, so a slow
        /// handler in one queue does not delay records in the other.
        /// </summary>
        private ConcurrentQueue<string> _eventQueue;
        private ConcurrentQueue<string> _eventQueueHighPriority;
        private AutoResetEvent _eventQueueSignal = new AutoResetEvent(false);
        private AutoResetEvent _eventQueueHighPrioritySignal = new AutoResetEvent(false);

        #endregion

        #region Private RawReceiveLog

        /// <summary>
        /// ASCII ';', which ends every record; PortReader cuts a record at the first one it finds
        /// outside a MICPRESD binary block.
        /// </summary>
        private const byte SplitByte = 59; //BitConverter.GetBytes(';)[0];
        private const byte BinaryByte = 36;//BitConverter.GetBytes(;$')[0];
        /// <summary>
        /// Bytes received but not yet cut into records; only PortReader touches it, and a partial
        /// record stays here until the next read completes it.
        /// </summary>
        private List<byte> _bytesRead = new List<byte>();

        private System.IO.BinaryWriter _rawReceiveLogStreamWriter;
        private string _rawReceiveLogPath;

        #endregion

        #region Private Port

        /// <summary>
        /// Created by StartHeartBeatTimer at each Connect; HeartBeatTimeoutCheck disposes it once
        /// the port is gone.
        /// </summary>
        private Timer _heartBeatTimeoutTimer;
        /// <summary>
        /// PortReader sets this when a record belongs to _executeCommand; ExecuteTheCommand resets
        /// it before writing and then waits on it.
        /// </summary>
        private readonly AutoResetEvent _executeReplyReceivedSignal = new AutoResetEvent(false);
        private string _executeReply;
        /// <summary>
        /// The command now waiting for a reply, or null. PortReader reads it under
        /// _executeCommandMutex to decide whether a record is that command's reply.
        /// </summary>
        private ICommand _executeCommand;
        /// <summary>
        /// Holding _executeMutex makes write-and-wait-for-reply sequences one at a time. The
        /// separate _executeCommandMutex only guards the swap of _executeCommand, so PortReader
        /// never waits behind a whole command.
        /// </summary>
        private object _executeMutex = new object();
        private object _executeCommandMutex = new object();

        private ulong _portWrites;
        private ulong _nofRead;

        #endregion

        #region Private BINDATA

        /// <summary>
        /// Non-null only while DDRDownload runs; Handle_BINDATA forwards BINDATA arguments to it
        /// and logs a warning otherwise.
        /// </summary>
        private DdrDownloader _ddrDownloader;

        #endregion

        #region Private Connect/Disconnected

        /// <summary>
        /// Sequence number of the last MICPRESD record; -1 means the next one is expected to be 0.
        /// </summary>
        private int _lastMICPRESDNumber = -1;
        /// <summary>
        /// Stops a failing Connect from reporting the same kind of error on every retry; a
        /// successful Connect or ResetStates clears it.
        /// </summary>
        private bool _connectErrorIsSend;

        /// <summary>
        /// Set for the duration of Disconnect; it blocks nested Disconnect calls and makes
        /// WaitForIdleState and HeartBeatTimeoutCheck back off.
        /// </summary>
        private bool _disconnecting;

        private UsbDeviceDetector _usbDeviceDetector;

        private bool _autoConnect;
        /// <summary>
        /// A one-shot timer, started with period Timeout.Infinite; each retry creates a new one and
        /// AutoConnectRetry disposes the one that fired.
        /// </summary>
        private Timer _autoConnectRetryTimer;

        #endregion


        /// <summary>
        /// Sets up counters, handlers, queues and state, then subscribes to USB plug changes for
        /// this device's VID/PID; the port is not opened until Connect.
        /// </summary>
        public ZodiacDeviceRaw()
        {
            Access = new InterProcessAccess("CF545D78-08A2-4CD7-839D-6AC06D10158A", GiveAwayAccess);

            _activeInstanceCount++;
            _instanceCount++;
            InstanceNumber = _instanceCount;

            InitEventHandlers();
            LogFullPortRW = false;

            _eventQueue = new ConcurrentQueue<string>();
            _eventQueueHighPriority = new ConcurrentQueue<string>();

            ResetStates();

            // The detector feeds IsPresent and UsbDeviceDetector_ConnectedChanged; Disconnect also
            // checks it before sending DISCONNECT to a device that is gone.
            _usbDeviceDetector = new UsbDeviceDetector(UsbVid, UsbPid, false);
            _usbDeviceDetector.ConnectedChanged += UsbDeviceDetector_ConnectedChanged;
        }

        /// <summary>
        /// Callback given to InterProcessAccess. It answers false while this instance has its port
        /// open and true otherwise.
        /// </summary>
        protected virtual bool GiveAwayAccess()
        {
            if (IsPortConnected) //Always keep access if we have connected API
            {
                LogVerbose("GiveAwayAccess: No");
                return false;
            }
            LogVerbose("GiveAwayAccess: Yes");
            return true;
        }

        protected virtual bool RequestAccess(int timeout = -1)
        {
            LogVerbose("RequestAccess...");
            return Access.RequestAccess(timeout);
        }

        /// <summary>
        /// Splits a raw record such as "STATEEVENT 3;" into prefix "STATEEVENT" and arg "3",
        /// dropping the space and the final character. A record with no space, such as
        /// "HEARTBEAT;", becomes prefix "HEARTBEAT" with a null arg.
        /// </summary>
        private bool HandleEvent(string eventWithArg)
        {
            int iSpace = eventWithArg.IndexOf(' ');
            if (iSpace == -1)
            {
                return HandleEvent(eventWithArg.Substring(0, eventWithArg.Length - 1), null);
            }
            string prefix = eventWithArg.Substring(0, iSpace);
            string arg = eventWithArg.Substring(iSpace + 1, eventWithArg.Length - iSpace - 2); //trim starting space and end of record (remove ])
            return HandleEvent(prefix, arg);
        }

        /// <summary>
        /// Arms the event match before a command is sent, so an event that arrives before
        /// WaitForEvent is called still sets the signal. WaitForEvent then sets the same prefix
        /// again without a reset and returns at once.
        /// </summary>
        public void LookoutForEvent(string prefix)
        {
            lock (_waitForMutex)
            {
                _waitForPrefix = prefix;
                _waitForAborted = false;
                _waitForEventSignal.Reset();
                LogVerbose("LookoutForEvent(", _waitForPrefix, ")");
            }
        }

        /// <summary>
        /// Blocks until PortReader sees a record starting with prefix, WaitForEventAbort is called
        /// or the timeout passes (-1 waits forever). It returns true only for a real match.
        /// </summary>
        public bool WaitForEvent(string prefix, int timeout = -1)
        {
            lock (_waitForMutex)
            {
                _waitForPrefix = prefix;
                _waitForAborted = false;
                LogVerbose("WaitForEvent(", _waitForPrefix, ", ", timeout.ToString(), ")");
            }
            // The wait runs outside the lock so that PortReader and WaitForEventAbort can get in
            // while this thread blocks.
            var returnBool = _waitForEventSignal.WaitOne(timeout) && !_waitForAborted;
            lock (_waitForMutex)
            {
                LogVerbose("WaitForEvent(", _waitForPrefix, ") = ", returnBool.ToString());
                // Clearing the prefix afterwards sends later records with the same prefix back to
                // normal command and event routing.
                _waitForEventSignal.Reset();
                _waitForPrefix = null;
                return returnBool;
            }
        }

        /// <summary>
        /// Same protocol as the other overload, but it also hands back the matched record text, or
        /// null on timeout or abort.
        /// </summary>
        public bool WaitForEvent(string prefix, out string eventWithArgs, int timeout = -1)
        {
            lock (_waitForMutex)
            {
                _waitForPrefix = prefix;
                _waitForAborted = false;
                LogVerbose("WaitForEvent(", _waitForPrefix, ")");
            }
            var returnBool = _waitForEventSignal.WaitOne(timeout) && !_waitForAborted;
            lock (_waitForMutex)
            {
                _waitForEventSignal.Reset();
                // Read under the lock right after the signal, before another wait can replace
                // _waitForEventEvent.
                eventWithArgs = returnBool ? _waitForEventEvent : null;
                _waitForPrefix = null;
                return returnBool;
            }
        }

        /// <summary>
        /// Wakes a blocked WaitForEvent and makes it return false; clearing the prefix stops
        /// further records from being captured.
        /// </summary>
        public void WaitForEventAbort()
        {
            LogVerbose("WaitForEventAbort");
            _waitForAborted = true;
            _waitForPrefix = null;
            _waitForEventSignal.Set();
        }

        /// <summary>
        /// Returns the per-connection state to "unknown": idle state null, no requested state, no
        /// device information and LastStateEvent -1. Disconnect, firmware upload and USB
        /// re-insertion call it so stale values are not carried into the next connection.
        /// </summary>
        private void ResetStates()
        {
            _isBlackBox = false;

            _idleStateSignal.Reset();
            _abortSignal.Reset();
            _isInIdleState = null;
            _setStateRequestState = -1;

            _connectErrorIsSend = false;

            DeviceInformation = null;

            LastStateEvent = -1;
        }

        /// <summary>
        /// The setter calls OnIsBlackBoxChanged only when the value really changes, so repeated
        /// BLACKBOXEVENT records with the same value do not notify twice.
        /// </summary>
        public bool IsBlackBox
        {
            get
            {
                return _isBlackBox;
            }
            set
            {
                if (_isBlackBox == value)
                {
                    return;
                }
                _isBlackBox = value;
                OnIsBlackBoxChanged(_isBlackBox);
            }
        }

        protected virtual void OnIsBlackBoxChanged(bool blackbox)
        {
        }

        public bool HeartbeatDisabled { get; set; }

        public bool ComPortReadingDisabled { get; set; }

        /// <summary>
        /// True raises the log cut-off to 32767 characters; false goes back to 200.
        /// </summary>
        public bool LogFullPortRW
        {
            get
            {
                return _logFullPortRW;
            }
            set
            {
                _logFullPortRW = value;
                _maxLogChars = _logFullPortRW ? 32767 : 200;
            }
        }

        /// <summary>
        /// The built-in prefixes; derived classes add more with AddEventHandlers.
        /// </summary>
        private void InitEventHandlers()
        {
            _eventHandlers = new Dictionary<string, Action<string>>
            {
                {"BLACKBOXEVENT", Handle_BLACKBOXEVENT},
                {"MICPRESD", Handle_MICPRESD },
                {"BINDATA", Handle_BINDATA},
                {"INF", Handle_INF },
                {"STATEEVENT", Handle_STATEEVENT },
                {"HEARTBEAT", Handle_HEARTBEAT }
            };

        }

        /// <summary>
        /// HEARTBEAT, STATEEVENT and BINDATA go to the above-normal-priority thread, so heartbeat
        /// replies, state tracking and downloads are not held up by slower events.
        /// </summary>
        private bool IsEventHighPriority(string eventWithArg)
        {
            return eventWithArg.StartsWith("HEARTBEAT") ||
                eventWithArg.StartsWith("STATEEVENT") ||
                eventWithArg.StartsWith("BINDATA"); //firmware is not so high priority
        }

        /// <summary>
        /// Uses Dictionary.Add, so a key that is already present, including a built-in prefix,
        /// throws ArgumentException.
        /// </summary>
        protected void AddEventHandlers(IDictionary<string, Action<string>> extraEventHandlers)
        {
            foreach (var extraEventHandler in extraEventHandlers)
            {
                _eventHandlers.Add(extraEventHandler.Key, extraEventHandler.Value);
            }
        }

        /// <summary>
        /// Returns false when no handler exists, so the queue threads can pass the record to
        /// UnhandledEvent instead.
        /// </summary>
        private bool HandleEvent(string prefix, string arg)
        {
            if (_eventHandlers == null)
            {
                return false;
            }
            Action<string> handler;
            if (_eventHandlers.TryGetValue(prefix, out handler))
            {
                handler(arg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only this handler and the IsBlackBox setter change the black-box flag from the device
        /// side; the setter fires OnIsBlackBoxChanged.
        /// </summary>
        private void Handle_BLACKBOXEVENT(string arg)
        {
            IsBlackBox = FwConvert.ToBool(arg);
        }

        protected int NumberOfTymps { get; private set; }

        protected int NumberOfReflexScreenings { get; private set; }

        protected int NumberOfReflexThresholds { get; private set; }

        protected int NumberOfReflexDecays { get; private set; }

        protected int NumberOfProbeChecks { get; private set; }

        protected int NumberOfAdmittanceCalibrations { get; private set; }

        /// <summary>
        /// Parses "USAGE" records into the usage counters by argument position. For example "USAGE
        /// REFLEX THR x 7" sets NumberOfReflexThresholds to 7; argv[3] is never read. Other argv0
        /// values are ignored.
        /// </summary>
        private void Handle_INF(string arg)
        {
            string[] argv = FwStringParser.SplitQuoted(arg, true);
            string argv0 = argv[0];

            if (argv0 == "USAGE")
            {

                string argv1 = argv[1];

                // A TYMP record adds argv[4] to the tymp count rather than assigning it.
                if (argv1 == "TYMP")
                {
                    // SWEEP first zeroes all six counters, so it starts a fresh set of totals.
                    // Other TYMP records only add to NumberOfTymps.
                    if (argv[2] == "SWEEP")
                    {
                        NumberOfProbeChecks = 0;
                        NumberOfAdmittanceCalibrations = 0;
                        NumberOfReflexDecays = 0;
                        NumberOfReflexThresholds = 0;
                        NumberOfReflexScreenings = 0;
                        NumberOfTymps = 0;

                    }
                    NumberOfTymps += int.Parse(argv[4]);
                    return;
                }
                if (argv1 == "REFLEX")
                {
                    if (argv[2] == "SCR")
                    {
                        NumberOfReflexScreenings = int.Parse(argv[4]);
                        return;
                    }
                    if (argv[2] == "THR")
                    {
                        NumberOfReflexThresholds = int.Parse(argv[4]);
                        return;
                    }
                    if (argv[2] == "DECAY")
                    {
                        NumberOfReflexDecays = int.Parse(argv[4]);
                        return;
                    }
                    return;
                }
                if (argv1 == "PROBE")
                {
                    if (argv[2] == "CHECK")
                    {
                        NumberOfProbeChecks = int.Parse(argv[4]);
                        return;
                    }
                    if (argv[2] == "ADMITTANCE")
                    {
                        // ADMITTANCE takes its count from argv[5], one position further than the
                        // other usage records.
                        NumberOfAdmittanceCalibrations = int.Parse(argv[5]);
                        return;
                    }
                    return;
                }
                // RESERVED 4 is accepted and ignored, just like any unknown sub-type.
                if (argv1 == "RESERVED")
                {
                    if (argv[2] == "4")
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Records the raw state and updates the idle signal, which WaitForIdleState waits on,
        /// before derived classes see it through OnStateEvent.
        /// </summary>
        private void Handle_STATEEVENT(string arg)
        {
            Int32 state = FwConvert.ToInt(arg);
            LastStateEvent = state;
            // States 0 and 6 count as idle here, the same rule the IsInIdleState getter applies to
            // an ESTATE reply.
            _isInIdleState = (state == 0 || state == 6);
            if (_isInIdleState.Value)
            {
                _idleStateSignal.Set();
            }
            else
            {
                _idleStateSignal.Reset();
            }
            OnStateEvent(state);
        }

        /// <summary>
        /// Answers each device heartbeat with "HEARTBEAT;" through SendReply, so the write waits
        /// for any command already in ExecuteCommand to finish.
        /// </summary>
        private void Handle_HEARTBEAT(string arg)
        {
            if (!HeartbeatDisabled)
            {
                SendReply("HEARTBEAT;", false);
            }
        }

        protected virtual void OnStateEvent(int state)
        {
        }

        /// <summary>
        /// When the state is unknown and the port is open, the getter asks the device with ESTATE
        /// and caches the answer. If the query fails or the port is closed, the getter returns
        /// false and the value stays unknown.
        /// </summary>
        public bool IsInIdleState
        {
            get
            {
                if (!_isInIdleState.HasValue)
                {
                    if (IsPortConnected)
                    {
                        var eSTATE = new ESTATE_Command();
                        if (ExecuteCommand(eSTATE, false))
                        {
                            if (eSTATE.State == 0 || eSTATE.State == 6)
                            {
                                _isInIdleState = true;
                            }
                            else
                            {
                                _isInIdleState = false;
                            }
                        }
                    }
                }
                return _isInIdleState.HasValue && _isInIdleState.Value;
            }
            // Setting true does not store true; it clears the cache so the next get asks the
            // device. Setting false stores false directly.
            protected set
            {
                if (value)
                {
                    _isInIdleState = null;
                }
                else
                {
                    _isInIdleState = false;
                }
            }
        }

        protected void SetAbortSignal()
        {
            _abortSignal.Set();
        }

        /// <summary>
        /// Returns true at once if already idle. Otherwise it waits up to timeout ms for a
        /// STATEEVENT to signal idle, or for Disconnect to signal abort, and then re-checks
        /// IsInIdleState. It returns false while or after disconnecting.
        /// </summary>
        public bool WaitForIdleState(int timeout = 1000)
        {
            if (_disconnecting)
            {
                return false;
            }
            if (IsInIdleState)
            {
                return true;
            }
            // Both signals are reset before waiting, so only a new idle STATEEVENT or a new abort
            // can end the wait early.
            _idleStateSignal.Reset();
            _abortSignal.Reset();
            LogVerbose("WaitForIdleState waiting...");
            // The WaitAny result is not used; the idle check below decides, so a timeout can still
            // return true if a later ESTATE query reports idle.
            WaitHandle.WaitAny(new WaitHandle[] { _idleStateSignal, _abortSignal }, timeout);
            if (_disconnecting)
            {
                return false;
            }
            // If the wait timed out and the cache is still null, this get sends an ESTATE command
            // of its own.
            var idle = IsInIdleState;
            LogVerbose("WaitForIdleState waited for: " + idle.ToString());
            return idle;
        }

        protected int LastStateEvent { get; private set; }

        /// <summary>
        /// Sends STATE n and records the requested state if the device accepts it. The command is
        /// skipped when the same state was requested before and the last STATEEVENT or local update
        /// already reports it.
        /// </summary>
        protected bool SetStateRequest(int state)
        {
            // Both conditions must hold; after ResetStates the stored request is -1, so the first
            // request always goes to the device.
            if (_setStateRequestState == state && LastStateEvent == state)
            {
                return true;
            }
            if (ExecuteCommand(new STATE_Command(state), false))
            {
                _setStateRequestState = state;
                // Requesting state 0 marks idle and releases WaitForIdleState without waiting for
                // a STATEEVENT. States 3 and 4 update LastStateEvent, so asking again skips the
                // command.
                switch (state)
                {
                    case 0:
                        _isInIdleState = true;
                        _idleStateSignal.Set();
                        break;

                    case 3:
                    case 4:
                        LastStateEvent = state;
                        break;
                }
                return true;
            }
            return false;
        }

        protected virtual void UnhandledEvent(string eventWithArg)
        {
        }

        /// <summary>
        /// Runs on its own background thread for one connection: it drains the queue, then sleeps
        /// on the signal for at most a second, and exits once the port is closed. A handler
        /// exception is reported and the loop moves on to the next record.
        /// </summary>
        private void EventQueueHandler()
        {
            while (IsPortConnected)
            {
                string eventWithArg;
                while (_eventQueue.TryDequeue(out eventWithArg))
                {
                    try
                    {
                        if (!HandleEvent(eventWithArg))
                        {
                            UnhandledEvent(eventWithArg);
                        }
                    }
                    catch (Exception e)
                    {
                        SendError(new Exception("EventQueueHandler(" + eventWithArg + ") = " + e.Message, e));
                    }
                }
                // The one-second limit makes the loop re-check IsPortConnected even if no Set ever
                // comes; Disconnect also sets the signal to wake it sooner.
                _eventQueueSignal.WaitOne(1000); //condition wait
            }
        }

        /// <summary>
        /// Same loop as EventQueueHandler, for the high-priority queue.
        /// </summary>
        private void EventQueueHighPriorityHandler()
        {
            while (IsPortConnected)
            {
                string eventWithArg;
                while (_eventQueueHighPriority.TryDequeue(out eventWithArg))
                {
                    try
                    {
                        if (!HandleEvent(eventWithArg))
                        {
                            UnhandledEvent(eventWithArg);
                        }
                    }
                    catch (Exception e)
                    {
                        SendError(new Exception("EventQueueHighPriorityHandler(" + eventWithArg + ") = " + e.Message, e));
                    }
                }
                _eventQueueHighPrioritySignal.WaitOne(1000); //condition wait
            }
        }

        /// <summary>
        /// Starts one thread per queue for each Connect; both end on their own when IsPortConnected
        /// turns false.
        /// </summary>
        private void StartEventQueueHandlers()
        {
            var threadEvent = new Thread(new ThreadStart(EventQueueHandler))
            {
                IsBackground = true,
                Name = "ZodiacDeviceRaw_EventQueueHandler"
            };
            threadEvent.Start();

            var threadEventPriority = new Thread(new ThreadStart(EventQueueHighPriorityHandler))
            {
                IsBackground = true,
                Name = "ZodiacDeviceRaw_EventQueueHighPriorityHandler",
                Priority = ThreadPriority.AboveNormal
            };
            threadEventPriority.Start();
        }

        /// <summary>
        /// Compares the characters of s with chars starting at index, and returns false if fewer
        /// than s.Length characters remain.
        /// </summary>
        private static bool StartsWith(char[] chars, int index, string s)
        {
            if (chars.Length - index < s.Length)
            {
                return false;
            }
            for (int i = 0; i < s.Length; i++)
            {
                if (chars[i + index] != s[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Setting a path closes any open log and opens a new file, truncating it with
        /// FileMode.Create; setting null only closes. If opening fails the writer stays null, but
        /// the property still returns the new path.
        /// </summary>
        public string RawReceiveLogPath
        {
            get
            {
                return _rawReceiveLogPath;
            }
            set
            {
                try
                {
                    var oldRawReceiveLogPath = _rawReceiveLogPath;
                    _rawReceiveLogPath = value;
                    if (_rawReceiveLogStreamWriter != null)
                    {
                        _rawReceiveLogStreamWriter.Dispose();
                        _rawReceiveLogStreamWriter = null;
                        LogVerbose("Closed Raw Receive Log = ", oldRawReceiveLogPath);
                    }
                    if (_rawReceiveLogPath != null)
                    {
                        // PortReader writes every received chunk here as raw bytes, before the
                        // chunk is cut into records.
                        _rawReceiveLogStreamWriter = new BinaryWriter(new FileStream(_rawReceiveLogPath, FileMode.Create));
                        LogVerbose("Opened Raw Receive Log = ", _rawReceiveLogPath);
                    }
                }
                catch
                {
                    // With no writer, PortReader skips raw logging and keeps going.
                    _rawReceiveLogStreamWriter = null;
                    LogVerbose("Failed to open Raw Receive Log = ", _rawReceiveLogPath);
                }
            }
        }

        /// <summary>
        /// Both counters only number PortRead and PortWrite log lines; Connect zeroes them.
        /// </summary>
        public void ResetDataCounters()
        {
            _portWrites = 0;
            _nofRead = 0;
        }

        /// <summary>
        /// The reader thread runs until IsPortConnected turns false and reports each exception
        /// without stopping.
        /// </summary>
        private void StartPortReader()
        {
            var thread = new Thread(new ThreadStart(PortReader))
            {
                IsBackground = true,
                Name = "ZodiacDeviceRaw_PortReader"
            };
            thread.SetApartmentState(System.Threading.ApartmentState.MTA); //Makes it parallel with other parallel threads (and also removes warning to call dispose, as this info is logged)
            thread.Start();
        }

        private Stopwatch _heartBeatTimeoutStopwatch = new Stopwatch();

        /// <summary>
        /// The stopwatch measures the time since the last received bytes; PortReader restarts it on
        /// every non-empty read.
        /// </summary>
        private void StartHeartBeatTimer()
        {
            _heartBeatTimeoutStopwatch.Restart();
            // Checks once a second, starting one second after connect.
            _heartBeatTimeoutTimer = new Timer(HeartBeatTimeoutCheck, null, 1000, 1000);
            LogVerbose("ZodiacDeviceRaw_HeartBeatTimeoutTimer: Started");
        }

        private bool _heartBeatTimeoutCheckActive;

        /// <summary>
        /// Guards against overlap: if a tick fires while a check is still running, for example one
        /// that is disconnecting, it returns without doing anything.
        /// </summary>
        private void HeartBeatTimeoutCheck(object state)
        {
            if (_heartBeatTimeoutCheckActive)
            {
                return;
            }
            _heartBeatTimeoutCheckActive = true;
            try
            {
                // Once the port is gone the timer disposes itself; the next Connect starts a new
                // one.
                if (!IsPortConnected || _disconnecting)
                {
                    if (_heartBeatTimeoutTimer != null)
                    {
                        _heartBeatTimeoutTimer.Dispose();
                        _heartBeatTimeoutTimer = null;
                    }
                }
                else
                {
                    // Only when HeartBeatTimeout is enabled: more than 2000 ms with no received
                    // bytes counts as a lost link. The check then disconnects and tries an
                    // auto-connect.
                    if (HeartBeatTimeout)
                    {
                        if (_heartBeatTimeoutStopwatch.ElapsedMilliseconds > 2000)
                        {
                            LogVerbose("ZodiacDeviceRaw_HeartBeatTimeoutCheck Calling Disconnect(). Stopwatch: ", _heartBeatTimeoutStopwatch.ElapsedMilliseconds.ToString());
                            Disconnect();
                            PerformAutoConnect();
                        }
                    }
                }
            }
            finally
            {
                _heartBeatTimeoutCheckActive = false;
            }
        }

        protected virtual bool PortReadLog(string text)
        {
            return true;
        }

        /// <summary>
        /// Decides whether a received record is the reply to cmd. AnyTextCommand takes any record,
        /// and NACK belongs to whichever command is waiting. Otherwise the record must start with
        /// ReplyPrefix followed by ' ' or ';'. With prefix "EVER", "EVER 1;" and "EVER;" match, but
        /// "EVERX;" and a bare "EVER" do not.
        /// </summary>
        internal static bool BelongsToCommand(ICommand cmd, string read)
        {
            if (cmd == null)
            {
                return false;
            }
            if (cmd is AnyTextCommand)
            {
                return true;
            }
            if (read.StartsWith("NACK"))
            {
                return true;
            }
            if (read.Length > cmd.ReplyPrefix.Length && read.StartsWith(cmd.ReplyPrefix))
            {
                var t = read[cmd.ReplyPrefix.Length];
                return (t == ' ' || t == ';');
            }
            return false;
        }

        /// <summary>
        /// Reads bytes, appends them to _bytesRead and cuts complete records from a snapshot. Each
        /// record goes to a pending WaitForEvent, the running command, or one of the event queues,
        /// in that order. Bytes after the last ';' stay in _bytesRead for the next read.
        /// </summary>
        private void PortReader()
        {
            while (IsPortConnected)
            {
                try
                {
                    // While reading is disabled the loop polls every 100 ms and leaves incoming
                    // data in the port.
                    if (ComPortReadingDisabled)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    byte[] read = _port.ReadDataReceived();
                    if (read.Length == 0)
                    {
                        continue;
                    }
                    // Any received data counts as a sign of life for HeartBeatTimeoutCheck, not
                    // just HEARTBEAT records.
                    _heartBeatTimeoutStopwatch.Restart();

                    _bytesRead.AddRange(read);
                    var bytesInBuffer = _bytesRead.ToArray();

                    if (_rawReceiveLogStreamWriter != null)
                    {
                        _rawReceiveLogStreamWriter.Write(read);
                    }
                    // Each byte maps to the char with the same code, so binary MICPRESD bytes keep
                    // their values in the record string that Handle_MICPRESD indexes.
                    var charsInBuffer = bytesInBuffer.Select(b => (char)b).ToArray();

                    int iStart = 0;
                    int iLength = 0;
                    // iStart is where the current record begins in the snapshot and iLength is how
                    // many bytes it has so far; both are offsets into bytesInBuffer, not into the
                    // shrinking _bytesRead.
                    for (int i = 0; i < bytesInBuffer.Length; i++)
                    {
                        iLength++;
                        if (bytesInBuffer[i] == BinaryByte)
                        {
                            // A '$' inside a MICPRESD record starts a fixed-size binary block,
                            // which may contain ';' bytes. Skipping 2921 bytes from the '$' passes
                            // the 20 × 146 = 2920 bytes that Handle_MICPRESD reads and lands on
                            // the byte after them.
                            if (StartsWith(charsInBuffer, iStart, "MICPRESD"))
                            {
                                var packetLength = 2921; //because BinaryByte 036 will NOT be interpreted as end of package
                                iLength += packetLength;
                                i += packetLength;
                                // If the block has not fully arrived, i is past the end and the
                                // loop finishes without cutting. The record stays in _bytesRead
                                // and is parsed again from its start after the next read.
                                if (i >= bytesInBuffer.Length)
                                {
                                    continue; //as iLength is more than bytesInBuffer.Length. And wait for i to be within boundaries
                                }
                            }
                        }
                        if (bytesInBuffer[i] == SplitByte)
                        {
                            // A complete record always begins at the front of _bytesRead, because
                            // earlier records in this snapshot were already removed; so removing
                            // iLength bytes from index 0 drops exactly this record.
                            _bytesRead.RemoveRange(0, iLength);
                            string readRaw = new string(charsInBuffer, iStart, iLength);
                            _nofRead++;
                            string readLog = LoggingString.GetLoggingString(charsInBuffer, iStart, iLength, _maxLogChars);
                            if (PortReadLog(readLog))
                            {
                                LogVerbose("PortRead(", _nofRead.ToString(), ")  = ", readLog);
                            }
                            // A waited-for event takes priority: it is consumed by WaitForEvent
                            // and never reaches a handler or a command.
                            if (_waitForPrefix != null && readRaw.StartsWith(_waitForPrefix))
                            {
                                _waitForEventEvent = readRaw;
                                _waitForEventSignal.Set();
                            }
                            else
                            {
                                var isCommand = false;
                                // Read under the lock so _executeCommand cannot change between the
                                // null check and the prefix check in BelongsToCommand.
                                lock (_executeCommandMutex)
                                {
                                    //Using version of read operations that only works on a snapshot because for example the command STATE reads multiple prefixes
                                    isCommand = BelongsToCommand(_executeCommand, readRaw);
                                }

                                if (isCommand)
                                {
                                    _executeReply = readRaw;
                                    _executeReplyReceivedSignal.Set();
                                }
                                else
                                {
                                    // Records that are neither waited for nor replies become
                                    // events; the matching signal wakes that queue's thread at
                                    // once.
                                    if (IsEventHighPriority(readRaw))
                                    {
                                        _eventQueueHighPriority.Enqueue(readRaw);
                                        _eventQueueHighPrioritySignal.Set();
                                    }
                                    else
                                    {
                                        _eventQueue.Enqueue(readRaw);
                                        _eventQueueSignal.Set();
                                    }
                                }
                            }
                            // Moves to the next record in the snapshot; the loop may cut several
                            // records from one read.
                            iStart += iLength;
                            iLength = 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    SendError(e);
                }
            }
        }

        /// <summary>
        /// Publishes command as the reply target, writes it and waits for its reply, then clears
        /// the target. Only one command runs at a time because _executeMutex is held throughout.
        /// Returns true only if the reply was received and interpreted.
        /// </summary>
        public bool ExecuteCommand(ICommand command, bool sendError = true)
        {
            lock (_executeMutex)
            {
                lock (_executeCommandMutex)
                {
                    _executeCommand = command;
                }
                var returnBool = ExecuteTheCommand(sendError);
                lock (_executeCommandMutex)
                {
                    _executeCommand = null;
                }
                return returnBool;
            }
        }

        /// <summary>
        /// Writes text without waiting for a reply, but under _executeMutex, so it never lands in
        /// the middle of a command's write-and-wait. A write failure disconnects.
        /// </summary>
        public bool SendReply(string reply, bool sendError = true)
        {
            lock (_executeMutex)
            {
                if (!IsPortConnected)
                {
                    if (sendError)
                    {
                        SendError(new Exception("SendReply failed, the COM port is not open"));
                    }
                    return false;
                }
                _portWrites++;
                LogVerbose("PortWrite(", _portWrites.ToString(), ") = ", LoggingString.GetLoggingString(reply, _maxLogChars));
                try
                {
                    _port.Write(reply);
                    return true;
                }
                catch (Exception e)
                {
                    if (sendError)
                    {
                        SendError(new Exception("ExecuteTheCommand failed to write to COM port: " + e.Message));
                    }
                    // Disconnect runs on this thread while it holds _executeMutex; Monitor locks
                    // can be re-entered, so the DISCONNECT command sent inside Disconnect can
                    // still lock it.
                    Disconnect();
                    return false;
                }
            }
        }

        /// <summary>
        /// Called only from ExecuteCommand, after _executeCommand is set. It returns false when the
        /// port is closed, the write fails, no reply comes within TimeToWaitForReply, the reply is
        /// NACK, or InterpretReply throws.
        /// </summary>
        private bool ExecuteTheCommand(bool sendError)
        {
            lock (_executeMutex)
            {
                if (!IsPortConnected)
                {
                    if (sendError)
                    {
                        SendError(new Exception("ExecuteTheCommand failed, the COM port is not open"));
                    }
                    return false;
                }
                // Clearing the signal and the reply before writing drops any reply left over from
                // an earlier command that timed out.
                _executeReplyReceivedSignal.Reset();
                _executeReply = null;

                var command = _executeCommand.FwCommand;
                _portWrites++;
                LogVerbose("PortWrite(", _portWrites.ToString(), ") = ", LoggingString.GetLoggingString(command, _maxLogChars));
                try
                {
                    _port.Write(command);
                }
                catch (Exception e)
                {
                    if (sendError)
                    {
                        SendError(new Exception("ExecuteTheCommand failed to write to COM port: " + e.Message));
                    }
                    Disconnect();
                    return false;
                }

                // On timeout the port stays open; only a failed write disconnects.
                if (!_executeReplyReceivedSignal.WaitOne(_executeCommand.TimeToWaitForReply))
                {
                    if (sendError)
                    {
                        SendError(new Exception("ExecuteTheCommand did not get reply for " + command));
                    }
                    return false;
                }
                // A NACK goes to the command through SetError instead of InterpretReply.
                if (_executeReply.StartsWith("NACK"))
                {
                    _executeCommand.SetError(_executeReply);
                    if (sendError)
                    {
                        SendError(new NackException(command, _executeReply));
                    }
                    return false;
                }
                try
                {
                    _executeCommand.InterpretReply(_executeReply);
                    return true;
                }
                catch (Exception e)
                {
                    if (sendError)
                    {
                        SendError(new Exception("ExecuteTheCommand(" + _executeCommand.FwCommand + ") = " + _executeReply, e));
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps only the text before the first ';' when ';' is not the first character, so
        /// "ABC;DEF" becomes "ABC". AckReplyCommand then sends it and waits up to timeToWait_ms.
        /// </summary>
        public bool ExecuteTextAck(string text, int timeToWait_ms = 1000, bool sendError = false)
        {
            int firstSplit = text.IndexOf(';');
            if (firstSplit > 0)
            {
                text = text.Substring(0, firstSplit);
            }
            return ExecuteCommand(new AckReplyCommand(text, timeToWait_ms), sendError);
        }

        /// <summary>
        /// Makes sure the text ends in one ';' and sends it as an AnyTextCommand, which takes the
        /// very next record as its reply. "ABC" becomes "ABC;", "ABC;DEF" becomes "ABC;", "ABC;"
        /// stays as it is and ";X" becomes ";X;". Errors are never reported, and reply comes back
        /// even when the call fails.
        /// </summary>
        public bool ExecuteText(string text, out string reply, int timeToWait_ms = 1000)
        {
            reply = null;
            int firstSplit = text.IndexOf(';');
            if (firstSplit > 0)
            {
                if (firstSplit < text.Length - 1)
                {
                    text = text.Substring(0, firstSplit) + ";";
                }
            }
            else
            {
                text = text + ";";
            }
            var command = new AnyTextCommand(text, timeToWait_ms);
            var returnBool = ExecuteCommand(command, false);
            reply = command.Reply;
            return returnBool;
        }

        /// <summary>
        /// Same text handling as the overload above, but the reply is dropped and sendError decides
        /// whether failures are reported.
        /// </summary>
        public bool ExecuteText(string text, int timeToWait_ms = 1000, bool sendError = false)
        {
            int firstSplit = text.IndexOf(';');
            if (firstSplit > 0)
            {
                if (firstSplit < text.Length - 1)
                {
                    text = text.Substring(0, firstSplit) + ";";
                }
            }
            else
            {
                text = text + ";";
            }
            var command = new AnyTextCommand(text, timeToWait_ms);
            return ExecuteCommand(command, sendError);
        }

        /// <summary>
        /// Runs commands in order and stops at the first failure; commands that ran before it are
        /// not undone.
        /// </summary>
        public bool ExecuteCommands(IEnumerable<ICommand> commands, bool sendError = true)
        {
            foreach (var command in commands)
            {
                if (!ExecuteCommand(command, sendError))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a signed 16-bit value with a1 as the high byte and divides it by 10. For example
        /// a1 = 0x01 and a2 = 0x2C give 0x012C = 300, which becomes 30.0.
        /// </summary>
        private static float ToPressureFloat(byte a1, byte a2)
        {
            byte[] bytes = new byte[2];
            bytes[1] = a1;
            bytes[0] = a2;
            return Convert.ToSingle((BitConverter.ToInt16(bytes, 0) / 10.0)); //dPa
        }

        /// <summary>
        /// Puts the three bytes into the top three bytes of a little-endian Int32, with a3 the most
        /// significant and carrying the sign, then divides by Int32.MaxValue to get roughly -1 to
        /// 1. For example a3 = 0x40 and a1 = a2 = 0 give 0x40000000, about 0.5.
        /// </summary>
        private static float ToAudioFloatLittleIndians(byte a1, byte a2, byte a3)
        {
            return Convert.ToSingle(Convert.ToDouble(BitConverter.ToInt32(new byte[] { 0, a1, a2, a3 }, 0)) / Int32.MaxValue);
        }

        /// <summary>
        /// Works because PortReader maps each byte to a char with the same code.
        /// </summary>
        private static byte GetByte(string arg, int index)
        {
            return (byte)arg[index];
        }

        protected virtual void OnMicPresData(MicPresData data)
        {

        }

        public void ResetMICPRESDNumber()
        {
            _lastMICPRESDNumber = -1;
        }

        /// <summary>
        /// Decodes one MICPRESD record: the pressure reference and sequence number come from the
        /// text arguments, and 20 blocks of binary data follow the first '$'. The sequence is
        /// checked to count up modulo 1000 before the data is passed to OnMicPresData.
        /// </summary>
        private void Handle_MICPRESD(string arg)
        {
            // Index of the first binary byte; every offset below counts from here.
            int iBinData = arg.IndexOf('$') + 1;
            string[] argv = FwStringParser.SplitQuoted(arg, true);
            var pressureCalRef = int.Parse(argv[0]);
            var number = int.Parse(argv[1]);
            // Each block holds 48 samples of 3 bytes (144 bytes) followed by a 2-byte pressure
            // value, 146 bytes in all, and sample a of block p goes to audio[p * 48 + a]. Block 1
            // starts at iBinData + 146, and its pressure is at iBinData + 290.
            int packageLength = 146;
            float[] pressure = new float[20];
            float[] audio = new float[20 * 48];
            for (int p = 0; p < 20; p++)
            {
                int pkgOffset = packageLength * p;
                for (int a = 0; a < 48; a++)
                {
                    int i = (iBinData + pkgOffset + a * 3);
                    audio[p * 48 + a] = ToAudioFloatLittleIndians(GetByte(arg, i), GetByte(arg, i + 1), GetByte(arg, i + 2));
                }
                pressure[p] = ToPressureFloat(GetByte(arg, iBinData + pkgOffset + 144), GetByte(arg, iBinData + pkgOffset + 144 + 1));
            }
            var data = new MicPresData(number, pressureCalRef, audio, pressure);

            // The expected number is the previous one plus one, wrapping to 0 after 999; after
            // ResetMICPRESDNumber, -1 makes 0 the expected number. A gap is only reported: the
            // data is still delivered and the new number is stored.
            if ((_lastMICPRESDNumber + 1) % 1000 != number)
            {
                SendError(new Exception("MICPRESD has wrong number = " + number));
            }
            _lastMICPRESDNumber = number;

            OnMicPresData(data);
        }

        /// <summary>
        /// Forwards BINDATA arguments to the active DDR download.
        /// </summary>
        private void Handle_BINDATA(string arg)
        {
            string[] argv = FwStringParser.SplitQuoted(arg, true);
            // A wrong argument count is reported, but the arguments are still passed to an active
            // downloader.
            if (argv.Length != 3)
            {
                SendError(new Exception("Wrong BINDATA (Number of arguments)"));
            }

            if (_ddrDownloader != null)
            {
                _ddrDownloader.SetBinData(argv);
                return;
            }
            LogWarning("Received BINDATA, but DDR Download is not active");
        }

        /// <summary>
        /// Sets up the downloader before sending DOWNLOADDDR, so BINDATA events that come back are
        /// collected instead of being dropped with a warning. Returns true with data filled;
        /// returns false with data null if the command fails or the wait throws.
        /// </summary>
        public bool DDRDownload(int length, string ddrAddress, out byte[] data)
        {
            _ddrDownloader = new DdrDownloader(ddrAddress, length, LogVerbose);
            data = null;
            try
            {
                var downloadddr = new DOWNLOADDDR_Command(length, ddrAddress);
                if (!ExecuteCommand(downloadddr))
                {
                    return false;
                }
                // Uses the command's Answer to wait for the BINDATA stream; an exception here is
                // reported and turned into false.
                _ddrDownloader.WaitForBinData(downloadddr.Answer);
                data = _ddrDownloader.Data;
                return true;
            }
            catch (Exception e)
            {
                SendError(e);
                return false;
            }
            finally
            {
                // Always cleared, so a late BINDATA after success or failure is only logged.
                _ddrDownloader = null;
            }
        }

        /// <summary>
        /// Reads flash in 1 MB steps through the DDR buffer: each step copies flash to ddrAddress
        /// and then downloads that part. A length of 0x280000 gives parts of 0x100000, 0x100000 and
        /// 0x80000 at offsets 0, 0x100000 and 0x200000.
        /// </summary>
        public bool DownloadFromFlash(int length, int ddrAddress, int flashAddress, out byte[] data)
        {
            // Rounds the length up to a multiple of 4, so 10 becomes 12; data has the rounded
            // length.
            if (length % 4 != 0)
            {
                int paddingBytes = 4 - (length % 4); //add padding to 32 bit
                length += paddingBytes; //Expand length
            }

            data = new byte[length];

            const int packageLength = 0x100000; //1MByte

            // Every part reuses the same ddrAddress, so each part is downloaded before the next
            // flash read overwrites it.
            for (int off = 0; off < length; off += packageLength)
            {
                int partLen = packageLength;
                if (off + partLen > length)
                {
                    partLen = length - off;
                }
                int flashSrc = flashAddress + off;
                if (!ExecuteCommand(new READFLASHTODDR_Command(flashSrc.ToFwHexString(), ddrAddress.ToFwHexString(), partLen)))
                {
                    return false;
                }
                byte[] packageData;
                if (!DDRDownload(partLen, ddrAddress.ToFwHexString(), out packageData))
                {
                    return false;
                }
                // An earlier failed step returns false, leaving data allocated but only partly
                // filled.
                packageData.CopyTo(data, off);
            }

            return true;
        }

        /// <summary>
        /// -1 with status "na" means no upload has run; SetUploadToFlashError sets progress back to
        /// -1.
        /// </summary>
        private int _uploadToFlashAsyncProgress = -1;
        private string _uploadToFlashAsyncStatus = "na";

        public void UploadToFlashAsyncStatus(out int progress, out string status)
        {
            progress = _uploadToFlashAsyncProgress;
            status = _uploadToFlashAsyncStatus;
        }

        /// <summary>
        /// Runs UploadToFlash on a task and returns at once; the caller polls
        /// UploadToFlashAsyncStatus for progress, and the bool result is not kept.
        /// </summary>
        public void UploadToFlashAsync(int ddrAddress, int flashAddress, byte[] bytes)
        {
            var t = new Task(() =>
            {
                UploadToFlash(ddrAddress, flashAddress, bytes);
            });
            t.Start();
        }

        /// <summary>
        /// Pads the bytes to a multiple of 4 with zeros, then for each 1 MB part uploads it to
        /// ddrAddress and programs it from there into flash, moving flashAddress on by the part
        /// size. Progress is reported after each upload and each flash step.
        /// </summary>
        public bool UploadToFlash(int ddrAddress, int flashAddress, byte[] bytes)
        {
            SetUploadToFlashStatus(0, "Starting");

            //add padding to 32 bit. Copy to memory buffer
            if (bytes.Length % 4 != 0)
            {
                int paddingBytes = 4 - (bytes.Length % 4); //add padding to 32 bit
                int newLength = bytes.Length + paddingBytes; //Expand length
                LogVerbose("UploadToFlash Padding bytes ", newLength.ToString(), " = ", bytes.Length.ToString(), " + ", paddingBytes.ToString());
                byte[] newBytes = new byte[newLength];
                for (int i = 0; i < newLength; i++)
                {
                    newBytes[i] = (i < bytes.Length) ? bytes[i] : (byte)0;
                }
                bytes = newBytes;
            }
            // The list copy is only used to slice parts with GetRange.
            var bigbytes = bytes.ToList();

            const int packageLength = 0x100000; //1MByte


            for (int off = 0; off < bytes.Length; off += packageLength)
            {
                int partLen = packageLength;
                if (off + partLen > bytes.Length)
                {
                    partLen = bytes.Length - off;
                }
                byte[] partBytes = bigbytes.GetRange(off, partLen).ToArray();

                if (!DDRUpload(ddrAddress.ToFwHexString(), partBytes))
                {
                    return false;
                }
                // After the upload, progress counts a third of the current part. For 0x200000
                // bytes, the first part reports 100 * (0 + 349525) / 2097152 = 16 after upload and
                // 50 after flashing.
                SetUploadToFlashStatus(100 * (off + (partLen / 3)) / bytes.Length, "Uploaded bytes " + (off + partLen) + " / " + bytes.Length);

                if (!ProgramFlashFromDDR(ddrAddress.ToFwHexString(), flashAddress.ToFwHexString(), partBytes.Length))
                {
                    return false;
                }
                // DDR is reused at the same address for every part, while flash moves forward.
                flashAddress += partBytes.Length;

                SetUploadToFlashStatus(100 * (off + partLen) / bytes.Length, "Flashed bytes " + (off + partLen) + " / " + bytes.Length);
            }
            SetUploadToFlashStatus(100, "Done");
            return true;
        }

        /// <summary>
        /// Stores progress for UploadToFlashAsyncStatus. During a firmware upload it also reports
        /// progress * 50 / 100, so the whole flash phase maps to 0–50 of the firmware progress.
        /// </summary>
        private void SetUploadToFlashStatus(int progress, string info)
        {
            _uploadToFlashAsyncProgress = progress;
            _uploadToFlashAsyncStatus = info;
            LogVerbose("UploadToFlashStatus ", _uploadToFlashAsyncProgress.ToString(), "%: ", _uploadToFlashAsyncStatus);
            if (_firmwareuploadActive)
            {
                FirmwareUploadStatus(FirmwareUploadStatusRaw.Progress, progress * 50 / 100);
            }
        }

        private void SetUploadToFlashError(string error)
        {
            _uploadToFlashAsyncProgress = -1;
            _uploadToFlashAsyncStatus = "Failed, " + error;
            LogError("UploadToFlash ", _uploadToFlashAsyncStatus);
        }

        /// <summary>
        /// Programs length bytes from DDR into flash and waits up to 30 s for ENDPROG. It succeeds
        /// only if the record is exactly "ENDPROG 0;"; any other ENDPROG record is logged as the
        /// error.
        /// </summary>
        public bool ProgramFlashFromDDR(string ddrAddress, string flashAddress, int length)
        {
            if (length % 4 != 0)
            {
                SetUploadToFlashError("ProgramFlashFromDDR length = " + length);
                return false;
            }
            // Armed before the command so that an ENDPROG arriving while ExecuteCommand is still
            // waiting for the reply is not lost.
            LookoutForEvent("ENDPROG");
            var progflashfromddr = new PROGFLASHFROMDDR_Command(ddrAddress, flashAddress, length);
            if (!ExecuteCommand(progflashfromddr))
            {
                SetUploadToFlashError("PROGFLASHFROMDDR");
                return false;
            }
            if (WaitForEvent("ENDPROG", 30000) == false)
            {
                SetUploadToFlashError("ENDPROG did never come");
                return false;
            }
            if (_waitForEventEvent == "ENDPROG 0;")
            {
                return true;
            }
            SetUploadToFlashError(_waitForEventEvent);
            return false;
        }

        /// <summary>
        /// Convenience overload that drops the padded length and CRC.
        /// </summary>
        public bool DDRUpload(string ddrAddress, byte[] bytes)
        {
            Int32 length;
            UInt32 crc32;
            return DDRUpload(ddrAddress, bytes, out length, out crc32);
        }

        /// <summary>
        /// Pads bytes to a multiple of 4 with zeros, announces length and CRC32 with
        /// UPLOADDDRSTART, then sends the data base64-encoded in 512-byte packages. Returns true
        /// only if "ENDPROG 0" arrives within 1 s after the last package. length and crc32 describe
        /// the padded data.
        /// </summary>
        [CLSCompliant(false)]
        public bool DDRUpload(string ddrAddress, byte[] bytes, out Int32 length, out UInt32 crc32)
        {
            //add padding to 32 bit. Copy to memory buffer
            if (bytes.Length % 4 != 0)
            {
                int paddingBytes = 4 - (bytes.Length % 4); //add padding to 32 bit
                int newLength = bytes.Length + paddingBytes; //Expand length
                LogVerbose("DDRUpload Padding bytes ", newLength.ToString(), " = ", bytes.Length.ToString(), " + ", paddingBytes.ToString());
                byte[] newBytes = new byte[newLength];
                for (int i = 0; i < newLength; i++)
                {
                    newBytes[i] = (i < bytes.Length) ? bytes[i] : (byte)0;
                }
                bytes = newBytes;
            }
            length = bytes.Length;
            // The CRC covers the padded bytes, so it matches the length that is announced.
            crc32 = (UInt32)CRC32.Compute(bytes);
            var uploadstart = new UPLOADDDRSTART_Command(bytes.Length, ddrAddress, crc32);
            if (!ExecuteCommand(uploadstart))
            {
                SetUploadToFlashError("UPLOADDDRSTART");
                return false;
            }
            LookoutForEvent("ENDPROG 0"); //Event comes only if UPLOADDDR has been called, not erased memory, (yet) not ENDPROG
            int maxBytesPerPackage = 512; //24bit(x3 due to base64-->b64x4/3)6bytes=>8bytes=128*4 bytes
            for (int off = 0; off < length; off += maxBytesPerPackage)
            {
                int count = maxBytesPerPackage;
                if (off + count > length)
                {
                    count = length - off;
                }
                string sub0 = Convert.ToBase64String(bytes, off, count, Base64FormattingOptions.None);
                // Every package is sent ending in '='. A 512-byte package already ends in '='
                // because 512 is not a multiple of 3. A final 12-byte package encodes to 16
                // characters with no padding, so one '=' is appended.
                if (sub0[sub0.Length - 1] != '=')
                {
                    sub0 = sub0 + "=";
                }
                var uploadpkg = new UPLOADDDRPKG_Command(sub0);
                if (!ExecuteCommand(uploadpkg))
                {
                    SetUploadToFlashError("UPLOADDDRPKG");
                    return false;
                }
            }

            // The lookout armed before the packages means an ENDPROG 0 that arrived during the
            // last command still counts.
            bool ok = WaitForEvent("ENDPROG 0", 1000);
            if (!ok)
            {
                SetUploadToFlashError("ENDPROG 0");
            }

            return ok;
        }

        #region Logging

        /// <summary>
        /// The base version only logs the message; derived classes can report the exception
        /// elsewhere.
        /// </summary>
        protected virtual void SendError(Exception ex)
        {
            LogError(ex.Message);
        }

        /// <summary>
        /// All three log methods join their arguments with no separator and write them through
        /// Trace under a "ZodiacDeviceRaw." prefix.
        /// </summary>
        protected virtual void LogVerbose(params string[] texts)
        {
            Trace.WriteLine("ZodiacDeviceRaw." + String.Concat(texts));
        }

        protected virtual void LogWarning(params string[] texts)
        {
            Trace.WriteLine("WARNING ZodiacDeviceRaw." + String.Concat(texts));
        }

        protected virtual void LogError(params string[] texts)
        {
            Trace.WriteLine("ERROR ZodiacDeviceRaw." + String.Concat(texts));
        }

        #endregion

        /// <summary>
        /// Overridable so that port lookup can be replaced; Connect gives up when this returns
        /// null.
        /// </summary>
        protected virtual string GetComPortName(int usbVid, int usbPid)
        {
            return UsbUtility.GetComPortName(usbVid, usbPid);
        }

        /// <summary>
        /// Connect calls this for a new port object on each connect attempt.
        /// </summary>
        protected virtual ISerialPortRaw CreateSerialPort()
        {
            return new ZodiacSerialPortRaw();
        }

        protected virtual void Disconnecting()
        {
        }
        protected virtual void Disconnected()
        {
        }
        protected virtual void Connected()
        {
        }

        /// <summary>
        /// True only while a port object exists and is open; every background loop uses this as its
        /// run condition.
        /// </summary>
        public bool IsPortConnected
        {
            get
            {
                return (_port != null && _port.IsOpen);
            }
        }

        /// <summary>
        /// Derived classes can override this to add conditions beyond the open port.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                return IsPortConnected;
            }
        }

        /// <summary>
        /// Reports the USB detector's view of whether the device is plugged in, independent of the
        /// port.
        /// </summary>
        public bool IsPresent
        {
            get
            {
                return (_usbDeviceDetector != null && _usbDeviceDetector.Connected);
            }
        }

        public ConnectCommands ConnectCommands
        {
            get;
            private set;
        }

        public bool Connecting { get; private set; }

        public virtual bool Connect()
        {
            return Connect(true);
        }

        /// <summary>
        /// Gets cross-process access, opens the port for this VID/PID, starts the reader, queue
        /// threads and heartbeat timer, and optionally runs the connect command sequence. Returns
        /// whether the port is open at the end; any exception, including the one for a failed
        /// sequence, is caught here and reported once.
        /// </summary>
        public bool Connect(bool connectSequence)
        {
            // Waits at most 2 s for access; without it, it returns false without touching the
            // port.
            if (!Access.RequestAccess(2000))
            {
                LogVerbose("Connect says, I do not have access");
                return false;
            }

            // Calling Connect again on an open port does nothing and succeeds.
            if (_port != null && _port.IsOpen)
            {
                return true;
            }
            try
            {
                Connecting = true;
                _port = CreateSerialPort();
                var commonName = GetComPortName(UsbVid, UsbPid);
                if (commonName == null)
                {
                    LogVerbose("Connect says No Comport found with USB = ", "0x", UsbVid.ToString("X4"), ":0x", UsbPid.ToString("X4"));
                    return false;
                }
                _port.PortName = commonName;
                LogVerbose("Connect says connecting to ", _port.PortName);
                _port.Open();
                ResetDataCounters();
                // The reader must be running before any command, because replies only arrive
                // through PortReader.
                StartPortReader();
                StartEventQueueHandlers();
                StartHeartBeatTimer();
                ConnectCommands = new ConnectCommands();
                // If the sequence fails, the port is closed and the exception below goes straight
                // to this method's catch, so the caller only sees false.
                if (connectSequence && !ExecuteCommands(ConnectCommands.List, false))
                {
                    Disconnect();
                    throw new Exception("Connection to the device has been interrupted and cannot be restored automatically. To restore the connection, try to disconnect and reconnect the USB cable, and/or switch the device on and off. If connection cannot be restored, contact the Jaltatec Hotline support.");
                }
                if (IsPortConnected)
                {
                    Connected();
                }
                _connectErrorIsSend = false;
                return IsPortConnected;
            }
            catch (Exception e)
            {
                // Only the first error of a failing series is reported; the flag is cleared by a
                // later successful Connect or by ResetStates.
                if (!_connectErrorIsSend)
                {
                    SendError(e);
                    _connectErrorIsSend = true;
                }
                return IsPortConnected;
            }
            finally
            {
                Connecting = false;
            }
        }

        /// <summary>
        /// Builds DeviceInformation from a set of device queries. If the device is not idle or a
        /// core query fails, it stores only firmware and hardware versions from the connect
        /// sequence and returns false. With the port closed it stores null.
        /// </summary>
        protected bool UpdateDeviceInformation()
        {
            if (!IsPortConnected)
            {
                DeviceInformation = null;
                return false;
            }
            // May send ESTATE itself when the idle state is unknown.
            if (!IsInIdleState)
            {
                LogError("DeviceInformation failed, not in idle state");
                DeviceInformation = new DeviceInformation
                {
                    FirmwareVersion = ConnectCommands.EVER.Version,
                    HardwareVersion = ConnectCommands.EVER.HardwareVersion,
                };
                return false;
            }
            var emainunitPressureCalCommand = new EMAINUNITHWPRESSURECAL_Command();
            var econnectedProbesQuickCheckCommand = new ECONNECTEDPROBES_Command(0);
            var econnectedProbesDiagnosticCommand = new ECONNECTEDPROBES_Command(1); //Tymp+Reflex
            var emainIdCommand = new EMAINID_Command();
            var emainunitCapabilitiesCommand = new EMAINUNITCAPABILITIES();
            var efwupdateMethodCommand = new EFWUPDATEMETHOD_Command();
            var efwcapCommand = new EFWCAPABILITIES_Command();
            var ecapCommand = new ECAPABILITIES_Command();
            if (!ExecuteCommands(new List<ICommand>{
                emainunitPressureCalCommand,
                econnectedProbesQuickCheckCommand,
                econnectedProbesDiagnosticCommand,
                emainIdCommand,
                emainunitCapabilitiesCommand,
                efwcapCommand,
                ecapCommand
                }, false))
            {
                LogError("DeviceInformation failed to execute commands");
                DeviceInformation = new DeviceInformation
                {
                    FirmwareVersion = ConnectCommands.EVER.Version,
                    HardwareVersion = ConnectCommands.EVER.HardwareVersion,
                };
                return false;
            }
            // Its result is not checked, and efwupdateMethodCommand is not read afterwards.
            ExecuteCommand(efwupdateMethodCommand, false);
            
            // Probe type 0 is the quick-check slot and type 1 the diagnostic slot; a slot whose
            // command reports nothing connected stays null.
            Probe quickCheckProbe = econnectedProbesQuickCheckCommand.Connected ? new Probe(0) : null;
            Probe diagnosticProbe = econnectedProbesDiagnosticCommand.Connected ? new Probe(1) : null;
            ContraPhone contraPhone = econnectedProbesDiagnosticCommand.ContraConnected ? GetConnectedContraPhone(false) : null;
            var probes = new List<Probe>
            {
                quickCheckProbe,
                diagnosticProbe
            };
            // The per-probe queries ignore failures, so a failed query leaves whatever value its
            // command object holds.
            foreach (var probe in probes)
            {
                if (probe != null)
                {
                    var econnectedProbesCommand = probe.ProbeType == 0 ? econnectedProbesQuickCheckCommand : econnectedProbesDiagnosticCommand;
                    probe.Port = econnectedProbesCommand.Port;
                    var typeId = probe.ProbeType;

                    var probeAdminCalDate = new EADMITTANCECALDATE_Command(typeId);
                    ExecuteCommand(probeAdminCalDate, false);
                    probe.AdmittanceCalibrationDate = probeAdminCalDate.Date;

                    var eprobeid = new EPROBEID_Command(typeId);
                    ExecuteCommand(eprobeid, false);
                    probe.SerialNumber = eprobeid.SerialNumber;
                    probe.ProductionDate = eprobeid.ProductionDate;
                    probe.HardwareVersion = eprobeid.HardwareVersion.ToString();

                    var eprobecalib = new EPROBECALIB_Command(typeId);
                    ExecuteCommand(eprobecalib, false);
                    probe.CalibrationDate = eprobecalib.Date;
                    probe.CalibrationId = eprobecalib.Operator;

                    var eprobecalnorm = new EPROBECALNORM_Command(typeId);
                    ExecuteCommand(eprobecalnorm, false);
                    probe.CalibrationStandard = eprobecalnorm.Standard;
                }
            }

            DeviceInformation = new DeviceInformation
            {
                SerialNumber = ecapCommand.SerialNumber,
                KeyboardType = ecapCommand.Keyboard,
                QuickCheckProbe = quickCheckProbe,
                DiagnosticProbe = diagnosticProbe,
                ContraPhone = contraPhone,
                DeviceInstrumentType = emainunitCapabilitiesCommand.InstrumentType,
                DeviceSegment = efwcapCommand.InstrumentSegment,
                ProductionDate = emainIdCommand.ProductionDate,
                FirmwareVersion = ConnectCommands.EVER.Version,
                HardwareVersion = ConnectCommands.EVER.HardwareVersion,
                PressureCalibrationDate = emainunitPressureCalCommand.Date,
                PressureCalibrationOperatorId = emainunitPressureCalCommand.OperatorId
            };
            LogVerbose("DeviceInformation updated");
            return true;
        }
        /// <summary>
        /// Queries slot 2 for the contra phone. It returns null if EPROBEID fails; if only the
        /// calibration queries fail, those fields are just left unset.
        /// </summary>
        protected ContraPhone GetConnectedContraPhone(bool sendError)
        {
            ContraPhone ContraPhone = null;
            var eprobeid = new EPROBEID_Command(2);
            if (ExecuteCommand(eprobeid, sendError))
            {
                var sn = eprobeid.SerialNumber;
                var type = eprobeid.ContraPhoneType;
                ContraPhone = new ContraPhone(sn,
                                eprobeid.ProductionDate,
                                type);
                var eprobecalib = new EPROBECALIB_Command(2);
                if (ExecuteCommand(eprobecalib, sendError))
                {
                    ContraPhone.CalibrationDate = eprobecalib.Date;
                    ContraPhone.CalibrationId = eprobecalib.Operator;
                }
                var eprobecalnorm = new EPROBECALNORM_Command(2);
                if (ExecuteCommand(eprobecalnorm, sendError))
                {
                    ContraPhone.CalibrationStandard = eprobecalnorm.Standard;
                }
            }
            return ContraPhone;
        }

        public bool IsDisconnecting
        {
            get
            {
                return _disconnecting;
            }
        }

        /// <summary>
        /// Closes the connection and resets state, ignoring calls made while it is already running.
        /// Access is always freed in the finally block, even if the port was already closed or
        /// null.
        /// </summary>
        public void Disconnect()
        {
            if (_disconnecting)
            {
                return;
            }
            try
            {
                _disconnecting = true;
                // Releases any WaitForIdleState straight away.
                SetAbortSignal();
                if (_port != null)
                {
                    if (_port.IsOpen)
                    {
                        Disconnecting();
                        LogVerbose("Disconnecting port: ", _port.PortName);
                        // DISCONNECT is only sent while USB still reports the device; after a
                        // removal the command would only time out.
                        if (_usbDeviceDetector != null && _usbDeviceDetector.Connected)
                        {
                            ExecuteCommand(new DISCONNECT_Command(), false); //ignore errors
                        }
                        try
                        {
                            _port.Dispose();
                            _port = null;
                        }
                        catch
                        {
                        }
                        // The queue threads wake, see the port gone and exit, instead of waiting
                        // out their one-second sleep.
                        _eventQueueSignal.Set();
                        _eventQueueHighPrioritySignal.Set();
                        ResetStates();
                        Disconnected();
                    }
                }
            }
            catch (Exception e)
            {
                SendError(e);
            }
            finally
            {
                // Set again here so that the port is gone even if an exception skipped the normal
                // path.
                _port = null;
                _disconnecting = false;
                Access.FreeAccess();
            }
        }

        /// <summary>
        /// Turning it on schedules a first attempt after 100 ms; turning it off stops new retries
        /// and the plug-in reconnect, but leaves any open connection alone.
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                return _autoConnect;
            }
            set
            {
                if (_autoConnect == value)
                {
                    return;
                }
                _autoConnect = value;
                if (value == true)
                {
                    _autoConnectRetryTimer = new Timer(AutoConnectRetry, null, 100, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// The one-shot timer disposes itself before trying; exceptions are swallowed because this
        /// runs on a timer callback.
        /// </summary>
        private void AutoConnectRetry(object state)
        {
            try
            {
                _autoConnectRetryTimer.Dispose();
                PerformAutoConnect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Connects only when USB reports the device, AutoConnect is on, access is granted (waiting
        /// without a limit) and the port is not already open. If Connect leaves the port closed,
        /// another try is scheduled one second later.
        /// </summary>
        private void PerformAutoConnect()
        {
            LogVerbose("PerformAutoConnect");
            var hadAccess = Access.Access;
            if (_usbDeviceDetector.Connected && AutoConnect && RequestAccess() && !IsPortConnected) //audio usb bug: no timeout makes us go head. With timeout we wait , unsure if enough
            {
                if (!hadAccess) //wait for other client to remove USB driver
                {
                    Thread.Sleep(1000);
                }
                Connect();
                if (!IsPortConnected)
                {
                    LogVerbose("PerformAutoConnect failed, will try again in 1 sec");
                    // Each failure schedules one more one-shot attempt, so retries keep going once
                    // a second while the conditions hold.
                    _autoConnectRetryTimer = new Timer(AutoConnectRetry, null, 1000, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Reacts to plug and unplug events. Without AutoConnect, a removal only disconnects an
        /// open port. With it, an insertion also resets state and reconnects, unless a firmware
        /// upload is running.
        /// </summary>
        private void UsbDeviceDetector_ConnectedChanged(bool usbConnected)
        {
            LogVerbose("UsbDeviceDetector_ConnectedChanged: ", usbConnected ? "Inserted" : "Removed");
            if (AutoConnect)
            {
                if (!usbConnected)
                {
                    if (IsPortConnected)
                    {
                        if (_firmwareuploadActive)
                        {
                            _port.Dispose(); //if USB is removed, we can dispose here. Disconnect will not on firmware upload
                            _port = null;
                        }
                        else
                        {
                            Disconnect();
                        }
                    }
                }
                else
                {
                    if (!IsPortConnected)
                    {
                        // During a firmware upload, FirmwareUpload does its own reconnect, so the
                        // insertion is ignored here.
                        if (!_firmwareuploadActive)
                        {
                            ResetStates();
                            PerformAutoConnect();
                        }
                    }
                }

            }
            else
            {
                if (!usbConnected && IsPortConnected)
                {
                    Disconnect();
                }
            }
        }

        #region SetDateAndTime

        /// <summary>
        /// Sends the local clock only when connected; errors are reported through ExecuteCommand.
        /// </summary>
        public void SetDateAndTime()
        {
            if (!IsPortConnected)
            {
                return;
            }
            var dateTimeCommand = new DATETIME_Command(System.DateTime.Now);
            ExecuteCommand(dateTimeCommand);
        }

        #endregion

        #region FirmwareUpload

        /// <summary>
        /// Runs a full upload of GUI, text and firmware on a task; progress and results arrive only
        /// through FirmwareUploadStatus.
        /// </summary>
        public void StartFirmwareUpload(string filepath)
        {
            var task = new Task(() => { FirmwareUpload(filepath, true, true); });
            task.Start();
        }

        protected virtual void FirmwareUploadStatus(FirmwareUploadStatusRaw status, int step)
        {
            LogVerbose("FirmwareUploadStatus(", status.ToString(), " ", step.ToString(), ")");
        }

        protected bool FirmwareuploadActive
        {
            get
            {
                return _firmwareuploadActive;
            }
        }
        bool _firmwareuploadActive = false;

        /// <summary>
        /// Puts the device in state 3, writes the GUI and text regions of the S-record file to
        /// flash, then uploads the firmware region to DDR and programs it into internal flash. It
        /// closes the port and, with AutoConnect, reconnects for up to 30 s. A failure sends state
        /// 0, reports the error and disconnects.
        /// </summary>
        public void FirmwareUpload(string file, bool uploadGUI, bool uploadText)
        {
            // The heartbeat timeout is switched off for the whole upload and restored in finally,
            // so long programming waits do not trigger a disconnect.
            var heartBeatTimeout = HeartBeatTimeout;
            HeartBeatTimeout = false;
            _firmwareuploadActive = true;
            try
            {
                FirmwareUploadStatus(FirmwareUploadStatusRaw.Started, 0);
                FirmwareUploadStatus(FirmwareUploadStatusRaw.Progress, 0);

                if (!IsPortConnected)
                {
                    throw new Exception("FirmwareUpload failed - Not connected");
                }

                {
                    int i = 0;
                    // Up to seven STATE 3 attempts one second apart: after the failed attempts
                    // with i = 0 to 5 it sleeps, and the one with i = 6 throws.
                    while (!SetStateRequest(3))
                    {
                        if (i > 5)
                        {
                            throw new Exception("FirmwareUpload failed due to STATE 3");
                        }
                        Thread.Sleep(1000);
                        i++;
                    }
                }

                // Each ReadData call takes one address range of the file. GUI and text go through
                // UploadToFlash with DDR address 0, and their progress covers the first half of
                // the firmware progress.
                var reader = SRecordReader.ReadSRecord(file);
                if (uploadGUI)
                {
                    var gui = SRecordReader.ReadData(reader, 1048576u, 2174959616u, 255, false);
                    LogVerbose("FirmwareUpload GUI (bytes) = ", gui.Count.ToString());
                    if (!UploadToFlash(0, 0, gui.ToArray()))
                    {
                        throw new Exception("FirmwareUpload failed due to UploadToFlash (GUI)");
                    }
                }
                if (uploadText)
                {
                    var text = SRecordReader.ReadData(reader, 2174959616u, uint.MaxValue, 255, false);
                    LogVerbose("FirmwareUpload Text (bytes) = ", text.Count.ToString());
                    if (!UploadToFlash(0, 20977648, text.ToArray()))
                    {
                        throw new Exception("FirmwareUpload failed due to UploadToFlash (Text)");
                    }
                }

                // The firmware length and CRC passed to PROGINTFLASHFROMDDR are the ones DDRUpload
                // computed after padding.
                var fw = SRecordReader.ReadData(reader, 0u, 1048576u, 0, true);
                Int32 FwLength;
                UInt32 FwCRC32;
                if (!DDRUpload("0", fw.ToArray(), out FwLength, out FwCRC32))
                {
                    throw new Exception("FirmwareUpload failed due to DDRUpload (FW)");
                }
                // Armed before the command so that an ENDPROG 0 arriving during ExecuteCommand is
                // caught; the wait allows 30 s.
                LookoutForEvent("ENDPROG 0");
                var prog = new PROGINTFLASHFROMDDR_Command(FwLength, FwCRC32);
                if (!ExecuteCommand(prog))
                {
                    throw new Exception("FirmwareUpload failed due to PROGINTFLASHFROMDDR");
                }
                if (!WaitForEvent("ENDPROG 0", 30000))
                {
                    throw new Exception("FirmwareUpload failed due to PROGINTFLASHFROMDDR, did not receive ENDPROG 0");
                }

                // The port is closed directly instead of through Disconnect, so no DISCONNECT
                // command is sent and access is not freed before the reconnect.
                _port.Dispose();
                _port = null;
                ResetStates();
                if (AutoConnect)
                {
                    FirmwareUploadStatus(FirmwareUploadStatusRaw.Rebooting, 90);
                    // Waits 2 s before trying, then retries Connect once a second for 30 s;
                    // without AutoConnect the method reports success with the port closed.
                    Thread.Sleep(2000);
                    Stopwatch sw = Stopwatch.StartNew();
                    while (sw.ElapsedMilliseconds < 30000)
                    {
                        if (Connect())
                        {
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                    if (!IsPortConnected)
                    {
                        throw new Exception("FirmwareUpload failed, Cannot reconnect");
                    }
                }

                FirmwareUploadStatus(FirmwareUploadStatusRaw.Success, 100);
                return;
            }
            catch (Exception e1)
            {
                FirmwareUploadStatus(FirmwareUploadStatusRaw.Failed, 0);
                // Asks the device to return to state 0 before disconnecting; the result is
                // ignored.
                SetStateRequest(0);
                SendError(e1);
                LogVerbose("Disconnecting due to failed firmware upload");
                _firmwareuploadActive = false;
                Disconnect();
                return;
            }
            finally
            {
                // Runs on success and failure alike, so later USB events are handled normally
                // again.
                _firmwareuploadActive = false;
                HeartBeatTimeout = heartBeatTimeout;
            }
        }

        #endregion

        #region CapabilityTool

        /// <summary>
        /// Sets state 3, uploads the capability data to DDR 0 and issues SWCAPABILITIES. It then
        /// uploads a 64-byte feature bitmask to DDR 0 and issues FWCAPABILITIES with name. A failed
        /// command throws; the results of the two DDR uploads are not checked.
        /// </summary>
        public void SetNameAndCapabilities(string name, byte[] encryptedCapabilities, int[] fw)
        {
            if (!ExecuteCommand(new STATE_Command(3)))
            {
                throw new Exception("");
            }

            DDRUpload("0", encryptedCapabilities);

            if (!ExecuteCommand(new SWCAPABILITIES_Command()))
            {
                throw new Exception("");
            }

            // 64 bytes hold 512 bits, so features 0 to 511 fit; a higher number makes
            // OrSingleValue index past the array.
            byte[] fwData = new byte[8 * 8];
            foreach (int feature in fw)
            {
                OrSingleValue(ref fwData, feature);
            }
            DDRUpload("0", fwData);

            var fwcapabilities = new FWCAPABILITIES_Command(name);
            if (!ExecuteCommand(fwcapabilities))
            {
                throw new Exception("");
            }
        }

        /// <summary>
        /// Throws instead of returning a sentinel when ECPUID fails.
        /// </summary>
        public int CpuId()
        {
            var ecpuid = new ECPUID_Command();
            if (!ExecuteCommand(ecpuid))
            {
                throw new Exception("");
            }
            return ecpuid.CpuId;
        }

        /// <summary>
        /// Converts the four strings into bytes and reads them in 3-byte groups. The sum is
        /// computed but not returned: the result is false only if the conversion or reading throws,
        /// and true otherwise.
        /// </summary>
        public bool IsCpuIdCompatibleWithZalriVio480(string cpuRevision, string ProdYear, string ProdWeek, string ProdLotNo)
        {
            var values = ECPUID_Command.IntegersToByteArray(cpuRevision.ToInt(), ProdYear.ToInt(), ProdWeek.ToInt(), ProdLotNo.ToInt());
            Int32 cpuid = 0;
            using (MemoryStream ms = new MemoryStream(values))
            {
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    try
                    {
                        // PeekChar returns -1 at the end of the stream, which ends the 3-byte
                        // reads.
                        while (reader.PeekChar() != -1)
                        {
                            Int32 val = BitConverter.ToInt32(BytePaddTo4(reader.ReadBytes(3)), 0);
                            cpuid += val;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same reading as above, but returns the sum. Each 3-byte group is read as a little-endian
        /// value with a zero top byte; for example bytes 01 00 00 02 00 00 give 1 + 2 = 3.
        /// </summary>
        internal static Int32 CpuIdInterpretedWithZalriVio480(string cpuRevision, string ProdYear, string ProdWeek, string ProdLotNo)
        {
            var values = ECPUID_Command.IntegersToByteArray(cpuRevision.ToInt(), ProdYear.ToInt(), ProdWeek.ToInt(), ProdLotNo.ToInt());
            Int32 cpuid = 0;
            using (MemoryStream ms = new MemoryStream(values))
            {
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    while (reader.PeekChar() != -1)
                    {
                        Int32 val = BitConverter.ToInt32(BytePaddTo4(reader.ReadBytes(3)), 0);
                        cpuid += val;
                    }
                }
            }
            // Only the low 24 bits of the sum are kept.
            return cpuid & 0x00FFFFFF;
        }

        /// <summary>
        /// Copies at most the first 4 bytes into a zeroed 4-byte array, so a short final read such
        /// as 2 bytes leaves the high bytes zero.
        /// </summary>
        private static byte[] BytePaddTo4(byte[] inBytes)
        {
            byte[] outBytes = new byte[4];
            for (var i = 0; i < Math.Min(inBytes.Count(), 4); i++)
                outBytes[i] = inBytes[i];

            return outBytes;
        }

        /// <summary>
        /// Throws when EFWCAPABILITIES fails; otherwise returns its InstrumentSegment.
        /// </summary>
        public String GetInstrumentType()
        {
            var efwcap = new EFWCAPABILITIES_Command();
            if (!ExecuteCommand(efwcap))
            {
                throw new Exception("");
            }
            return efwcap.InstrumentSegment;
        }

        /// <summary>
        /// Issues ESWCAPABILITIES, then downloads 128 bytes from DDR address 0. It returns null if
        /// the download fails, because DDRDownload leaves data null then.
        /// </summary>
        public Byte[] GetLicense()
        {
            var eswcap = new ESWCAPABILITIES_Command();
            if (!ExecuteCommand(eswcap))
            {
                throw new Exception("");
            }
            byte[] bytes;
            DDRDownload(128, "0", out bytes);
            return bytes;
        }
        /// <summary>
        /// ExecuteText waits up to 1 s for a reply and does not report errors, so the false it
        /// returns when the device reboots without answering is ignored.
        /// </summary>
        public void RestartDevice()
        {
            ExecuteText("SWRESET"); //it will not answer as it reboots
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Single-bit masks for bit positions 0 to 7 within a byte.
        /// </summary>
        private static readonly byte[] bitNoMask = new byte[] { 0x1, 0x2, 0x4, 0x8, 0x10, 0x20, 0x40, 0x80 };

        /// <summary>
        /// Sets bit (featureValue + offset) in a, counting from the low bit of a[0]. Feature 10
        /// gives byte 1 and mask 0x4.
        /// </summary>
        private static void OrSingleValue(ref byte[] a, int featureValue, int offset = 0)
        {
            int value = featureValue + offset;
            int byteNo = value / 8;
            int mask = value % 8;

            a[byteNo] |= bitNoMask[mask];
        }

        #endregion

        /// <summary>
        /// When true, HeartBeatTimeoutCheck disconnects after more than 2 s without received data;
        /// FirmwareUpload turns it off while it runs.
        /// </summary>
        public bool HeartBeatTimeout { get; set; }

        private bool _disposed;

        /// <summary>
        /// Runs only once. It disposes the USB detector first, so no plug events arrive during
        /// teardown, then disconnects, releases access, closes any port and raw log, and swallows
        /// any exception.
        /// </summary>
        public virtual void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                _disposed = true;
                _activeInstanceCount--;
                LogVerbose("ZodiacDeviceRaw instance disposed: ", InstanceNumber.ToString());
                if (_usbDeviceDetector != null)
                {
                    _usbDeviceDetector.Dispose();
                    _usbDeviceDetector = null;
                }
                Disconnect();
                Access.Dispose();
                if (_port != null)
                {
                    _port.Dispose();
                }
                if (_rawReceiveLogStreamWriter != null)
                {
                    _rawReceiveLogStreamWriter.Dispose();
                    _rawReceiveLogStreamWriter = null;
                }
            }
            catch
            {
            }
            finally
            {
                _port = null;
            }
        }

        /// <summary>
        /// The finalizer calls the same Dispose, and the _disposed flag makes a second run do
        /// nothing.
        /// </summary>
        ~ZodiacDeviceRaw()
        {
            Dispose();
        }

    }
}
