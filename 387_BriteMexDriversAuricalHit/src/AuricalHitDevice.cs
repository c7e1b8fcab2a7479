namespace BriteMex.Drivers.AuricalHit
{
    using Diagnostics;
    using GuiTools;
    using SoundCardIO;
    using SoundUtility;
    using static SoundUtility.MixerControl;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Utility;

    /// <summary>
    /// Manage the Auricalhit hardware
    /// Uses a threadpool thread
    /// </summary>
    [System.CLSCompliant(false)]
    public class AuricalHitDevice : UsbHidDevice, IAuricalHitDevice<UsbHidPortOptions>, IAuricalHitBoxForPmm<UsbHidPortOptions>
    {
        /// <summary>
        /// Vendor and product ids are used to open the HID port, and through SoundCardUsbId to find
        /// the matching capture and render sound devices by USB id.
        /// </summary>
        public const ushort UsbVid = 0xC33;
        public const ushort UsbPid = 0x1C;

        /// <summary>
        /// Creates a new options object on each read; the base constructor gets one, and the
        /// constructor and connect path then write the cached serial number into the instance's own
        /// Options.
        /// </summary>
        public static UsbHidPortOptions UsbHidPortOptions
        {
            get { return new UsbHidPortOptions(UsbVid, UsbPid, SoundCardFriendlyName, 0, true); }
        }

        // Auricalhit soundcard registration
        public const string SoundCardFriendlyName = "AURICAL HIT";
        public const string SoundCardCaptureDeviceFriendlyName = "Digital Audio Interface (Aurical HIT)";


        public static readonly SoundUtility.USB_ID SoundCardUsbId = new SoundUtility.USB_ID(UsbVid, UsbPid);

        /// <summary>
        /// Noise file played through the equalizing file player by StartBroadbandPinkNoise; the
        /// path is resolved once from the install directory.
        /// </summary>
        private static readonly string pinknoiseFilePath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "Soundlib\\Misc\\Pink Noise.wav");

        /// <summary>
        /// Capture channel 1 is the reference microphone and channel 2 the coupler microphone; the
        /// FFT code reads them as Ch1 and Ch2, and only Ch2 is checked for clipping and auto gain.
        /// </summary>
        public const int SoundCardRefMicChannel = 1;
        public const int SoundCardCouplerMicChannel = 2;
        /// <summary>
        /// Front speaker output is the left channel and back speaker the right, matching the
        /// amplitude order in StartOutputTone and getSoundcardLevels.
        /// </summary>
        public const SoundUtility.SpeakerChannels SoundCardFrontSpeakerChannel = SoundUtility.SpeakerChannels.Left;
        public const SoundUtility.SpeakerChannels SoundCardBackSpeakerChannel = SoundUtility.SpeakerChannels.Right;

        
        /// <summary>
        /// Constructs the HID device with fixed port options; no command is sent here, as device
        /// setup happens in port_ConnectedChanged once the port reports a connection.
        /// </summary>
        public AuricalHitDevice(string debugName = "NA")
            : base(UsbHidPortOptions, debugName)
        {
            FailedException = null;
            // serialnumber is static, so this carries over the value read by an earlier
            // connection, or 0 after ClearCachedData.
            Options.SerialNumber = serialnumber;

            // The captured context is what StartBroadbandPinkNoise, StartOutputTone, StartOutput
            // and StartFftSpectra later Send their work to when called from a thread whose
            // SynchronizationContext.Current is null.
            if (SynchronizationContext.Current != null) // We should always be created on the main thread
                SetSynchronizationContextToCurrent();
        }

        /// <summary>
        /// Writes a verbose trace line prefixed with the class name, adding ": message" only when a
        /// message is given.
        /// </summary>
        static void logVerbose(string text, string message = null)
        {
            if (message != null)
                OdsTrace.Instance.WriteVerbose("AuricalHitDevice." + text + ": " + message);
            else
                OdsTrace.Instance.WriteVerbose("AuricalHitDevice." + text);
        }

        /// <summary>
        /// Same layout as logVerbose but written at error level.
        /// </summary>
        static void logError(string text, string message = null)
        {
            if (message != null)
                OdsTrace.Instance.WriteError("AuricalHitDevice." + text + ": " + message);
            else
                OdsTrace.Instance.WriteError("AuricalHitDevice." + text);
        }


        /// <summary>
        /// Set by OnReportReceived when the first reply to a command arrives; ExecuteCommand resets
        /// it before sending and waits on it.
        /// </summary>
        private ManualResetEvent gotReply = new ManualResetEvent(false);
        /// <summary>
        /// Set by ExecuteCommand once it has interpreted the first reply, releasing
        /// OnReportReceived, which waits on it for up to 3000 ms.
        /// </summary>
        private ManualResetEvent replyProcessed = new ManualResetEvent(false);
        /// <summary>
        /// Set when a long-running command ends with ACKF or FAIL, or on disconnect; callers that
        /// need the end reset it before ExecuteCommand and wait on it afterwards.
        /// </summary>
        private ManualResetEvent commandCompleted = new ManualResetEvent(false);
        private DeviceStatus? lastStatus = null;
        /// <summary>
        /// Static, so it is shared by all instances: after the first connected run of the setup
        /// sequence, later connect notifications only call the base handler until a disconnect
        /// clears it.
        /// </summary>
        private static bool port_ConnectedRunOnce = false;

        /// <summary>
        /// Makes sure only the first error is reported until the next SendCommand clears the flag;
        /// HandleDeviceEvent also ignores device events while it is set.
        /// </summary>
        private bool errorSend = false;

        /// <summary>
        /// Traces waiting-state transitions only when the state actually changes; loggingId tells
        /// which call site made the change.
        /// </summary>
        private static void LogWaitingStateChange(WaitingState oldState, WaitingState newState, int loggingId)
        {
            if (oldState == newState)
                return;
            OdsTrace.Instance.WriteVerbose(String.Format("Waiting state change ({2}): From {0} to {1}", oldState, newState, loggingId));
        }

        public DeviceStatus? Status { get { return lastStatus; } }

        /// <summary>
        /// Records the status and keeps isMeasurementOngoing true only while the status is Started,
        /// so every other status, Done or Failed included, clears it before listeners run.
        /// </summary>
        private void sendStatusChanged(DeviceStatus status)
        {
            lastStatus = status;

            isMeasurementOngoing = (status == DeviceStatus.Started);

            if (StatusChanged != null)
                StatusChanged(status);
        }

        /// <summary>
        /// Stops any repeated measurement first, which itself reports Done when a timer was
        /// running, so listeners can see Done before Failed; later errors are dropped until
        /// SendCommand resets errorSend.
        /// </summary>
        private void sendErrorStatus(Exception ex)
        {
            StopRepeatedMeasurement();

            if (errorSend)
                return;
            errorSend = true;

            FailedException = ex;

            sendStatusChanged(DeviceStatus.Failed);
        }

        /// <summary>
        /// Returns true when connected; otherwise reports a Failed status whose message is prefixed
        /// with the caller's text, e.g. "StartOutput: Failed is not connected", and returns false.
        /// </summary>
        private bool checkConnection(string text = null)
        {
            if (Connected) return true;

            string errorText = "Failed is not connected";
            if (text != null)
                errorText = text + ": " + errorText;

            sendErrorStatus(new Exception(errorText));

            return false;
        }

        /// <summary>
        /// Aborts any running measurement before the base class gives up the port, so no command
        /// stays pending on a port that is being released.
        /// </summary>
        protected override bool OnPleaseReleaseYourPort()
        {
            AbortMeasurement();

            return base.OnPleaseReleaseYourPort();
        }
        

        /// <summary>
        /// Starts at 0xff so the first SendCommand uses 1; ids cycle through 1 to 255 and never
        /// reach 0, which the device uses for unsolicited events.
        /// </summary>
        private byte sessionId = 0xff;
        /// <summary>
        /// Drives OnReportReceived: NotWaiting drops replies, WaitingForDeviceToReceiveCommand
        /// hands the reply to ExecuteCommand, and WaitingForCommandToFinish routes it to
        /// HandleDeviceReply.
        /// </summary>
        private WaitingState waitingState = WaitingState.NotWaiting;
        /// <summary>
        /// The command whose replies are currently expected; RepeatedMeasurementThread re-sends it
        /// and StopRepeatedMeasurement polls its ReplyType.
        /// </summary>
        private HitCommand lastCommand = null;
        /// <summary>
        /// When true, a final ACKF does not raise Done; ExecuteCommand clears it, so callers that
        /// wait for completion set it after ExecuteCommand returns.
        /// </summary>
        private bool suppressCompletedEvent = false;
        /// <summary>
        /// Nesting depth of ExecuteCommand on executingThread; the Port lock is re-entrant, so the
        /// same thread may nest while another thread is held back.
        /// </summary>
        private int insideExecute = 0;
        private Thread executingThread = null;
        /// <summary>
        /// First reply text for the current command, written by OnReportReceived and parsed by
        /// ExecuteCommand between the gotReply and replyProcessed signals.
        /// </summary>
        private string commandReply = null;
        private bool isMeasurementOngoing = false;
        private SynchronizationContext synchronizationContext = null;

        /// <summary>
        /// Receives every raw report before it is parsed or matched to a session.
        /// </summary>
        internal event Action<byte[]> ReportReceived;

        /// <summary>
        /// State of one broadband pink noise run: how many spectra are only shown during
        /// adaptation, how many have arrived, and the running power sums per band with their count.
        /// </summary>
        private int broadbandAdaptationFftSamples;
        private int broadbandFftCount;
        private double[] broadbandSqRefSum;
        private double[] broadbandSqCoupSum;
        private int broadbandSumCount;
        /// <summary>
        /// Defaults only; StartBroadbandPinkNoise overwrites both with the requested range before
        /// the first spectrum arrives.
        /// </summary>
        private double broadbandPinkNoiseFreqStart = 800;
        private double broadbandPinkNoiseFreqStop = 5000;
        private Timer broadbandPinkNoiseTimer = null;

        /// <summary>
        /// Non-null while a repeated sweep average runs; StopRepeatedMeasurement and the error path
        /// set it to null, which is how the callback learns to stop.
        /// </summary>
        private Timer repeatedMeasurementTimer = null;
        private int repeatedMeasurementDuration = 500;
        private bool insideRepeatedMeasurementThread = false;

        #region Here starts the port operations
        /// <summary>
        /// Calibration caches are static, so every instance shares what one connection loaded;
        /// ClearCachedData empties them on disconnect.
        /// </summary>
        private static Dictionary<HitBoxMicrophone, Tuple<double[], double[]>> micFreqCals = null;
        private static Dictionary<HitBoxMicrophone, Dictionary<MicrophoneGainStep, double>> micAdcGains = null;
        private static int hardwareVersion = 0;

        /// <summary>
        /// Parses an incoming report with the session id at index 1, the text length at index 2 and
        /// the text from index 3; each character is one byte cast to char.
        /// </summary>
        protected override void OnReportReceived(byte[] report)
        {
            int reportSessionId = report[1];
            int length = report[2];
            StringBuilder replyBuilder = new StringBuilder();
            // The text is capped at index 63 even when the length byte says more, so at most 61
            // characters are read.
            for (int i = 3; i < 64 && i < length + 3; i++)
                replyBuilder.Append((char)report[i]);
            string reply = replyBuilder.ToString();
            logVerbose("OnReportReceived(" + reply + "). SessionID is " + reportSessionId + ".");

            if (ReportReceived != null)
                ReportReceived(report);

            // Removes a trailing "//" remark, e.g. "ACKF 12 // info" becomes "ACKF 12"; a "//" at
            // position 0 is left in place.
            if (reply.IndexOf("//") > 0)
                reply = reply.Remove(reply.IndexOf("//")).Trim();

            // Session 0 carries unsolicited device events, which are handled whether or not a
            // command is pending.
            if (reportSessionId == 0)
            {
                HandleDeviceEvent(reply);
                return;
            }

            if (waitingState == WaitingState.NotWaiting)
            {
                logError("Ignoring unexpected reply: " + reply);
                return;
            }

            // A reply from another session is an error, except for the session just before an
            // abort, whose late replies are expected and ignored.
            if (reportSessionId != sessionId)
            {
                // Example: if the current session is 1, the previous one wrapped around and was
                // 255, hence 0xff; for session 8 it is 7.
                byte previousSessionId = 0xff;
                if (sessionId > 1)
                    previousSessionId = (byte)(sessionId - 1);
                if (lastCommand is AbortCommand && reportSessionId == previousSessionId)
                {
                    logVerbose("OnReportReceived ignores reply from aborted measurement");
                    return;
                }
                sendErrorStatus(new Exception("Reply or event from device was not expected - wrong session ID"));
                return;
            }

            // First reply to a command: stores it, clears the waiting state and wakes
            // ExecuteCommand, which sets the next state after interpreting the reply.
            if (waitingState == WaitingState.WaitingForDeviceToReceiveCommand)
            {
                commandReply = reply;
                waitingState = WaitingState.NotWaiting;
                replyProcessed.Reset();
                gotReply.Set();
                // Blocks this report until ExecuteCommand signals replyProcessed, so the reply is
                // fully interpreted before this handler returns.
                if (!ThreadUtil.WaitOneWithDebugRetry(replyProcessed, 3000, "AuricalHitDevice"))
                {
                    sendErrorStatus(new Exception("Timeout, Main thread failed to process the HIT command reply"));
                    return;
                }
            }
            else if (waitingState == WaitingState.WaitingForCommandToFinish)
                HandleDeviceReply(reply);
        }
        
        /// <summary>
        /// Reads the device's state report on report id 1 and maps its number to HidReportState; it
        /// throws when the port read fails or the text does not parse.
        /// </summary>
        private HidReportState GetHidReport()
        {
            int reportStatus;
            byte[] report;
            if (!Port.GetHidReport(1, out report))
                throw new Exception("Error reading HID report from port");
            // A report starting with 0 carries "GET_REPORT <n>" from offset 2; otherwise the text
            // from offset 0 is the bare number, and both are cut at the first NUL.
            if (report[0] == 0)
            {
                string reportStr = (new ASCIIEncoding()).GetString(report, 2, 61).Split('\0')[0];
                logVerbose("GetHidReport( " + reportStr + " )");
                string[] tokens = reportStr.Split(' ');
                if (tokens[0] != "GET_REPORT" || !int.TryParse(tokens[1], out reportStatus))
                    throw new Exception("Error interpreting HID report from port");
            }
            else
            {
                string reportStr = (new ASCIIEncoding()).GetString(report, 0, 61).Split('\0')[0];
                logVerbose("GetHidReport( " + reportStr + " )");
                if (!int.TryParse(reportStr, out reportStatus))
                    throw new Exception("Error interpreting HID report from port");
            }
            logVerbose("Status was :" + (HidReportState)reportStatus);
            return (HidReportState)reportStatus;
        }

        SignalOutputGraph silenceOutputGraph = null;
        /// <summary>
        /// Static flag read by analyzer_fftAction; EnterSoundcardUsage sets it, so the latest
        /// setting applies to every instance.
        /// </summary>
        static bool coupMicGainStepAutoAdjust = false;


        /// <summary>
        /// On connect, brings the device to its idle state, then reads hardware version, firmware
        /// version, serial number, battery simulator and microphone calibration, each in its own
        /// try so one failure is reported without skipping the rest.
        /// </summary>
        protected override void port_ConnectedChanged(bool isConnected)
        {
            logVerbose("port_ConnectedChanged(" + isConnected + ")");

            if (isConnected)
            {
                // Setup has already run for an earlier connected notification, so only the base
                // handler is informed.
                if (port_ConnectedRunOnce)
                {
                    base.port_ConnectedChanged(isConnected);
                    return;
                }
            }
            else
            {
                // Wakes every thread waiting on the handshake events so they do not sit out their
                // timeouts on a gone device, and drops cached device data.
                gotReply.Set(); replyProcessed.Set(); commandCompleted.Set();
                ClearCachedData();
                port_ConnectedRunOnce = false;
            }

            // Setup only runs when this instance has port access; without it, or on disconnect,
            // any running measurement is aborted instead.
            if (isConnected && PortAccess)
            {
                lock (PortMutex)
                {
                    port_ConnectedRunOnce = true;
                    try
                    {
                        // Resets the command bookkeeping, as a disconnect can leave a nesting
                        // count or waiting state behind.
                        insideExecute = 0;
                        waitingState = WaitingState.NotWaiting;
                        HidReportState reportState = GetHidReport();
                        switch (reportState)
                        {
                            // In the error state the self-test codes are collected and reported as
                            // Failed, then setup goes on as from idle; e.g. codes 3 and 7 give the
                            // message text followed by " 3,  7" once the trailing ", " is trimmed.
                            case HidReportState.ErrorState:
                                string errorStr = ResourceStrings.CalibrationAndSystemErrorReceived;
                                commandCompleted.Reset();
                                GetSelfTestErrorsCommand cmd = new GetSelfTestErrorsCommand();
                                ExecuteCommand(cmd);
                                // ExecuteCommand clears suppressCompletedEvent, so it is set
                                // afterwards to keep the ACKF from raising Done.
                                suppressCompletedEvent = true;
                                if (!ThreadUtil.WaitOneWithDebugRetry(commandCompleted, 10000, "AuricalHitDevice"))
                                    throw new Exception(ResourceStrings.FailedToGetAllErrorsFromDeviceWithSelftestErrors);
                                foreach (int error in cmd.ErrorCodes)
                                    errorStr += " " + error + ", ";
                                if (cmd.ErrorCodes.Count > 0)
                                    errorStr = errorStr.Substring(0, errorStr.Length - 2);
                                sendErrorStatus(new Exception(errorStr));
                                goto case HidReportState.IdleState;
                            // A device left in sound card mode is switched off; the flag is set
                            // first because ExitSoundcardUsage returns without doing anything when
                            // it is false.
                            case HidReportState.SoundcardState:
                                inSoundCardMode = true;
                                ExitSoundcardUsage();
                                goto case HidReportState.IdleState;
                            // In firmware upgrade state the device is reset and the port
                            // disconnected, and the method returns without informing the base
                            // handler.
                            case HidReportState.FWupgradeState:
                                logVerbose("port_ConnectedChanged", " Connected to device in FW upgrade state - try to complete the upgrade...");
                                ExecuteCommand(new ResetDeviceCommand());
                                LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 2);
                                waitingState = WaitingState.NotWaiting;
                                Disconnect();
                                return;
                            case HidReportState.TestDebugState:
                            default:
                                throw new Exception("The device is in an unexpected state: " + reportState);
                            case HidReportState.IdleState:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Setup errors are reported as Failed, but the version, serial and
                        // calibration reads below still run.
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                    try
                    {
                        GetHardwareVersionCommand cmd = new GetHardwareVersionCommand();
                        ExecuteCommand(cmd);
                        hardwareVersion = cmd.HardwareVersion;
                    }
                    catch (Exception ex)
                    {
                        hardwareVersion = 0; // Not all HW version support this
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                    try
                    {
                        GetFirmwareVersionCommand cmd = new GetFirmwareVersionCommand();
                        ExecuteCommand(cmd);
                        firmwareVersion = cmd.ProgramVersion;
                    }
                    catch (Exception ex)
                    {
                        firmwareVersion = "0.0.0"; // Not all HW version support this
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                    try
                    {
                        GetSerialNumberCommand cmd = new GetSerialNumberCommand();
                        ExecuteCommand(cmd);
                        serialnumber = Int64.Parse(cmd.SerialNumber);
                        Options.SerialNumber = serialnumber;
                    }
                    catch (Exception ex)
                    {
                        serialnumber = 0; // Not all HW version support this
                        Options.SerialNumber = serialnumber;
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                    try
                    {
                        // Version compares numerically per component, so "1.00.0128" is 1.0.128;
                        // firmware up to that version gets the ZA675 battery default without
                        // asking the device.
                        if (new Version(FirmwareVersion) > new Version("1.00.0128"))
                        {
                            GetBatterySimulatorCommand cmd = new GetBatterySimulatorCommand();
                            ExecuteCommand(cmd);
                            currentBattery = cmd.CurrentBattery;
                        }
                        else
                            currentBattery = Battery.ZA675;
                    }
                    catch (Exception ex)
                    {
                        currentBattery = Battery.ZA675;
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                    try
                    {
                        // Reading MicFreqCals loads the frequency and ADC calibration from the
                        // device when the cache is empty.
                        Dictionary<HitBoxMicrophone, Tuple<double[], double[]>> result = MicFreqCals; // Trigger loading of cached values
                    }
                    catch (Exception ex)
                    {
                        micFreqCals = null; // No microphone calibration
                        sendErrorStatus(new Exception(ResourceStrings.ConnectError + " " + ex.Message, ex));
                    }
                }
            }
            else
                AbortMeasurement();

            // Reached after setup, abort or disconnect handling, except in the upgrade-state case,
            // which returned earlier.
            base.port_ConnectedChanged(isConnected);
        }

        /// <summary>
        /// Resets every static device cache to its unknown value, so the next connection, which may
        /// be another unit, reloads all of them.
        /// </summary>
        private static void ClearCachedData()
        {
            AuricalHitDevice.firmwareVersion = "0.0.0";
            hardwareVersion = 0;
            serialnumber = 0;

            micFreqCals = null;
            micAdcGains = null;
            mic1kHzOffsets = null;
            dateOfRefMicCalibrationCache = null;
            dateOfCouplerMicCalibrationCache = null;
        }

        /// <summary>
        /// Builds the report for a command.
        /// sessionID and length are prepended to the text
        /// </summary>
        private static List<byte> PrependProtocol(string textIn, byte sesid)
        {
            // Builds session id, length byte, then the text as a 61-byte block; e.g. "ABC" with
            // session 7 gives 7, 3, then the text bytes from AsciiStringToBytes.
            byte length = (byte)textIn.Length;
            if (length > 61)
                throw new ArgumentException("PrependProtocol failed, textIn to long: " + textIn.Length);
            List<byte> res = StringBytesHelper.AsciiStringToBytes(textIn, 61);
            res.Insert(0, length);
            res.Insert(0, sesid);
            return res;
        }

        /// <summary>
        /// Handles the later replies of a long-running command: FAIL reports the command's
        /// exception, ACKF raises Done unless suppressed, and both end the wait; other reply types
        /// keep waiting for more.
        /// </summary>
        private void HandleDeviceReply(string reply)
        {

            try
            {
                // Interpret also raises the command's own data callbacks, such as new frequency or
                // distortion points, as data replies arrive.
                lastCommand.Interpret(reply);
                if (lastCommand.ReplyType == ReplyType.FAIL)
                {
                    LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 3);
                    waitingState = WaitingState.NotWaiting;
                    sendErrorStatus(lastCommand.FailedException);
                    commandCompleted.Set();
                }
                if (lastCommand.ReplyType == ReplyType.ACKF)
                {
                    LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 4);
                    waitingState = WaitingState.NotWaiting;
                    if (!suppressCompletedEvent)
                        sendStatusChanged(DeviceStatus.Done);
                    commandCompleted.Set();
                }
            }
            catch (Exception ex)
            {
                LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 5);
                waitingState = WaitingState.NotWaiting;
                sendErrorStatus(ex);
                commandCompleted.Set();
            }
        }

        bool _logFftData = false;
        /// <summary>
        /// Turns on dumping of both channels of each FFT spectrum to the trace in
        /// HandleNewFftSpectrum.
        /// </summary>
        public void EnableOrDisableFftDataLogging(bool enable)
        {
            _logFftData = enable;
        }

        /// <summary>
        /// Handles session-0 events: "EVENTBATPILL &lt;n&gt;" updates the battery simulator value
        /// and raises BatterySimulatorChanged, "INF" is ignored, and anything else is logged as a
        /// warning.
        /// </summary>
        private void HandleDeviceEvent(string reply)
        {
            if (errorSend) 
                return;

            switch (reply.Split(' ')[0])
            {
                case "EVENTBATPILL":
                    currentBattery = Converter.BatteryFromDevice(int.Parse(reply.Split(' ')[1]));
                    if (BatterySimulatorChanged != null)
                        BatterySimulatorChanged(currentBattery);
                    break;
                case "INF":
                    break;
                default:
                    OdsTrace.Instance.WriteWarning("AuricalHitDevice. Unhandled device event:" + reply);
                    break;
            }
        }

        /// <summary>
        /// Timer callback for repeated measurements: it re-sends the last command once the previous
        /// run ended with ACKF, waits for the new run to finish, then re-arms the timer.
        /// </summary>
        private void RepeatedMeasurementThread(object thisPointer)
        {
            if (repeatedMeasurementTimer == null) return;

            // Locking the timer and setting the flag keeps overlapping timer callbacks from
            // running the command twice; the timer is stopped while a run is in progress.
            lock (repeatedMeasurementTimer)
            {
                if (insideRepeatedMeasurementThread) return;

                insideRepeatedMeasurementThread = true;

                repeatedMeasurementTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            try
            {
                if (repeatedMeasurementTimer != null && Connected)
                {
                    // Only re-sends after a finished run; if the last reply type is anything else,
                    // the timer is just re-armed and the check repeats next period.
                    if (lastCommand.ReplyType == ReplyType.ACKF)
                    {
                        commandCompleted.Reset();
                        ExecuteCommand(lastCommand);
                        if (lastCommand.ReplyType == ReplyType.CONTINUE)
                        {
                            suppressCompletedEvent = true;
                            OdsTrace.Instance.WriteVerbose("repeatedMeasurementThread: Before waitOne"); 
                            bool gotReply = ThreadUtil.WaitOneWithDebugRetry(commandCompleted, 10000, "AuricalHitDevice");
                            OdsTrace.Instance.WriteVerbose("repeatedMeasurementThread: After waitOne. Success = " + gotReply);
                            
                            // A timeout only counts as an error if the measurement was not stopped
                            // during the wait.
                            if (!gotReply && repeatedMeasurementTimer != null)
                                throw new Exception(ResourceStrings.DeviceReplyTimeout);
                        }
                    }

                    if (repeatedMeasurementTimer != null) // commandCompleted wait may be terminated making repeatedMeasurementTimer null
                        repeatedMeasurementTimer.Change(repeatedMeasurementDuration, repeatedMeasurementDuration);
                }
            }
            catch (Exception ex)
            {
                // Clearing the timer here makes StopRepeatedMeasurement return at once, before
                // sendErrorStatus reports the error.
                repeatedMeasurementTimer = null;
                sendErrorStatus(ex);
            }
            finally
            {
                // Cleared even after an error, as StopRepeatedMeasurement waits on this flag.
                insideRepeatedMeasurementThread = false;
            }
        }

        /// <summary>
        /// Send command text to the device using a new session ID.
        /// </summary>
        public void SendCommand(string cmd)
        {
            // Sends one command text with the next session id; it returns without sending when the
            // port is not connected.
            if (!Connected) return;
            // Clearing errorSend here lets an error from this new command be reported even after
            // an earlier failure.
            errorSend = false;

            // Example: from the initial 0xff the first id is 1; after 254 comes 255, and from 255
            // the next id is 1 again, so 0 is never used.
            if (sessionId == 0xff)
                sessionId = 1;
            else
                sessionId++;

            // Firmware packet payloads are binary, so the bytes after the first space are logged
            // as hex pairs, e.g. "UPFWPKT " followed by "0A FF ".
            if (cmd.StartsWith("UPFWPKT"))
            {
                int index = cmd.IndexOf(' ') + 1;
                string cmd2 = cmd.Substring(0, index);
                for (int i = index; i < cmd.Length; i++)
                    cmd2 += String.Format("{0:X2} ", (byte)cmd[i]);
                logVerbose("SendCommand(" + cmd2 + "). SessionID is " + sessionId + ".");
            }
            else
                logVerbose("SendCommand(" + cmd + "). SessionID is " + sessionId + ".");
            byte[] report = PrependProtocol(cmd, sessionId).ToArray();
            Port.SetHidReport(1, report);
        }

        /// <summary>
        /// Runs one command synchronously: sends it, waits for the first reply, rejects NACK and
        /// ERROR, and lets the command interpret the reply; a CONTINUE reply leaves the device in
        /// WaitingForCommandToFinish for HandleDeviceReply.
        /// </summary>
        internal void ExecuteCommand(HitCommand cmd)
        {
            if (!Connected) return;

            // Only a warning; the Port lock below makes the second thread wait for the first to
            // leave.
            if (insideExecute > 0 && Thread.CurrentThread != executingThread)
            {
                OdsTrace.Instance.WriteWarning("Nested ExecuteCommand will have to wait [" + cmd.GetCommandString() + "]");
            }

            // The Monitor behind lock is re-entrant, so a thread already inside ExecuteCommand can
            // enter again, which is why insideExecute counts depth.
            lock (Port)
            {
                try
                {
                    if (insideExecute != 0 && executingThread != Thread.CurrentThread)
                        throw new Exception("Two different threads in ExecuteCommand");

                    insideExecute++;
                    executingThread = Thread.CurrentThread;
                    suppressCompletedEvent = false;

                    // A command that failed no longer blocks the next one, as its waiting state
                    // has already been cleared.
                    if (lastCommand != null && lastCommand.ReplyType == ReplyType.FAIL) lastCommand = null;
                    // An AbortCommand may be sent while another command is still pending; any
                    // other command then throws.
                    if (waitingState != WaitingState.NotWaiting && !(cmd is AbortCommand)) // No nested commands
                        throw new Exception(String.Format("Nested commands are not allowed. Last command = {0}. Waiting state = {1}. New command = {2}.",lastCommand,waitingState, cmd));

                    waitingState = WaitingState.WaitingForDeviceToReceiveCommand;
                    lastCommand = cmd;
                    gotReply.Reset();

                    string cmd_text = lastCommand.GetCommandString();
                    SendCommand(cmd_text);
                    if (cmd is SetMicrophoneGainCommand) // HW with multiple ADC channels are slow to reply sometimes
                    {
                        // Gain commands get a 500 ms wait and one resend before giving up, instead
                        // of the single 3000 ms wait used for other commands.
                        if (!ThreadUtil.WaitOneWithDebugRetry(gotReply, 500, "AuricalHitDevice"))
                        {
                            logVerbose("Resending SetMicrophoneGainCommand due to timeout");
                            SendCommand(cmd_text);
                            if (!ThreadUtil.WaitOneWithDebugRetry(gotReply, 500, "AuricalHitDevice"))
                            {
                                LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 7);
                                waitingState = WaitingState.NotWaiting;
                                replyProcessed.Set();
                                // A timeout after the port disconnected returns quietly instead of
                                // throwing.
                                if (Connected)
                                    throw new Exception(ResourceStrings.DeviceReplyTimeout);
                                return;
                            }
                        }
                    }
                    else if (!ThreadUtil.WaitOneWithDebugRetry(gotReply, 3000, "AuricalHitDevice"))
                    {
                        LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 7);
                        waitingState = WaitingState.NotWaiting;
                        replyProcessed.Set();
                        if (Connected)
                            throw new Exception(ResourceStrings.DeviceReplyTimeout);
                        return;
                    }

                    // The first token decides failure; e.g. "NACK 12/3" on firmware newer than
                    // 1.00.0018 yields "12", older firmware or an unparsable code shows the whole
                    // reply.
                    string[] tokens = commandReply.Split(' ');
                    if (tokens[0] == "NACK" || tokens[0] == "ERROR")
                    {
                        LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 8);
                        waitingState = WaitingState.NotWaiting;
                        replyProcessed.Set();
                        int err;
                        string err_str;
                        if (new Version(FirmwareVersion) > new Version("1.00.0018") && 
                            tokens.Length > 1 && 
                            int.TryParse(tokens[1].Split('/')[0], out err))
                        { // In version 1.00.18 error level was added as error_number/error_level
                            err_str = err.ToString();
                        }
                        else
                            err_str = commandReply;
                        if (tokens[0] == "ERROR")
                            throw new Exception(ResourceStrings.CalibrationAndSystemErrorReceived + " " + err_str);
                        throw new Exception(ResourceStrings.NackErrorReceived + " " + err_str);
                    }

                    try
                    {
                        // Interpreting may raise command callbacks; CONTINUE means more replies
                        // will come, and ACKF or FAIL mean the command is already over.
                        lastCommand.Interpret(commandReply);
                        if (lastCommand.ReplyType == ReplyType.CONTINUE)
                        {
                            LogWaitingStateChange(waitingState, WaitingState.WaitingForCommandToFinish, 9);
                            waitingState = WaitingState.WaitingForCommandToFinish;
                        }
                        if (lastCommand.ReplyType == ReplyType.ACKF || lastCommand.ReplyType == ReplyType.FAIL)
                        {
                            LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 10);
                            waitingState = WaitingState.NotWaiting;
                        }
                    }

                    catch (Exception ex)
                    {
                        LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 11);
                        waitingState = WaitingState.NotWaiting;
                        // An empty "BATPILL " reply from hardware version 2 is only logged, so
                        // connecting continues with that hardware.
                        if (commandReply == "BATPILL " && hardwareVersion == 2)
                            logError("Error interpreting command reply: " + commandReply); // Fix to use latest FW with older HW
                        else
                            throw new Exception("Error interpreting command reply: " + commandReply, ex);
                    }
                    finally
                    {
                        // Always releases OnReportReceived, which waits on this event after
                        // handing over the reply, including when Interpret throws.
                        replyProcessed.Set();
                    }
                }
                finally
                {
                    // Runs even when the command throws, so the nesting count goes back to where
                    // it was.
                    insideExecute--;
                }
            }
        }

        #endregion

        #region IAuricalHitStatus members

        /// <summary>
        /// Raised every time the device status change
        /// Note : this event can be raised by a working thread, use the main gui thread to update the thread.
        /// </summary>
        public event Action<DeviceStatus> StatusChanged;

        #endregion

        #region IAuricalHitMeasuring members

        /// <summary>
        /// This function can be called at any time in the Started state.
        /// </summary>
        /// <exception cref="Exception">System is not in a state that can be aborted</exception>
        public void AbortMeasurement() 
        {
            // Stops every local activity first: pink noise, FFT capture, output and repeated
            // measurement.
            if (broadbandPinkNoiseTimer != null)
                broadbandPinkNoiseStop(this);

            StopFftSpectra();
            StopOutput();
            StopRepeatedMeasurement();
            // An AbortCommand goes to the device only when a command is pending or a measurement
            // is marked ongoing, and only with port access; Aborted is raised in both cases.
            if (waitingState != WaitingState.NotWaiting  || isMeasurementOngoing)
            {
                if (PortAccess)
                    ExecuteCommand(new AbortCommand());
                isMeasurementOngoing = false; // normal measurements do not set isMeasurementOngoing=true
                sendStatusChanged(DeviceStatus.Aborted);
            }
        }

        /// <summary>
        /// In Failed device state, the exception might be present.
        /// </summary>
        public Exception FailedException { get; private set; }

        /// <summary>
        /// Frequencies are truncated to whole hertz; points arrive through NewFrequencyPoint as the
        /// command interprets data replies.
        /// </summary>
        public void StartFrequencySweep(double startFreq, double stopFreq, double signalLevel, HitBoxTransducer transducer, int pointsPerOctave)
        {
            ExecuteCommand(new StartFreqencySweepCommand(signalLevel, transducer, (int)startFreq, (int)stopFreq, pointsPerOctave, NewFrequencyPoint));
            sendStatusChanged(DeviceStatus.Started);
        }

        /// <summary>
        /// Unpacks the parameter object for StartBroadbandPinkNoise when it is called through the
        /// synchronization context.
        /// </summary>
        private void StartBroadbandPinkNoiseObj(object argObj)
        {
            BroadbandPinkNoiseParams obj = argObj as BroadbandPinkNoiseParams;
            StartBroadbandPinkNoise(obj.StartFreq, obj.StopFreq, obj.SignalLevel, obj.Transducer, obj.PointsPerOctave, obj.AdaptationTime_sec, obj.MeasureTime_sec);
        }

        /// <summary>
        /// Throws when called on a thread without a synchronization context, so only such a thread
        /// can become the marshalling target.
        /// </summary>
        private void SetSynchronizationContextToCurrent()
        {
            if (SynchronizationContext.Current == null) throw new Exception("System.Threading.SynchronizationContext.Current == null");
            synchronizationContext = SynchronizationContext.Current;
        }


        /// <summary>
        /// Carries the StartBroadbandPinkNoise arguments across synchronizationContext.Send, which
        /// takes a single object.
        /// </summary>
        class BroadbandPinkNoiseParams
        {
            public double StartFreq;
            public double StopFreq;
            public double SignalLevel;
            public HitBoxTransducer Transducer;
            public int PointsPerOctave;
            public double AdaptationTime_sec;
            public double MeasureTime_sec;
        }

        /// <summary>
        /// Measures with equalized pink noise: it equalizes the box, limits the equalization to the
        /// requested band, starts capture and playback, and arms a one-shot timer that stops
        /// everything after adaptation plus measurement time.
        /// </summary>
        public void StartBroadbandPinkNoise(double startFreq, double stopFreq, double signalLevel, HitBoxTransducer transducer, int pointsPerOctave, double adaptationTime_sec, double measureTime_sec)
        {
            // From a thread without a synchronization context the call is sent to the captured
            // context and waits until that run returns.
            if (SynchronizationContext.Current == null)
            {
                BroadbandPinkNoiseParams obj = new BroadbandPinkNoiseParams()
                {
                    StartFreq = startFreq,
                    StopFreq = stopFreq,
                    SignalLevel = signalLevel,
                    Transducer = transducer,
                    PointsPerOctave = pointsPerOctave,
                    AdaptationTime_sec = adaptationTime_sec,
                    MeasureTime_sec = measureTime_sec
                };
                synchronizationContext.Send(StartBroadbandPinkNoiseObj, obj);
                return;
            }

            broadbandPinkNoiseFreqStart = startFreq;
            broadbandPinkNoiseFreqStop = stopFreq;
            // Example: 2 s adaptation plus 5 s measurement gives a 7000 ms timer delay.
            int timeSampleMs = (int)(1000 * (adaptationTime_sec + measureTime_sec));

            logVerbose("StartBroadbandPinkNoise( " + startFreq + "Hz; " + stopFreq + "Hz; " + transducer + "; " + signalLevel + "dB ; " + timeSampleMs + "ms )");
            // Equalizes at 20 dB above the requested signal level; any status but Success is
            // reported as Failed and nothing is started.
            EqualizationResult equalizationResult = EqualizeService.PerformBoxEqualization_161(SupportedDevices.AuricalHit, transducer, signalLevel + 20);

            logVerbose("StartBroadbandPinkNoise equalization result: " + equalizationResult.Status);
            if (equalizationResult.Status != EqualizationStatus.Success)
            {
                sendErrorStatus(new ApplicationException(equalizationResult.Message));
                return;
            }

            // Mutes a bin with -1000 when the bin 32 places below it is already above stopFreq, or
            // the bin 32 places above it is still below startFreq, leaving 32 bins of margin on
            // each side of the band.
            for (int i = 0; i < equalizationResult.EqualizationR161.Length; i++)
            {
                if (i - 32 >= 0 && DspLib.IsoR80Fm_161[i - 32] > stopFreq)
                    equalizationResult.EqualizationR161[i] = -1000;
                if (i + 32 < equalizationResult.EqualizationR161.Length && DspLib.IsoR80Fm_161[i + 32] < startFreq)
                    equalizationResult.EqualizationR161[i] = -1000;
            }

            // A 170 ms Kaiser window with automatic coupler gain; this also enters sound card
            // mode.
            setupPcmInputGraph(170, DspLib.TimeWindowType.Kaiser, true, null);
            pcmInputGraph.Analyzer.FftEvent += analyzer_FftEventBroadbandPinkNoise;
            // Example: at 10 spectra per second with 2 s of adaptation, the first 20 spectra are
            // only shown and not averaged.
            broadbandAdaptationFftSamples = (int)(pcmInputGraph.Analyzer.SpectraPerSec * adaptationTime_sec);
            broadbandFftCount = 0;
            broadbandSumCount = 0;
            broadbandSqRefSum = null;
            broadbandSqCoupSum = null;
            pcmInputGraph.Run();
            StartOutput(transducer, 0, pinknoiseFilePath, equalizationResult.EqualizationR161);

            // The long period does not matter, as broadbandPinkNoiseStop disposes the timer on its
            // first call.
            broadbandPinkNoiseTimer = new Timer(broadbandPinkNoiseStop, this, timeSampleMs, 1000000);

            isMeasurementOngoing = true;
            sendStatusChanged(DeviceStatus.Started);
        }

        /// <summary>
        /// Builds band levels from each FFT spectrum in ISO R10 bands and reports them through
        /// NewFrequencyPoints; spectra arriving after stop are ignored because the timer field is
        /// null then.
        /// </summary>
        private void analyzer_FftEventBroadbandPinkNoise(FftData fftData)
        {
            if (broadbandPinkNoiseTimer == null)
                return;
            double[] dBRef = fftData.Ch1RFft(DspLib.IsoRSeries.R10, true);
            double[] dBCoup = fftData.Ch2RFft(DspLib.IsoRSeries.R10, true);
            // Bands 20 to 40 of the R10 series, 21 in all, are reported, keeping only those inside
            // the start to stop range.
            List<FrequencyPoint> fps = new List<FrequencyPoint>(21);
            // do not use fftData.NumberOfWindowSamples since data can be ignored
            if (broadbandFftCount++ < broadbandAdaptationFftSamples)
            {
                // During adaptation the current spectrum is shown as is and left out of the
                // average.
                logVerbose("analyzer_FftEventBroadbandPinkNoise, only adaptation ignorring data");
                for (int i = 0; i < 21; i++)
                {
                    int idx = i + 20;
                    if (DspLib.IsoR10[idx] >= broadbandPinkNoiseFreqStart && DspLib.IsoR10[idx] <= broadbandPinkNoiseFreqStop)
                        fps.Add(new FrequencyPoint(DspLib.IsoR10[idx], dBRef[idx], dBCoup[idx]));
                }
                if (NewFrequencyPoints != null)
                    NewFrequencyPoints(fps);
                return;
            }
            logVerbose("analyzer_FftEventBroadbandPinkNoise");
            // The sums are allocated on the first spectrum after adaptation, sized to the band
            // count.
            if (broadbandSqRefSum == null || broadbandSqCoupSum == null)
            {
                broadbandSqRefSum = new double[dBRef.Length];
                broadbandSqCoupSum = new double[dBCoup.Length];
                for (int i = 0; i < dBCoup.Length; i++)
                {
                    broadbandSqRefSum[i] = 0;
                    broadbandSqCoupSum[i] = 0;
                }
                broadbandSumCount = 0;
            }
            // Each band is accumulated as DspLib.dBToAbsSq of its dB level, so the average is
            // taken on that scale and not on dB values.
            for (int i = 0; i < dBCoup.Length; i++)
            {
                broadbandSqRefSum[i] += DspLib.dBToAbsSq(dBRef[i]);
                broadbandSqCoupSum[i] += DspLib.dBToAbsSq(dBCoup[i]);
            }
            broadbandSumCount++;

            for (int i = 0; i < 21; i++)
            {
                int idx = i + 20;
                // The reported level is the mean of the accumulated values turned back into dB;
                // e.g. after three spectra each band shows AbsSqTodB of its sum divided by 3.
                if (DspLib.IsoR10[idx] >= broadbandPinkNoiseFreqStart && DspLib.IsoR10[idx] <= broadbandPinkNoiseFreqStop)
                    fps.Add(new FrequencyPoint(DspLib.IsoR10[idx], DspLib.AbsSqTodB(broadbandSqRefSum[idx] / broadbandSumCount, Double.MinValue), DspLib.AbsSqTodB(broadbandSqCoupSum[idx] / broadbandSumCount, Double.MinValue)));
            }
            if (NewFrequencyPoints != null)
                NewFrequencyPoints(fps);
        }

        /// <summary>
        /// Timer callback and abort path for pink noise: it disposes the timer first so later
        /// spectra are ignored, then tears down capture and output, leaves sound card mode and
        /// reports Done.
        /// </summary>
        private void broadbandPinkNoiseStop(object This)
        {
            logVerbose("broadbandPinkNoiseStop");
            if (broadbandPinkNoiseTimer != null)
            {
                broadbandPinkNoiseTimer.Dispose();
                broadbandPinkNoiseTimer = null;
            }
            if (pcmInputGraph != null)
            {
                pcmInputGraph.Analyzer.FftEvent -= analyzer_FftEventBroadbandPinkNoise;
                pcmInputGraph.DisposeSynced();
                pcmInputGraph = null;
            }
            StopOutput();
            ExitSoundcardUsage();
            sendStatusChanged(DeviceStatus.Done);
        }

        #endregion

        #region Sweep sound card

        /// <summary>
        /// Raised at every new frequency step in a FrequencySweep
        /// </summary>
        public event Action<FrequencyPoint> NewFrequencyPoint;

        /// <summary>
        /// Raised at the end of a broadband pink noise or frequency sweep measurement
        /// </summary>
        public event Action<IEnumerable<FrequencyPoint>> NewFrequencyPoints;
        #endregion

        #region Measurement core

        /// <summary>
        /// Runs one THD measurement per frequency in order, waiting up to 10 s for each;
        /// frequencies are taken from the front of the passed list, so the caller's list is emptied
        /// as the run progresses.
        /// </summary>
        public void StartThdMeasurements(double signalLevel, HitBoxTransducer transducer, List<double> frequencies)
        {
            List<double> unmeasured = frequencies;
            bool firstIteration = true;
            while (true)
            {
                // An empty list throws here, as element 0 is read before any check.
                double freq = unmeasured[0];
                unmeasured.RemoveAt(0);
                commandCompleted.Reset();
                ExecuteCommand(new StartThdMeasurementCommand(signalLevel, (int)freq, NewDistortionPoint));
                // Set after ExecuteCommand, which clears it, so each frequency's ACKF does not
                // raise Done in between.
                suppressCompletedEvent = true;
                if (firstIteration) 
                    sendStatusChanged(DeviceStatus.Started);
                firstIteration = false;
                if (!ThreadUtil.WaitOneWithDebugRetry(commandCompleted, 10000, "AuricalHitDevice"))
                    throw new Exception(ResourceStrings.DeviceReplyTimeout);
                if (unmeasured.Count <= 0) break;
                // Stops early when the status is no longer Started, e.g. after an abort or a
                // failure.
                if (lastStatus != DeviceStatus.Started) break;
            }
            // Done is raised once at the end, and only when the run was not stopped in between.
            if (lastStatus == DeviceStatus.Started) 
                sendStatusChanged(DeviceStatus.Done);
        }

        /// <summary>
        /// Raised at every new frequency for which the distortion has been calculated.
        /// </summary>
        public event Action<DistortionPoint> NewDistortionPoint;

        /// <summary>
        /// Start a measurement of the input/output relationship for the auricalhit.
        /// The device will step from startLevel to stopLevel with the given stepSize using the given frequency.
        /// Note : the acoustical part must be calibrated to give correct results.
        /// </summary>
        /// <param name="startLevel">Measurement start level.</param>
        /// <param name="stopLevel">Measurement stop level.</param>
        /// <param name="stepSize">Level step size.</param>
        /// <param name="frequency">Measurement frequency.</param>
        /// <exception cref="Exception">In Failed state or if port in use by other task</exception>
        public void StartInputOutputSweep(double startLevel, double stopLevel, double stepSize, double frequency)
        {
            // Frequency is truncated to whole hertz; points arrive through NewInputOutputPoint.
            ExecuteCommand(new StartInputOutputMeasurementCommand((int)frequency, startLevel, stopLevel, stepSize, this.NewInputOutputPoint));
            sendStatusChanged(DeviceStatus.Started);
        }

        /// <summary>
        /// Raised for each new input output point in an input output sweep.
        /// </summary>
        public event Action<InputOutputPoint> NewInputOutputPoint;

        /// <summary>
        /// Starts an average over the three listed frequencies, which must be exactly 1000, 1600
        /// and 2500 Hz in any order, and only on the front speaker or telecoil; the frequencies are
        /// only checked, not sent to the command.
        /// </summary>
        public void StartSweepAvg(double level, HitBoxTransducer transducer, List<double> frequencies, bool repeat)
        {
            if (frequencies.Count != 3 || !frequencies.Contains(1000) || !frequencies.Contains(1600) || !frequencies.Contains(2500))
                throw new ArgumentException("AvgSweep only supports HFA frequencies: 1000,1600,2500");
            if (transducer != HitBoxTransducer.FrontSpeaker && transducer != HitBoxTransducer.TeleCoil)
                throw new ArgumentException("AvgSweep only supports front speaker or telecoil");
            StartHfaAverageCommand cmd = new StartHfaAverageCommand(level, transducer, NewSweepAvgValue);

            commandCompleted.Reset();
            ExecuteCommand(cmd);
            if (repeat) 
                sendStatusChanged(DeviceStatus.Started);
            if (repeat)
            {
                suppressCompletedEvent = true;
                // With repeat, the command is re-sent every 500 ms by RepeatedMeasurementThread,
                // which waits for each run to finish before starting the next.
                repeatedMeasurementTimer = new Timer(RepeatedMeasurementThread, this, 500, 500);
                repeatedMeasurementDuration = 500;
            }
        }
        public event Action<double> NewSweepAvgValue;
        /// <summary>
        /// Ends a repeated average; this blocks until the timer callback and the last command are
        /// done.
        /// </summary>
        public void StopSweepAvg()
        {
            OdsTrace.Instance.WriteInfo("StopSweepAvg begin");
            StopRepeatedMeasurement();
            OdsTrace.Instance.WriteInfo("StopSweepAvg end");
        }

        /// <summary>
        /// Disables the timer under its lock so no new run starts, then polls every 100 ms until
        /// the callback has left and the last command no longer reports CONTINUE or DATA, and
        /// reports Done.
        /// </summary>
        private void StopRepeatedMeasurement()
        {
            if (repeatedMeasurementTimer == null) return;
            lock (repeatedMeasurementTimer)
            {
                repeatedMeasurementTimer.Change(Timeout.Infinite, Timeout.Infinite);
                repeatedMeasurementTimer = null;
            }
            // waitfor thread ended

            OdsTrace.Instance.WriteVerbose("StopRepatedMeasurement says: Possibly going to sleep");
            long i = 0;
            // Example: if the last run still needs 250 ms to finish, the loop sleeps three times
            // before leaving.
            while (insideRepeatedMeasurementThread || lastCommand.ReplyType == ReplyType.CONTINUE || lastCommand.ReplyType == ReplyType.DATA)
            {
                i++;
                Thread.Sleep(100);
            }
            OdsTrace.Instance.WriteVerbose("StopRepatedMeasurement says: Waking up. Loop count = " + i);

            sendStatusChanged(DeviceStatus.Done);
        }

        /// <summary>
        /// Frequency is truncated to whole hertz and the transducer argument is not passed to the
        /// command.
        /// </summary>
        public void StartBatteryDrainMeasurement(double level, HitBoxTransducer transducer, double frequency)
        {
            StartBatteryDrainMeasurementCommand cmd = new StartBatteryDrainMeasurementCommand((int)frequency, level, NewBatteryDrainValue);
            ExecuteCommand(cmd);
            // A DATA reply already carries the result, which is raised at once; otherwise values
            // arrive later and the status becomes Started.
            if (cmd.ReplyType == ReplyType.DATA)
                NewBatteryDrainValue(cmd.BatteryDrain);
            else
                sendStatusChanged(DeviceStatus.Started);
        }
        public event Action<double> NewBatteryDrainValue;

        /// <summary>
        /// Values arrive through NewEINValue with two numbers each, as the command interprets data
        /// replies.
        /// </summary>
        public void StartEINMeasurement(int averageTimeMilliSec)
        {
            ExecuteCommand(new StartEquivalentInputNoiseCommand(averageTimeMilliSec, NewEINValue));
            sendStatusChanged(DeviceStatus.Started);
        }
        public event Action<double, double> NewEINValue;

        /// <summary>
        /// Levels and frequency are all truncated to whole numbers before being sent.
        /// </summary>
        public void StartAttackReleaseMeasurement(double lowLevel, double highLevel, double frequency)
        {
            StartAttackReleaseMeasurementCommand cmd = new StartAttackReleaseMeasurementCommand((int)frequency, (int)lowLevel, (int)highLevel, NewAttackValue, NewReleaseValue);
            ExecuteCommand(cmd);
            sendStatusChanged(DeviceStatus.Started);
        }
        public event Action<double> NewAttackValue;
        public event Action<double> NewReleaseValue;
        #endregion

        #region battery simulator

        public event Action<Battery> BatterySimulatorChanged;

        /// <summary>
        /// Static, so all instances share the battery simulator value, which is updated by
        /// connection setup and by device events.
        /// </summary>
        private static Battery currentBattery = Battery.ZA675;
        public Battery BatterySimulator { get { return currentBattery; } }
        #endregion

        #region Calibration 

        private static DateTime? dateOfRefMicCalibrationCache = null;
        /// <summary>
        /// Read once from the device and cached until ClearCachedData; a date that does not parse
        /// is returned as DateTime.MinValue.
        /// </summary>
        public DateTime DateOfRefMicCalibration
        {
            get
            {
                if (dateOfRefMicCalibrationCache.HasValue)
                    return dateOfRefMicCalibrationCache.Value;

                GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(HitBoxMicrophone.ReferenceMic, CalibrationDetail.Date);
                ExecuteCommand(command);
                DateTime result;
                if (!TimeSpanUtil.TryParse(command.Data, out result))
                {
                    OdsTrace.Instance.WriteWarning("DateOfRefMicCalibration getter says: I could not parse this string: " + command.Data);
                    result = DateTime.MinValue;
                    dateOfRefMicCalibrationCache = null;
                }
                dateOfRefMicCalibrationCache = result;
                return result;
            }
            // Writes the date to the device first and updates the cache only if the command did
            // not throw.
            set
            {
                string val = TimeSpanUtil.DateTimeToString(value);
                ExecuteCommand(new SaveFrequencyCalibrationDetailsCommand(HitBoxMicrophone.ReferenceMic, CalibrationDetail.Date, val));
                dateOfRefMicCalibrationCache = value;
            }
        }

        private static DateTime? dateOfCouplerMicCalibrationCache = null;
        /// <summary>
        /// Same caching and parsing as DateOfRefMicCalibration, for the coupler microphone.
        /// </summary>
        public DateTime DateOfCouplerMicCalibration
        {
            get
            {
                if (dateOfCouplerMicCalibrationCache.HasValue)
                    return dateOfCouplerMicCalibrationCache.Value;

                GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(HitBoxMicrophone.CouplerMic, CalibrationDetail.Date);
                ExecuteCommand(command);
                DateTime result;
                if (!TimeSpanUtil.TryParse(command.Data, out result))
                {
                    OdsTrace.Instance.WriteWarning("DateOfCouplerMicCalibration getter says: I could not parse this string: " + command.Data);
                    result = DateTime.MinValue;
                    dateOfCouplerMicCalibrationCache = null;
                }
                dateOfCouplerMicCalibrationCache = result;
                return result;
            }
            set
            {
                string val = TimeSpanUtil.DateTimeToString(value);
                SaveFrequencyCalibrationDetailsCommand cmd = new SaveFrequencyCalibrationDetailsCommand(HitBoxMicrophone.CouplerMic, CalibrationDetail.Date, val);
                ExecuteCommand(cmd);
                dateOfCouplerMicCalibrationCache = value;
            }
        }

        /// <summary>
        /// Not cached, so each read and write is one device round trip.
        /// </summary>
        public string IdentityOfRefMicCalibTechnician
        {
            get
            {
                GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(HitBoxMicrophone.ReferenceMic, CalibrationDetail.User);
                ExecuteCommand(command);
                return command.Data;
            }
            set
            {
                SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(HitBoxMicrophone.ReferenceMic, CalibrationDetail.User, value);
                ExecuteCommand(command);
            }
        }
        public string IdentityOfCouplerMicCalibTechnician
        {
            get
            {
                GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(HitBoxMicrophone.CouplerMic, CalibrationDetail.User);
                ExecuteCommand(command);
                return command.Data;
            }
            set
            {
                SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(HitBoxMicrophone.CouplerMic, CalibrationDetail.User, value);
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Reads a free-text detail per microphone straight from the device; the Set and Get pairs
        /// below work the same way for other detail kinds.
        /// </summary>
        public string GetPeNote(HitBoxMicrophone mic)
        {
            GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(mic, CalibrationDetail.PeNote);
            ExecuteCommand(command);
            return command.Data;
        }

        public void SetPeNote(HitBoxMicrophone mic, string note)
        {
            SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(mic, CalibrationDetail.PeNote, note);
            ExecuteCommand(command);
        }

        public string GetProdSwVersion(HitBoxMicrophone mic)
        {
            GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(mic, CalibrationDetail.SwVersion);
            ExecuteCommand(command);
            return command.Data;
        }

        public void SetProdSwVersion(HitBoxMicrophone mic, string productionSwVersion)
        {
            SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(mic, CalibrationDetail.SwVersion, productionSwVersion);
            ExecuteCommand(command);
        }

        public string GetProdSwAgileNumber(HitBoxMicrophone mic)
        {
            GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(mic,CalibrationDetail.RegistrationNumber);
            ExecuteCommand(command);
            return command.Data;
        }

        public void SetProdSwAgileNumber(HitBoxMicrophone mic, string agileNumber)
        {
            SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(mic, CalibrationDetail.RegistrationNumber, agileNumber);
            ExecuteCommand(command);
        }

        /// <summary>
        /// Returns -1 when the stored text is not a whole number.
        /// </summary>
        public long GetMicSerialNumber(HitBoxMicrophone microphone)
        {
            GetFrequencyCalibrationDetailsCommand command = new GetFrequencyCalibrationDetailsCommand(microphone, CalibrationDetail.MicSerialNumber);
            ExecuteCommand(command);
            long res;
            if (!long.TryParse(command.Data, out res))
            {
                OdsTrace.Instance.WriteWarning("Invalid microphone serial number");
                return -1;
            }

            return res;
        }

        public void SetMicSerialNumber(HitBoxMicrophone microphone, long serialNumber)
        {
            SaveFrequencyCalibrationDetailsCommand command = new SaveFrequencyCalibrationDetailsCommand(microphone, CalibrationDetail.MicSerialNumber, serialNumber.ToString());
            ExecuteCommand(command);
        }

        /// <summary>
        /// Nominal gain in dB for each gain step, used until device calibration values replace
        /// them; an unknown step throws.
        /// </summary>
        private static double dummyGainStepTodB(MicrophoneGainStep gainstep)
        {
            switch (gainstep)
            {
                case MicrophoneGainStep.Plus0dB: return 0;
                case MicrophoneGainStep.Plus18dB: return 18;
                case MicrophoneGainStep.Plus36dB: return 36;
                case MicrophoneGainStep.Plus54dB: return 54;
                case MicrophoneGainStep.Minus18dB: return -18;
                default: throw new ArgumentException("Unknown MicrophoneGainStep: " + gainstep.ToString());
            }
        }

        /// <summary>
        /// Allocates empty caches: zeroed frequency and level arrays per microphone, sized to the
        /// calibration frequency table, and nominal ADC gains for every microphone and gain step.
        /// </summary>
        private void EnsureMicFreqCals()
        {
            if (micFreqCals == null)
            {
                micFreqCals = new Dictionary<HitBoxMicrophone, Tuple<double[], double[]>>
                {
                    {HitBoxMicrophone.ReferenceMic, new Tuple<double[], double[]>(new double[Constants.CalibrationFrequencies.Length], new double[Constants.CalibrationFrequencies.Length])},
                    {HitBoxMicrophone.CouplerMic, new Tuple<double[], double[]>(new double[Constants.CalibrationFrequencies.Length], new double[Constants.CalibrationFrequencies.Length])}
                };
            }
            if (micAdcGains == null)
            {
                micAdcGains = new Dictionary<HitBoxMicrophone, Dictionary<MicrophoneGainStep, double>>();
                Array micArray = Enum.GetValues(typeof(HitBoxMicrophone));
                Array gainArray = Enum.GetValues(typeof(MicrophoneGainStep));
                foreach (HitBoxMicrophone mic in micArray)
                {
                    micAdcGains.Add(mic, new Dictionary<MicrophoneGainStep, double>());
                    // use dummy values as a default
                    foreach (MicrophoneGainStep step in gainArray)
                    {
                        micAdcGains[mic].Add(step, dummyGainStepTodB(step));
                    }
                }
            }
        }

        /// <summary>
        /// On first use, allocates the caches and loads frequency response and ADC gains from the
        /// device for every microphone; later reads return the cache until ClearCachedData.
        /// </summary>
        private Dictionary<HitBoxMicrophone, Tuple<double[], double[]>> MicFreqCals
        {
            get
            {
                if (micFreqCals == null)
                {
                    EnsureMicFreqCals();
                    Array micArray = Enum.GetValues(typeof(HitBoxMicrophone));
                    foreach (HitBoxMicrophone mic in micArray)
                    {
                        GetMicFreqCalibrationFromDevice(mic);
                        GetAdcGains(mic);
                    }
                }
                return micFreqCals;
            }
        }

        /// <summary>
        /// One device round trip per calibration frequency; the device gives offsets in hundredths
        /// of a dB, so 125 becomes 1.25.
        /// </summary>
        private void GetMicFreqCalibrationFromDevice(HitBoxMicrophone mic)
        {
            EnsureMicFreqCals();
            for (int i = 0; i < Constants.CalibrationFrequencies.Length; i++)
            {
                int frq = Constants.CalibrationFrequencies[i];
                GetFrequencyCalibrationDataCommand command = new GetFrequencyCalibrationDataCommand(mic, frq);
                ExecuteCommand(command);
                micFreqCals[mic].Item1[i] = frq;
                micFreqCals[mic].Item2[i] = command.Offset / 100.0;
            }
        }

        /// <summary>
        /// Reads device ADC gains for the four positive steps, plus Minus18dB for the coupler
        /// microphone only; the reference microphone keeps the nominal -18 for that step.
        /// </summary>
        private void GetAdcGains(HitBoxMicrophone mic)
        {
            List<MicrophoneGainStep> steps = new List<MicrophoneGainStep>
            {
                MicrophoneGainStep.Plus0dB, MicrophoneGainStep.Plus18dB, MicrophoneGainStep.Plus36dB, MicrophoneGainStep.Plus54dB
            };
            if (mic == HitBoxMicrophone.CouplerMic)
                steps.Add(MicrophoneGainStep.Minus18dB);
            foreach (MicrophoneGainStep step in steps)
            {
                GetAdcCalibrationData cmd = new GetAdcCalibrationData(mic, step);
                ExecuteCommand(cmd);
                double gain = cmd.Offset / 100.0;
                // A device value is kept only within 5 dB of the stored value, so NaN and
                // infinity, which fail the comparison, keep the nominal; e.g. 1830 gives 18.3 and
                // replaces 18, while 2500 gives 25 and is logged and ignored.
                if (Math.Abs(micAdcGains[mic][step] - gain) < 5.0) // Ignore infinte/nan
                    micAdcGains[mic][step] = gain;
                else
                    logError("Using dummy calibration value for ADC gain mic = " + mic.ToString() + " gainstep = " + step.ToString());
            }
        }

        /// <summary>
        /// Re-reads the device first, then returns copies so callers cannot change the cache.
        /// </summary>
        public void GetMicFreqCalibration(HitBoxMicrophone mic, out double[] frequencies, out double[] levels)
        {
            GetMicFreqCalibrationFromDevice(mic);
            Tuple<double[], double[]> res = MicFreqCals[mic];
            frequencies = (double[])res.Item1.Clone();
            levels = (double[])res.Item2.Clone();
        }

        /// <summary>
        /// Every input frequency, truncated to whole hertz, must be in the calibration table;
        /// inputs are then matched in table order, each match updating the cache and writing to the
        /// device.
        /// </summary>
        public void SetMicFreqCalibration(HitBoxMicrophone mic, double[] frequencies, double[] levels)
        {
            EnsureMicFreqCals();
            for (int i = 0; i < frequencies.Length; i++)
                if (!Constants.CalibrationFrequencies.Contains((int)frequencies[i]))
                    throw new Exception("Unsupported frequency: " + frequencies[i] + "Hz");
            // Example: if the table held 125, 250 and 500 and the input held 250 and 500, the walk
            // matches at the second and third entries and stops once both are written.
            int res_idx = 0;
            for (int i = 0; i < Constants.CalibrationFrequencies.Length; i++)
            {
                int frq = Constants.CalibrationFrequencies[i];
                if (frq == frequencies[res_idx])
                {
                    micFreqCals[mic].Item1[i] = frq;
                    micFreqCals[mic].Item2[i] = levels[res_idx];

                    SaveFrequencyCalibrationDataCommand cmd = new SaveFrequencyCalibrationDataCommand(mic, frq, levels[res_idx]);
                    ExecuteCommand(cmd);

                    res_idx++;
                    if (res_idx == frequencies.Length)
                        break;
                }
            }
        }

        /// <summary>
        /// Offsets at 1 kHz per microphone in dB, read from the device once and shared by all
        /// instances until ClearCachedData.
        /// </summary>
        private static Dictionary<HitBoxMicrophone, double> mic1kHzOffsets = null;

        /// <summary>
        /// Reads both offsets from the device in hundredths of a dB, e.g. -340 becomes -3.4, and
        /// caches them together.
        /// </summary>
        private void EnsureMic1kHzOffsets()
        {
            if (mic1kHzOffsets == null)
            {
                GetOffsetCalibrationData cmd = new GetOffsetCalibrationData(HitBoxMicrophone.ReferenceMic);
                ExecuteCommand(cmd);
                double refOffset = cmd.Offset / 100.0;
                cmd = new GetOffsetCalibrationData(HitBoxMicrophone.CouplerMic);
                ExecuteCommand(cmd);
                double coupOffset = cmd.Offset / 100.0;
                mic1kHzOffsets = new Dictionary<HitBoxMicrophone, double>
                {
                    {HitBoxMicrophone.ReferenceMic, refOffset},
                    {HitBoxMicrophone.CouplerMic, coupOffset}
                };
            }
        }

        private Dictionary<HitBoxMicrophone, double> Mic1kHzOffsets
        {
            get
            {
                if (mic1kHzOffsets == null)
                    EnsureMic1kHzOffsets();
                return mic1kHzOffsets;
            }
        }

        /// <summary>
        /// Loads the cache first so the other microphone's entry exists, then updates the value and
        /// saves it to the device.
        /// </summary>
        public void SetMic1kHzOffset(HitBoxMicrophone mic, double offsetAt1kHz)
        {
            EnsureMic1kHzOffsets();
            mic1kHzOffsets[mic] = offsetAt1kHz;
            SaveOffsetCalibrationDataCommand cmd = new SaveOffsetCalibrationDataCommand(mic, offsetAt1kHz);
            ExecuteCommand(cmd);
        }

        public double GetMic1kHzOffset(HitBoxMicrophone mic)
        {
            return Mic1kHzOffsets[mic];
        }

        /// <summary>
        /// This function includes all calibration that needs to be performed once for a given microphone+gain.
        /// There are two parts that cannot be included.
        /// 1) The hearing aids part of the calibration must be included when interfacing to the sound_card_lib lib.
        /// 2) The temperature dependent part of the calibration must be included when interfacing to the sound_card_lib lib.
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns>Item1 = Measured at microphone [dB SPL]; Item2 = Dsp calibration [dB]</returns>
        public Tuple<double, double> MicCalibration_dB(double frequency)
        {
            // Loads both caches before calling the callback that the FFT analyzer also uses.
            EnsureMic1kHzOffsets();
            EnsureMicFreqCals();
            return micCalibrationCallback(frequency);
        }

        /// <summary>
        /// Calibration per frequency for the reference microphone and then the coupler microphone,
        /// in that order, using the gain steps currently set; the analyzer gets it again after each
        /// gain change.
        /// </summary>
        private Tuple<double, double> micCalibrationCallback(double frequency)
        {
            double refadc = micAdcGains[HitBoxMicrophone.ReferenceMic][refMicGainStep];
            double coupadc = micAdcGains[HitBoxMicrophone.CouplerMic][coupMicGainStep];

            double reffreqres = DspLib.LinearInterpolation(MicFreqCals[HitBoxMicrophone.ReferenceMic], frequency);
            double coupfreqres = DspLib.LinearInterpolation(MicFreqCals[HitBoxMicrophone.CouplerMic], frequency);

            // Example: a frequency response of 0.5 dB, a 1 kHz offset of 1.2 dB and an ADC gain of
            // 18 dB give -0.5 - 1.2 - 18 + 93.979..., about 74.28 dB.
            double refCal = -reffreqres - Mic1kHzOffsets[HitBoxMicrophone.ReferenceMic] - refadc + 93.97940008672037;
            double coupCal = -coupfreqres - Mic1kHzOffsets[HitBoxMicrophone.CouplerMic] - coupadc + 93.97940008672037;

            return new Tuple<double, double>(refCal, coupCal);
        }


        #endregion

        #region Soundcard mode
        /// <summary>
        /// Static values shared by all instances, set during connection setup and reset on
        /// disconnect; "0.0.0" marks a version that was not read.
        /// </summary>
        private static string firmwareVersion = "0.0.0";
        public string FirmwareVersion { get { return firmwareVersion; } }
        public int HardwareVersion { get { return hardwareVersion; } }
        /// <summary>
        /// Asks the device each time and returns its text, while the static serialnumber is only
        /// refreshed on connect.
        /// </summary>
        public string SerialNumber 
        { 
            get 
            {
                GetSerialNumberCommand cmd = new GetSerialNumberCommand();
                ExecuteCommand(cmd);
                return cmd.SerialNumber;
            }
        }

        private static long serialnumber = 0;
        /// <summary>
        /// Plays silence on the render device at 48000 samples per second while in sound card mode;
        /// any earlier stream is stopped first, and a missing device throws.
        /// </summary>
        private void StartSilenceStream()
        {
            logVerbose("StartSilenceStream()");
            StopSilenceStream();
            SoundUtility.DSDevice AC_Out = SoundUtility.DSDev.GetRenderDevice(SoundCardFriendlyName, SoundCardUsbId);
            if (AC_Out == null)
            {
                logError("Render soundcard is not present");
                throw new Exception("Render soundcard is not present: AURICAL HIT");
            }
            silenceOutputGraph = new SignalOutputGraph(AC_Out, 48000, new MixerPreferences());
            silenceOutputGraph.SetSignalWaveType(SignalWaveType.Silence);
            silenceOutputGraph.Run();
        }

        private void StopSilenceStream()
        {
            if (silenceOutputGraph != null)
            {
                logVerbose("StopSilenceStream()");
                silenceOutputGraph.DisposeSynced();
                silenceOutputGraph = null;
            }
        }

        /// <summary>
        /// Current gain steps, static and shared; micCalibrationCallback reads them, so the
        /// analyzer calibration must be set again after either changes.
        /// </summary>
        private static MicrophoneGainStep coupMicGainStep = MicrophoneGainStep.Plus18dB;
        private static MicrophoneGainStep refMicGainStep = MicrophoneGainStep.Plus18dB;

        /// <summary>
        /// Only records the step; sending it to the device is the caller's job, as
        /// analyzer_fftAction does after each change.
        /// </summary>
        public void SetCouplerGainStep(MicrophoneGainStep gainStep)
        {
            logVerbose("SetCouplerGainStep( " + gainStep.ToString() + " )");
            coupMicGainStep = gainStep;
        }

        /// <summary>
        /// Guards EnterSoundcardUsage and ExitSoundcardUsage so each runs its commands only when
        /// the mode actually changes.
        /// </summary>
        bool inSoundCardMode = false;


        /// <summary>
        /// Loads calibration, starts the silence stream and sends the sound card mode and gain
        /// commands; the flag is set last, so if a step throws a later call repeats the whole
        /// sequence.
        /// </summary>
        public void EnterSoundcardUsage(bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep, MicrophoneGainStep setRefMicGainStep = MicrophoneGainStep.Plus18dB)
        {
            if (inSoundCardMode) return;
            logVerbose("EnterSoundcardUsage");
            
            var res = MicFreqCals; // Trigger loading of cached values
            EnsureMic1kHzOffsets();
            StartSilenceStream();
            coupMicGainStepAutoAdjust = autoAdjustCouplerGain;
            if (initialCouplerGainStep.HasValue)
                SetCouplerGainStep(initialCouplerGainStep.Value);
            // The reference microphone is not given the Minus18dB step; a request for it is turned
            // into Plus0dB.
            if (setRefMicGainStep == MicrophoneGainStep.Minus18dB)
                setRefMicGainStep = MicrophoneGainStep.Plus0dB;
            refMicGainStep = setRefMicGainStep;

            // Sets GPIO 12 to 1 before the box enters sound card mode.
            ExecuteCommand(new SetGPIOCommand(12, 1));

            ExecuteCommand(new SoundCardModeCommand(SoundCardMode.OnIgnoreCalibration));
            ExecuteCommand(new SetMicrophoneGainCommand(HitBoxMicrophone.CouplerMic, coupMicGainStep));
            ExecuteCommand(new SetMicrophoneGainCommand(HitBoxMicrophone.ReferenceMic, refMicGainStep));
            inSoundCardMode = true;
        }

        /// <summary>
        /// Sends the mode-off command, then stops the silence stream.
        /// </summary>
        public void ExitSoundcardUsage()
        {
            if (!inSoundCardMode) return;
            logVerbose("ExitSoundcardUsage");
            ExecuteCommand(new SoundCardModeCommand(SoundCardMode.Off));
            StopSilenceStream();
            inSoundCardMode = false;
        }

        #endregion

        #region FFT sound card

        PcmInputGraph pcmInputGraph = null;
        /// <summary>
        /// Builds a fresh capture graph at 48000 samples per second, enters sound card mode and
        /// only then installs the calibration callback, which needs the tables loaded on the way
        /// in.
        /// </summary>
        private void setupPcmInputGraph(double windowLengthRequest_ms, DspLib.TimeWindowType windowType, bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep)
        {
            if (pcmInputGraph != null)
            {
                pcmInputGraph.DisposeSynced();
                pcmInputGraph = null;
            }

            SoundUtility.DSDevice AC_In = SoundUtility.DSDev.GetCaptureDevice(SoundCardFriendlyName, SoundCardUsbId);
            if (AC_In == null)
            {
                logError("Capture soundcard is not present: AURICAL HIT");
                throw new Exception("Capture soundcard is not present: AURICAL HIT");
            }

            // Rounds the requested window to whole samples, e.g. 170 ms gives 8160 samples and
            // 21.3 ms gives 1022.
            int samplesPerWindow = (int)(windowLengthRequest_ms * 48000 / 1000 + 0.5);

            pcmInputGraph = new PcmInputGraph(AC_In, 48000, samplesPerWindow, windowType, 2400);
            // 9600 samples at 48000 per second is the first 200 ms of capture.
            pcmInputGraph.Analyzer.NumberOfSamplesToIgnore = 9600; // Ignore DC transient from sound card chip
            pcmInputGraph.Analyzer.SetCalibration(null);

            analyzer_fftActionIgnoreDataCount = 0;
            analyzer_fftActionCounter = 0;
            EnterSoundcardUsage(autoAdjustCouplerGain, initialCouplerGainStep);

            pcmInputGraph.Analyzer.SetCalibration(micCalibrationCallback);
        }

       
        /// <summary>
        /// Starts continuous FFT capture, with spectra delivered through NewFftSpectrum by
        /// analyzer_fftAction; it returns after reporting Failed if the device is not connected.
        /// </summary>
        public void StartFftSpectra(double windowLengthRequest_ms, DspLib.TimeWindowType windowType, bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep)
        {
            if (!checkConnection("StartFftSpectra"))
                return;

            // Unlike the output methods, this marshals only when a context was captured; otherwise
            // it runs on the calling thread.
            if (SynchronizationContext.Current == null && synchronizationContext != null)
            {
                FftSpectraParams obj = new FftSpectraParams()
                {
                    WindowLengthRequest = windowLengthRequest_ms,
                    WindowType = windowType,
                    AutoAdjustCouplerGain = autoAdjustCouplerGain,
                    InitialCouplerGainStep = initialCouplerGainStep
                };
                synchronizationContext.Send(StartFftSpectraObj, obj);
                return;
            }

            logVerbose("StartFftSpectra( " + windowLengthRequest_ms.ToString("F2") + "ms; " + windowType.ToString() + "; autogain = " + autoAdjustCouplerGain + "; " + (initialCouplerGainStep.HasValue ? initialCouplerGainStep.ToString() : "") + " )");
            setupPcmInputGraph(windowLengthRequest_ms, windowType, autoAdjustCouplerGain, initialCouplerGainStep);
            pcmInputGraph.Analyzer.FftEvent += analyzer_fftAction;
            pcmInputGraph.Run();

            isMeasurementOngoing = true;
            sendStatusChanged(DeviceStatus.Started);
        }

        /// <summary>
        /// Carries the StartFftSpectra arguments across synchronizationContext.Send.
        /// </summary>
        class FftSpectraParams
        {
            public double WindowLengthRequest;
            public DspLib.TimeWindowType WindowType;
            public bool AutoAdjustCouplerGain;
            public MicrophoneGainStep? InitialCouplerGainStep;
        }

        private void StartFftSpectraObj(object argObj)
        {
            FftSpectraParams obj = argObj as FftSpectraParams;
            StartFftSpectra(obj.WindowLengthRequest, obj.WindowType, obj.AutoAdjustCouplerGain, obj.InitialCouplerGainStep);
        }

        /// <summary>
        /// Window length in ms, e.g. 8160 samples at 48000 per second gives 170 ms; it needs a
        /// running capture graph.
        /// </summary>
        public double FftSpectraWindowLength { get { return pcmInputGraph.Analyzer.TimeWindowLengthSamples * 1000.0 / pcmInputGraph.Samplerate; } }
        public double FftSpectraPerSec { get { return pcmInputGraph.Analyzer.SpectraPerSec; } }
        
        /// <summary>
        /// Unhooks and disposes the capture graph, leaves sound card mode and reports Done; it
        /// returns without doing anything when nothing is capturing.
        /// </summary>
        public void StopFftSpectra()
        {
            if (pcmInputGraph == null)
                return;
            logVerbose("StopFftSpectra Begin");
            pcmInputGraph.Stop();
            pcmInputGraph.Analyzer.FftEvent -= analyzer_fftAction;
            pcmInputGraph.DisposeSynced();
            pcmInputGraph = null;
            ExitSoundcardUsage();
            sendStatusChanged(DeviceStatus.Done);
            logVerbose("StopFftSpectra End");
        }

        /// <summary>
        /// Counter only used to number trace lines; the second field counts spectra still to skip
        /// after a gain change.
        /// </summary>
        int analyzer_fftActionCounter = 0;
        int analyzer_fftActionIgnoreDataCount = 0;
        /// <summary>
        /// Passes each spectrum on, and with auto gain adjusts the coupler gain step: down on
        /// clipping, up when the coupler is far too quiet, then skips about 200 ms of spectra while
        /// the new gain settles.
        /// </summary>
        private void analyzer_fftAction(FftData fftData)
        {
            analyzer_fftActionCounter++;
            string logPrefixText = "analyzer_fftAction(" + analyzer_fftActionCounter.ToString() + ") ";

            if (!coupMicGainStepAutoAdjust)
            {
                HandleNewFftSpectrum(fftData);
                return;
            }

            if (analyzer_fftActionIgnoreDataCount == 0)
            {
                if (fftData.ClipWarningCh2)
                {
                    logVerbose(logPrefixText + " CH2 coupler clipped");
                    // Clipping lowers the step: Plus0dB goes to Minus18dB, and any positive step
                    // drops straight to Plus0dB; at Minus18dB it stays, though the command is
                    // still re-sent.
                    switch (coupMicGainStep)
                    {
                        case MicrophoneGainStep.Plus0dB:
                            SetCouplerGainStep(MicrophoneGainStep.Minus18dB);
                            break;
                        case MicrophoneGainStep.Plus18dB:
                        case MicrophoneGainStep.Plus36dB:
                        case MicrophoneGainStep.Plus54dB:
                            SetCouplerGainStep(MicrophoneGainStep.Plus0dB);
                            break;
                        case MicrophoneGainStep.Minus18dB:
                            break;
                    }
                    ExecuteCommand(new SetMicrophoneGainCommand(HitBoxMicrophone.CouplerMic, coupMicGainStep));
                    pcmInputGraph.Analyzer.SetCalibration(micCalibrationCallback);
                    // Example: at 10 spectra per second, the next 2 spectra are skipped.
                    analyzer_fftActionIgnoreDataCount = (int)(pcmInputGraph.Analyzer.SpectraPerSec * 0.2);
                }
                else
                {
                    if (fftData.MaxPcmAmplitudeCh1.HasValue && fftData.MaxPcmAmplitudeCh2.HasValue)
                    {
                        double ch1db = DspLib.AbsTodB(fftData.MaxPcmAmplitudeCh1.Value, Double.MinValue);
                        double ch2db = DspLib.AbsTodB(fftData.MaxPcmAmplitudeCh2.Value, Double.MinValue);
                        // Raises the gain only when the reference channel is above -50 dB, the
                        // coupler is below -60 dB and more than 40 dB under it, and the step is
                        // Plus0dB or Minus18dB; e.g. -30 and -75 dB qualify.
                        if (ch1db > -50 && ch2db - ch1db < -40 && ch2db < -60)
                        {
                            switch (coupMicGainStep)
                            {
                                case MicrophoneGainStep.Plus0dB:
                                case MicrophoneGainStep.Minus18dB:
                                    logVerbose(logPrefixText + " CH2 to low, pcm ref [dB] = " + ch1db.ToString("F2") + " vs. pcm coupler [dB] = " + ch2db.ToString("F2"));
                                    SetCouplerGainStep(MicrophoneGainStep.Plus18dB);
                                    ExecuteCommand(new SetMicrophoneGainCommand(HitBoxMicrophone.CouplerMic, coupMicGainStep));
                                    pcmInputGraph.Analyzer.SetCalibration(micCalibrationCallback);
                                    analyzer_fftActionIgnoreDataCount = (int)(pcmInputGraph.Analyzer.SpectraPerSec * 0.2);
                                    break;
                            }
                        }
                    }
                }
                // The spectrum that triggered a change is still passed on; only the following
                // skipped ones are held back.
                HandleNewFftSpectrum(fftData);   
            }
            else
            {
                logVerbose(logPrefixText + " ignorring spectrum");
                analyzer_fftActionIgnoreDataCount--;
            }
        }

        public event Action<FftData> NewFftSpectrum;
        /// <summary>
        /// Does nothing without subscribers, so trace dumps only happen while someone listens.
        /// </summary>
        private void HandleNewFftSpectrum(FftData fftData)
        {
            if (NewFftSpectrum == null)
                return;
            if (_logFftData && fftData != null)
            {
                OdsTrace.Instance.WriteVerbose(fftData.GetMegaDebugString());
                OdsTrace.Instance.WriteVerbose(fftData.GetMegaDebugStringCh2());
            }
            NewFftSpectrum(fftData);
        }


        /// <summary>
        /// Unpacks transducer, frequency and level for StartOutputTone when it runs through the
        /// synchronization context.
        /// </summary>
        private void StartOutputToneObj(object arg)
        {
            object[] kvp = arg as object[];
            HitBoxTransducer transducer = (HitBoxTransducer)kvp[0];
            double frequency = (double)kvp[1];
            double level_dBFS = (double)kvp[2];
            StartOutputTone(transducer,frequency,level_dBFS);
        }


        /// <summary>
        /// Plays a sine on the render device: front speaker on the left channel, back speaker on
        /// the right; for any other transducer no amplitude is set here.
        /// </summary>
        public void StartOutputTone(HitBoxTransducer transducer, double frequency, double level_dBFS)
        {

            if (SynchronizationContext.Current == null)
            {
                object[] kvp = new object[] { transducer, frequency, level_dBFS };
                synchronizationContext.Send(StartOutputToneObj, kvp);
                return;
            }

            // Stops existing output before checking the connection, so output ends even when the
            // device is gone.
            StopOutput();

            if (!checkConnection("StartOutputTone"))
                return;

            SoundUtility.DSDevice AC_Out = SoundUtility.DSDev.GetRenderDevice(SoundCardFriendlyName, SoundCardUsbId);
            if (AC_Out == null)
            {
                logError("Render soundcard is not present");
                throw new Exception("Render soundcard is not present: AURICAL HIT");
            }

            signalOutputGraph = new SignalOutputGraph(AC_Out, 48000, new MixerPreferences());
            var levels = DspLib.dBToAbs(level_dBFS);
            if (transducer == HitBoxTransducer.FrontSpeaker)
                signalOutputGraph.SetAmplitude(levels, 0);
            if (transducer == HitBoxTransducer.BackSpeaker)
                signalOutputGraph.SetAmplitude(0, levels);
            signalOutputGraph.SetSignalWaveType(SignalWaveType.Sinus);
            signalOutputGraph.SetFrequency((int) frequency);
            signalOutputGraph.Run();

        }

        /// <summary>
        /// Splits a level over the left and right channels: front only left, back only right, any
        /// other transducer on both.
        /// </summary>
        private Tuple<double, double> getSoundcardLevels(double level, HitBoxTransducer transducer)
        {
            if (transducer == HitBoxTransducer.FrontSpeaker)
                return new Tuple<double, double>(level, 0);
            if (transducer == HitBoxTransducer.BackSpeaker)
                return new Tuple<double, double>(0, level);
            return new Tuple<double, double>(level, level);
        }

        /// <summary>
        /// At most one of each exists; StopOutput disposes both, and StartOutput reuses an existing
        /// file player.
        /// </summary>
        SignalOutputGraph signalOutputGraph = null;
        EqFilePlayer eqFilePlayer = null;

        /// <summary>
        /// Unpacks the StartOutput arguments passed through the synchronization context.
        /// </summary>
        private void StartOutputObj(object arg)
        {
            object[] kvp = arg as object[];
            HitBoxTransducer transducer = (HitBoxTransducer)kvp[0];
            double level_dBFS = (double)kvp[1];
            string filePath = (string)kvp[2];
            double[] eqLevels161 = (double[])kvp[3];
            StartOutput(transducer, level_dBFS, filePath, eqLevels161);
        }

        /// <summary>
        /// Plays a file through an equalizing FIR filter built from 161 band levels; a null level
        /// array means flat, 0 dB in every band.
        /// </summary>
        public void StartOutput(HitBoxTransducer transducer, double level_dBFS, string filePath, double[] eqLevels161)
        {

            if (SynchronizationContext.Current == null)
            {
                object[] kvp = new object[] { transducer, level_dBFS, filePath, eqLevels161 };
                synchronizationContext.Send(StartOutputObj, kvp);
                return;
            }

            if (!checkConnection("StartOutput"))
                return;

            // A player that already exists is reused, so a different filePath only takes effect
            // after StopOutput.
            if (eqFilePlayer == null)
            {
                SoundUtility.DSDevice AC_Out = SoundUtility.DSDev.GetRenderDevice(SoundCardFriendlyName, SoundCardUsbId);
                if (AC_Out == null)
                {
                    logError("Render soundcard is not present: AURICAL HIT");
                    sendErrorStatus(new Exception("Render soundcard is not present: AURICAL HIT"));
                    return;
                }
                eqFilePlayer = new EqFilePlayer(AC_Out, filePath, 44100, 1024, null);
            }

            eqFilePlayer.FirFilterControl.SetOutputVolumes(getSoundcardLevels(DspLib.dBToAbs(level_dBFS), transducer));
            eqFilePlayer.FirFilterControl.SetMonoOutput(true);

            if (eqLevels161 == null)
                eqLevels161 = new double[161];

            // Builds 165 response points: the 161 band levels plus anchors at 10 and 90 Hz below
            // and 11000 and 15000 Hz above; e.g. a first band of -3 dB gives -103 at 10 Hz and -3
            // at 90 Hz.
            double[] freqs = new double[165];
            double[] levels = new double[165];
            freqs[0] = 10; levels[0] = eqLevels161[0] - 100;
            freqs[1] = 90; levels[1] = eqLevels161[0];
            freqs[163] = 11000; levels[163] = eqLevels161[160];
            freqs[164] = 15000; levels[164] = eqLevels161[160] - 100;
            for (int n = 0; n < 161; n++)
            {
                freqs[n + 2] = DspLib.IsoR80Fm_161[n]; levels[n + 2] = eqLevels161[n];
            }

            eqFilePlayer.FirFilterControl.SetFreqRespInterpolatedBoth(freqs, levels, true, DspLib.TimeWindowType.Hanning);
            eqFilePlayer.Run();
        }

        /// <summary>
        /// Disposes both output objects and clears their fields, so the next StartOutput builds a
        /// new file player.
        /// </summary>
        public void StopOutput()
        {
            if (eqFilePlayer != null)
            {
                eqFilePlayer.DisposeSynced();
                eqFilePlayer = null;
            }
            if (signalOutputGraph != null)
            {
                signalOutputGraph.DisposeSynced();
                signalOutputGraph = null;
            }
        }
        #endregion

        #region IAuricalHitSoundCard Members

        /// <summary>
        /// Explicit interface members hand out the static sound card constants, so users of the
        /// interface find the same devices and channels.
        /// </summary>
        string IAuricalHitSoundCard.SoundCardFriendlyName
        {
            get { return AuricalHitDevice.SoundCardFriendlyName; }
        }

        SoundUtility.USB_ID IAuricalHitSoundCard.SoundCardUsbId
        {
            get { return AuricalHitDevice.SoundCardUsbId; }
        }

        int IAuricalHitSoundCard.SoundCardRefMicChannel
        {
            get { return AuricalHitDevice.SoundCardRefMicChannel; }
        }

        int IAuricalHitSoundCard.SoundCardCouplerMicChannel
        {
            get { return AuricalHitDevice.SoundCardCouplerMicChannel; }
        }

        SoundUtility.SpeakerChannels IAuricalHitSoundCard.SoundCardFrontSpeakerChannel
        {
            get { return AuricalHitDevice.SoundCardFrontSpeakerChannel; }
        }

        SoundUtility.SpeakerChannels IAuricalHitSoundCard.SoundCardBackSpeakerChannel
        {
            get { return AuricalHitDevice.SoundCardBackSpeakerChannel; }
        }
        /// <summary>
        /// Aborts first and ignores any error from that, so base disposal runs even when the device
        /// no longer answers.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                AbortMeasurement();
            }
            catch
            {
            }
            base.Dispose();
        }
        #endregion

        #region IAuricalHitFirmware Members

        /// <summary>
        /// Upgrades the firmware: announces the size, sends the image in 48-byte packets, waits on
        /// any packet the device answers with CONTINUE, then resets and waits up to about ten
        /// seconds for the device to reconnect, reporting progress from 0 to 100.
        /// </summary>
        public void UpgradeFirmware()
        {
            int current = 0;
            AuricalHitFirmware firmware = new AuricalHitFirmware();
            int total = firmware.DataSize;

            if (UpgradeFirmwareProgressSync != null)
                UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(0, 100, ResourceStrings.DownloadingFirmware));

            commandCompleted.Reset();
            ExecuteCommand(new StartFirmwareUpgradeCommand(total, 0));

            if (UpgradeFirmwareProgressSync != null)
                UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(2, 100, ResourceStrings.DownloadingFirmware));


            // The device gets up to 30 s to confirm the start through commandCompleted.
            if (!ThreadUtil.WaitOneWithDebugRetry(commandCompleted, 30000, "AuricalHitDevice"))
                throw new Exception(ResourceStrings.FailToStartFirmwareUpgrade);

            Thread.Sleep(1000);
            byte[] block;
            do
            {
                // current counts 48 per read even for a short last block, so progress can reach 82
                // at most; e.g. with 96000 bytes, after 48000 bytes it shows 2 + 48000 * 80 /
                // 96000 = 42.
                block = firmware.ReadBytes(48);
                current += 48;

                if (block.Length != 0)
                {
                    SendFirmwareUpgradePacketCommand cmd = new SendFirmwareUpgradePacketCommand(block);
                    ExecuteCommand(cmd);

                    if (UpgradeFirmwareProgressSync != null)
                        UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(2 + current * 80 / total, 100, ResourceStrings.DownloadingFirmware));


                    // A CONTINUE reply means the device is still working on this packet; it is
                    // waited on in one-second slices, up to 120, while progress moves from 82
                    // toward 92.
                    if (cmd.ReplyType == ReplyType.CONTINUE)
                    {
                        commandCompleted.Reset();
                        suppressCompletedEvent = true;
                        int count = 0;
                        while(true)
                        {
                            count++;
                            if (ThreadUtil.WaitOneWithDebugRetry(commandCompleted, 1000, "AuricalHitDevice"))
                                break;
                            if (count == 2 * 60)
                                throw new Exception(ResourceStrings.FailedToRestartDevice);

                            if (UpgradeFirmwareProgressSync != null)
                                UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(82 + 10 * count / 120, 100, ResourceStrings.DownloadingFirmware));
                        }
                    }
                }
            } while (block.Length != 0);

            if (UpgradeFirmwareProgressSync != null)
                UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(92, 100, ResourceStrings.ResettingDevice));

            // The reset command leaves no pending reply, so the waiting state is cleared by hand
            // before disconnecting.
            ExecuteCommand(new ResetDeviceCommand());
            LogWaitingStateChange(waitingState, WaitingState.NotWaiting, 12);
            waitingState = WaitingState.NotWaiting;
            Disconnect();
            // Polls once a second up to ten times for the device to reconnect; progress shows 95
            // to 99 as i / 2 uses integer division.
            for (int i = 0; i < 10 && !Connected; i++)
            {
                if (UpgradeFirmwareProgressSync != null)
                    UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(95 + (i / 2), 100, ResourceStrings.ResettingDevice));
                Thread.Sleep(1000);
            }

            if (UpgradeFirmwareProgressSync != null)
                UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(100, 100, ResourceStrings.Done));

            // Progress reports 100 before this check, so a device that did not return still throws
            // after showing completion.
            if (!Connected)
                throw new Exception(ResourceStrings.FailedToRestartDevice);
        }
        #endregion

        #region IFwUpgradeServiceInterface

        public void DisconnectLocal()
        {
            Disconnect();

        }

        /// <summary>
        /// Always reports success, whatever Connect did.
        /// </summary>
        public bool ConnectLocal()
        {
            Connect();
            return true;
        }

        /// <summary>
        /// Always returns false; this device never reports a low battery.
        /// </summary>
        public bool IsBatteryLow()
        {
            return false;
        }

        /// <summary>
        /// Decides whether the firmware on disk should be installed: it needs a readable and
        /// upgradable device version, a newer disk version, and a disk version that matches the
        /// hardware generation.
        /// </summary>
        public bool FwUpgrNeeded()
        {
            if (!Connected) return false;

            Version hitFw = new Version(FirmwareVersion);
            Version diskFw = new Version(FirmwareVersionOnDisk);
            // "0.0.0" is the value left when reading the version failed, so it is reported as an
            // error instead of being compared.
            if (hitFw == new Version("0.0.0"))
            {
                sendErrorStatus(new Exception("AURICAL HIT firmware read incorrectly to version: " + FirmwareVersion));
                return false;
            }
            if (hitFw < new Version("1.00.0250"))
            {
                sendErrorStatus(new Exception("The AURICAL HIT firmware v" + FirmwareVersion + " cannot be upgraded to v" + FirmwareVersionOnDisk + " using ZalriVio."));
                return false;
            }
            if (diskFw > hitFw)
            {
                // Disk versions 1.0.x with x under 100 go only to hardware version 0, and any
                // other version with major at least 1 only to hardware version 1 or later; e.g.
                // disk 1.00.0300 on hardware 0 is only logged.
                bool updateVersion100 = diskFw.Major == 1 && diskFw.Minor == 0 && diskFw.Build < 100;
                bool updateOther1xx = diskFw.Major >= 1 && !updateVersion100;
                if (updateVersion100 && hardwareVersion == 0)
                    return true;
                if (updateOther1xx && hardwareVersion >= 1)
                    return true;

                OdsTrace.Instance.WriteInfo("FW on disk is newer, but to another HW version");
            }
            return false;
        }

        /// <summary>
        /// Reads the version from the firmware image once per instance and keeps it.
        /// </summary>
        public string FirmwareVersionOnDisk
        {
            get
            {
                if (firmwareVersionOnDisk != null)
                    return firmwareVersionOnDisk;
                else
                    return firmwareVersionOnDisk = new AuricalHitFirmware().Version;
            }
        }
        private string firmwareVersionOnDisk = null;

        public event DisconnectedCommonEventHandler LocalOnDisconnectSync;

        public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

        public event DeviceBatteryLowHandler DeviceBatteryLowSync;
        #endregion

        /// <summary>
        /// Handshake stage of the current command; OnReportReceived routes each reply according to
        /// it.
        /// </summary>
        private enum WaitingState
        {
            NotWaiting,
            WaitingForDeviceToReceiveCommand,
            WaitingForCommandToFinish
        }
    }
}
