/*
 * Drives a USB serial Bluetooth dongle through the FTDI library as an IBtDongle. Scan_Usb and
 * Connect_Usb find and open the device, then Connect_Usb starts two background threads and runs a
 * handshake of text commands. ProcessCommand writes a command's text and blocks until the port
 * reader thread, which splits incoming bytes at ';', hands back the line matching that command's
 * reply prefix; other lines go to an event queue drained by a second thread. After Connect_Bt
 * succeeds both threads are stopped, so Read_Bt and Write_Bt carry raw Bluetooth data straight
 * over the port. Disconnect_Bt pulses DTR, restarts the threads, waits for a DISCONNECTED event
 * and reboots the dongle.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BriteMex.Diagnostics;
using FTD2XX_NET;

namespace BriteMex.Drivers.OtoAir2
{
    public class OtoAir2Handler : IBtDongle
    {
        public const int PID = 0x0040;
        /// <summary>
        /// FTDI driver handle, created once in the constructor and shared by command traffic, the
        /// port reader thread and raw Bluetooth reads and writes.
        /// </summary>
        private FTDI _myFtdiDevice;
        /// <summary>
        /// Serialises ReadDataReceived, so only one FTDI Read from the reader loop is in flight at
        /// a time.
        /// </summary>
        private object _readMutex;
        /// <summary>
        /// Set by Connect_Bt on success; while false, Read_Bt returns no data so bytes on the port
        /// stay with the reader thread.
        /// </summary>
        private bool _connectedToBtDevice;
        /// <summary>
        /// Set only when the whole connect sequence in Connect_Usb succeeds; Get_Device_Info
        /// refuses to answer without it.
        /// </summary>
        private bool _connectedToDongle;
        /// <summary>
        /// Milliseconds DTR is held low when pulsing it in Disconnect_Bt and Dispose.
        /// </summary>
        private const int DTR_RESET_TIMEOUT = 250;

        private const string LOGGING_STATEMENT_PREFIX = "OTOair2: ";

        /// <summary>
        /// Normal UART speed, set on open and restored after a Reset_Command is sent.
        /// </summary>
        internal const uint StandardBaudRate = 921600;
        /// <summary>
        /// Speed used to talk to the dongle when the first BRN probe fails during connect.
        /// </summary>
        internal const uint CommandModeBaudRate = 115200;

        private const string COMPANY = "Copyright Zalrorio medical Denmark";
        /// <summary>
        /// Filled from the EVER reply during the connect sequence and returned by Get_Device_Info.
        /// </summary>
        private DongleInfo _dongleInfo;
        /// <summary>
        /// Cached on open by Connect_Usb and cleared by Disconnect_Usb; GetSerialNumber and
        /// GetComPort prefer the cached value.
        /// </summary>
        private string _serialNumber;
        private string _comPort;

        /// <summary>
        /// Maps the ConnectionState of a failed CONNECT reply to log text, e.g. 0x0105 for a wrong
        /// PIN.
        /// </summary>
        private Dictionary<int, string> _connectionErrorDescriptions = new Dictionary<int, string>();
        /// <summary>
        /// Maps the number after "NACK" in a reply to log text.
        /// </summary>
        private Dictionary<int, string> _nackDescriptions = new Dictionary<int, string>();
        /// <summary>
        /// Event name to handler, looked up by HandleEvent for lines that are not command replies.
        /// </summary>
        private Dictionary<string, Action<string>> _eventHandlers;

        /// <summary>
        /// Bytes read but not yet split into messages; touched only by the port reader thread, so a
        /// partial message at the end of one read is joined with the next read.
        /// </summary>
        private List<byte> _bytesRead = new List<byte>();
        /// <summary>
        /// Every dongle message ends with this byte; the reader cuts the stream at each occurrence.
        /// </summary>
        private const byte SplitByte = 0x3B; //  ';'

        /// <summary>
        /// Lines that are not replies to the running command, produced by the port reader and
        /// consumed by the event queue thread.
        /// </summary>
        private ConcurrentQueue<string> _eventQueue;
        /// <summary>
        /// Guards _executeCommand so the reader thread sees a consistent current command while
        /// matching replies.
        /// </summary>
        private object _executeCommandMutex = new object();
        /// <summary>
        /// Held for the whole of a command round trip so only one command is outstanding.
        /// </summary>
        private object _executeMutex = new object();
        /// <summary>
        /// Command currently waiting for its reply, or null; non-null only inside ProcessCommand.
        /// </summary>
        private ICommand _executeCommand;
        /// <summary>
        /// Reply line for _executeCommand, written by the reader thread just before it sets
        /// _executeReplyReceivedSignal.
        /// </summary>
        private string _executeReply;

        private Thread _portReaderThread;
        /// <summary>
        /// Polled by PortReader on each loop; setting it ends the loop after the current read.
        /// </summary>
        private bool _stopPortReaderThread;
        /// <summary>
        /// Set by PortReader after its first empty read so StartPortReaderThread knows the loop is
        /// running.
        /// </summary>
        private ManualResetEvent _portReaderThreadRunning = new ManualResetEvent(false);

        private Thread _eventQueueThread;
        private bool _stopEventQueueThread;
        private ManualResetEvent _eventQueueThreadRunning = new ManualResetEvent(false);

        /// <summary>
        /// Auto-reset, so each reply wakes exactly one waiting ExecuteTheCommand.
        /// </summary>
        private readonly AutoResetEvent _executeReplyReceivedSignal = new AutoResetEvent(false);
        /// <summary>
        /// Wakes the event queue thread early when a line is enqueued; without a signal it still
        /// wakes every second.
        /// </summary>
        private AutoResetEvent _eventQueueSignal = new AutoResetEvent(false);
        /// <summary>
        /// Manual-reset: stays set once a DISCONNECTED event arrives until Connect_Bt resets it
        /// before the next connection.
        /// </summary>
        private ManualResetEvent _disconnectReceivedEvent = new ManualResetEvent(false);

        public OtoAir2Handler()
        {
            _myFtdiDevice = new FTDI();
            _readMutex = new object();
            // Builds the event queue and lookup tables; the receiving threads are not started
            // until Connect_Usb.
            InitializeCommandHandler();
        }

        public int ProductId => PID;

        /// <summary>
        /// Returns every FTDI device whose combined vendor/product id matches; entries is empty and
        /// count is the total device count on any error.
        /// </summary>
        public Dongle_Status Scan_Usb(int vid, int pid, out IEnumerable<UsbEntry> entries, int max, ref int count)
        {
            // Joins both ids as four hex digits each and parses the result, so vid 0x0403 and pid
            // 0x0040 give "04030040", i.e. 0x04030040, the form compared with each node's ID
            // field.
            uint searchedVidPid = UInt32.Parse(vid.ToString("x4") + pid.ToString("x4"), System.Globalization.NumberStyles.HexNumber);
            uint number_of_devices = 0;
            List<UsbEntry> entries_found = new List<UsbEntry>();

            // outputting empty list on failure
            entries = entries_found;

            if (_myFtdiDevice == null)
                return Dongle_Status.Device_Not_Opened;

            FTDI.FT_STATUS dongle_status = FTDI.FT_STATUS.FT_OK;
            dongle_status = _myFtdiDevice.GetNumberOfDevices(ref number_of_devices);
            // count receives the number of all attached FTDI devices, not only matching ones.
            count = (int)number_of_devices;
            if (dongle_status != FTDI.FT_STATUS.FT_OK)
                return GetDongleStatus(dongle_status);

            // None connected
            if(number_of_devices == 0)
                return Dongle_Status.Success;

            // get device list for processing
            FTDI.FT_DEVICE_INFO_NODE[] node_list = new FTDI.FT_DEVICE_INFO_NODE[number_of_devices];
            dongle_status = _myFtdiDevice.GetDeviceList(node_list);
            if (dongle_status != FTDI.FT_STATUS.FT_OK)
                return GetDongleStatus(dongle_status);

            uint number_of_correct = 0;
            // First pass marks matching nodes; the second pass builds entries keeping each
            // device's index in the driver's list.
            bool[] correct_uid = new bool[(int)number_of_devices];
            for (var i = 0; i < number_of_devices; i++)
            {
                if (node_list[i].ID == searchedVidPid)
                {
                    correct_uid[i] = true;
                    number_of_correct++;
                }
                else
                    correct_uid[i] = false;
            }

            if (number_of_correct > 0)
            {
                for (uint i = 0; i < number_of_devices; i++)
                {
                    if (correct_uid[i])
                    {
                        // The index i is stored in the result along with the node's flags, type,
                        // id, location, serial number and description.
                        entries_found.Add(new UsbEntry(new FTDI_scan_result(i, node_list[i].Flags, node_list[i].Type, node_list[i].ID, node_list[i].LocId, node_list[i].SerialNumber, node_list[i].Description)));
                    }
                }
            }

            return Dongle_Status.Success;
        }

        /// <summary>
        /// Opens the device by the serial number of a Scan_Usb entry, configures the UART, caches
        /// port name and serial number, starts the receiving threads and runs the connect
        /// handshake.
        /// </summary>
        public Dongle_Status Connect_Usb(ref UsbEntry entry)
        {
            if (_myFtdiDevice == null || entry == null)
                return Dongle_Status.Device_Not_Opened;

            // Only entries produced by Scan_Usb carry an FTDI_scan_result; anything else is
            // rejected before the device is opened.
            if (!(entry.UsbEntryObject is FTDI_scan_result FTDI_scan_result_))
                return Dongle_Status.Device_Not_Found;

            FTDI.FT_STATUS dongle_status = FTDI.FT_STATUS.FT_OK;
            dongle_status = _myFtdiDevice.OpenBySerialNumber(FTDI_scan_result_.SerialNumber);

            if (dongle_status != FTDI.FT_STATUS.FT_OK)
                return GetDongleStatus(dongle_status);

            // attempt to reset the line status of the dongle uart - these should (apparently) not actually do anything as comms and uart io start after
            dongle_status = _myFtdiDevice.SetBaudRate(StandardBaudRate);

            // 8 data bits, one stop bit, no parity, with RTS/CTS hardware flow control below.
            dongle_status = _myFtdiDevice.SetDataCharacteristics(8, 0, 0);

            dongle_status = _myFtdiDevice.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_RTS_CTS, 0, 0);

            // 5 ms read timeout keeps each reader-loop Read short; 2000 ms write timeout bounds
            // blocking writes.
            dongle_status = _myFtdiDevice.SetTimeouts(0x5, 2000);

            dongle_status = _myFtdiDevice.SetDTR(true);

            if (dongle_status != FTDI.FT_STATUS.FT_OK)
                return GetDongleStatus(dongle_status);

            // Save com port number for future use
            string comPort;
            // Failures here are ignored; GetComPort and GetSerialNumber query the device again
            // later if nothing was cached.
            dongle_status = _myFtdiDevice.GetCOMPort(out comPort);
            if (dongle_status == FTDI.FT_STATUS.FT_OK)
                _comPort = comPort;            

            // Save serial number for future use
            string serialNumber;
            dongle_status = _myFtdiDevice.GetSerialNumber(out serialNumber);
            if (dongle_status == FTDI.FT_STATUS.FT_OK)
                _serialNumber = serialNumber;

            // Start data receiving handlers
            Dongle_Status status = StartReceivingThreads();            
            if (status != Dongle_Status.Success)
                return status;
            
            status = ProcessConnectSequence();

            if ((status == Dongle_Status.Success))
                _connectedToDongle = true;
            else
            {
                //if something goes wrong then shutt off the threads so that the caller may retry
                StopEventQueueThread();
                StopPortReaderThread();
            }

            return status;
        }

        /// <summary>
        /// Handshake: probe with BRN; if no reply, assume the dongle sits in command mode at 115200
        /// baud and recover with a carriage return and a reset; then check the firmware identity
        /// with EVER.
        /// </summary>
        private Dongle_Status ProcessConnectSequence()
        {
            Dongle_Status status = Dongle_Status.Unknown_Error;

            // Check if reset is needed
            BRN_Command brnCommand = new BRN_Command(500);
            // sendError is false throughout the handshake, so an expected failure here is only
            // logged at verbose level.
            ProcessCommand(brnCommand, out status,false);

            if (status != Dongle_Status.Success)
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}first BRN Command failed. Dongle might be in command mode try to reset.");
                // Switches to the command mode speed before sending anything else.
                _myFtdiDevice.SetBaudRate(CommandModeBaudRate);
                Thread.Sleep(500); // DARI-1253
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Baudrate set to 115k. Send Reset command.");
                // send line break calm event
                AnyTextCommand anyTextCommand = new AnyTextCommand("\r",0);
                ProcessCommand(anyTextCommand, out status, false);
                Thread.Sleep(500); // DARI-1253
                // Purge flag 1 clears the receive buffer, dropping whatever the carriage return
                // provoked before the reset is sent.
                _myFtdiDevice.Purge(1); // clear the rx buffer only

                // give the dongle some time to "get" out of command mode
                // also always clear the message board to get a fresh start
                Reset_Command resetCommand = new Reset_Command();
                // ExecuteTheCommand switches the UART back to StandardBaudRate right after the
                // reset text is transmitted, before the reply is awaited.
                ProcessCommand(resetCommand, out status, false);
                if (status == Dongle_Status.Success)
                {
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Reset command succes");
                    brnCommand = new BRN_Command();
                    // Second BRN uses the command's default wait; its status decides whether EVER
                    // runs.
                    ProcessCommand(brnCommand, out status, false);
                }
                else
                {
                    // A failed reset closes the FTDI handle; the status returned makes Connect_Usb
                    // stop the threads.
                    _myFtdiDevice.Close();
                    OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}Reset command failed. Cant connect to dongle.");
                    return status;
                }
            }

            // Process Ever command
            if (status == Dongle_Status.Success)
            {
                EVER_Command everCommand = new EVER_Command();
                ProcessCommand(everCommand, out status, false);
                // Error 6 is the NACK code for a wrong runtime engine firmware version; in that
                // case only an error is logged and the failed status is returned.
                if (status != Dongle_Status.Success && everCommand.Error == 6)
                {
                    OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}EVER Command failed. Internal Laird dongle firmware is too old.");
                }
                else if (everCommand.Copyright != COMPANY)
                {
                    OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}Unauthorized Otoair2");
                    status = Dongle_Status.Unauthorized_Dongle;
                }
                else
                {
                    _dongleInfo = everCommand.DongleInfo;
                    OdsTrace.Instance.WriteInfo($"{LOGGING_STATEMENT_PREFIX}SmartbasicScriptVersion {everCommand.SmartBasicScriptVersion}, {everCommand.Copyright}, Dongle firmware version: {_dongleInfo.Version_major}.{_dongleInfo.Version_minor}.{_dongleInfo.Version_patch}");
                }
            }

            return status;
        }

        /// <summary>
        /// Clears state, stops both threads and closes the device; threads that are not running are
        /// skipped by the stop methods.
        /// </summary>
        public Dongle_Status Disconnect_Usb()
        {
            // Mark all connections as closed, 
            // so if the procudure fail in middle everything will be closed anyway
            _connectedToDongle = false;
            _connectedToBtDevice = false;

            StopEventQueueThread();
            StopPortReaderThread();

            // Clearing the caches makes GetComPort and GetSerialNumber query the next opened
            // device.
            _comPort = null;
            _serialNumber = null;

            if (IsOpen)
            {
                FTDI.FT_STATUS stat = _myFtdiDevice.Close();                
                if (stat != FTDI.FT_STATUS.FT_OK)
                    return GetDongleStatus(stat); 
            }
            return Dongle_Status.Success;
        }

        /// <summary>
        /// Runs SEARCH and returns the Bluetooth devices collected while waiting for its final
        /// reply; param2 is not used.
        /// </summary>
        public Dongle_Status Scan_Bt(out IEnumerable<BtEntry> entries, byte param2, byte timeout, ref int count, int cod)
        {
            Dongle_Status status = Dongle_Status.Unknown_Error;
            SEARCH_Command searchCommand = new SEARCH_Command(timeout, cod);
                
            // While this blocks, the port reader adds an entry to searchCommand.BTEntries for each
            // sub-reply via Handle_SEARCH.
            ProcessCommand(searchCommand, out status);
            entries = searchCommand.BTEntries;
            // count is the number of entries gathered, even when status reports a failure.
            count = entries.Count();

            return status;
        }

        /// <summary>
        /// Drops the Bluetooth link by pulsing DTR, restarts the receiving threads stopped by
        /// Connect_Bt, waits for the DISCONNECTED event and reboots the dongle; the result reflects
        /// the DTR call, not the reboot.
        /// </summary>
        public Dongle_Status Disconnect_Bt()
        {
            _connectedToBtDevice = false;
            if (IsOpen)
            {
                Stopwatch disconnectStopWatch = new Stopwatch();
                disconnectStopWatch.Start();
                // DTR low for DTR_RESET_TIMEOUT ms and then high again ends the link on the dongle
                // side.
                FTDI.FT_STATUS status = _myFtdiDevice.SetDTR(false);
                Thread.Sleep(DTR_RESET_TIMEOUT);
                status = _myFtdiDevice.SetDTR(true);
                if (status.Equals(FTDI.FT_STATUS.FT_OK))
                {
                    // Threads are restarted from scratch so the reader again owns the port and can
                    // parse the DISCONNECTED event and the reboot reply.
                    StopEventQueueThread();
                    StopPortReaderThread();
                    if (StartReceivingThreads() != Dongle_Status.Success)
                       return Dongle_Status.ReceiveThreads_Not_Started;
                }

                //Wait until disconnect received
                if (!_disconnectReceivedEvent.WaitOne(2000))
                {
                    disconnectStopWatch.Stop();
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect event was not received on Disconnect_Bt");
                }
                else
                {
                    disconnectStopWatch.Stop();
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect event received successful after: {disconnectStopWatch.ElapsedMilliseconds} ms");
                }

                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect_Bt reset dongle");
                REBOOT_Command rebootCommand = new REBOOT_Command();
                Dongle_Status sts;
                // The reboot result is only logged; it does not change the returned status.
                if (ProcessCommand(rebootCommand, out sts) && sts == Dongle_Status.Success)
                {
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect_Bt reset dongle succeed");
                }
                else
                {
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect_Bt reset dongle failed: {sts.ToString()}");
                }

                return GetDongleStatus(status);
            }
            // Reached only when the device is not open.
            return Dongle_Status.Unknown_Error;
        }

        /// <summary>
        /// Connects to a remote device by 6-byte address and 4-byte ASCII PIN; on success the
        /// receiving threads stop so the port carries raw Bluetooth data.
        /// </summary>
        public Dongle_Status Connect_Bt(byte[] addr, byte[] pin)
        {
            // Reset first so a DISCONNECTED event from an earlier link cannot satisfy the next
            // Disconnect_Bt wait.
            _disconnectReceivedEvent.Reset();
            // Bytes become uppercase hex without separators, e.g. {0x00,0x1A,0x7D,0xDA,0x71,0x13}
            // gives "001A7DDA7113".
            string btaddress = BitConverter.ToString(addr).Replace("-", string.Empty);
            if (addr.Length != 6 || pin.Length != 4)
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Connection to '{btaddress}' were not established. Invalid length of pincode: {pin.Length}");
                return Dongle_Status.Invalid_Parameter;
            }

            if (IsOpen)
            {
                Dongle_Status status = Dongle_Status.Unknown_Error;
                // The PIN bytes are read as ASCII digits, so "1234" becomes the integer 1234;
                // non-digit bytes make Int32.Parse throw.
                CONNECT_Command cCommand = new CONNECT_Command(btaddress, Int32.Parse(Encoding.ASCII.GetString(pin)));
                if (ProcessCommand(cCommand, out status))
                {
                    if (status == Dongle_Status.Success)
                    {
                        // From here on the reader must not consume incoming bytes, because Read_Bt
                        // reads them directly from the device.
                        StopEventQueueThread();
                        StopPortReaderThread();
                        _connectedToBtDevice = true;
                        OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Connection to '{btaddress}'successfully established.");
                    }
                    else
                    {
                        // ExecuteTheCommand returns true with this status when the reply parsed
                        // but its ConnectionState is non-zero.
                        if (status == Dongle_Status.BT_Connection_not_established)
                        {
                            string msg = "";
                            _connectionErrorDescriptions.TryGetValue(cCommand.ConnectionState, out msg);
                            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Connection to '{btaddress}' were not established. Connection error code: {cCommand.ConnectionState}, message: {msg}");
                        }
                        else
                            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Connection to '{btaddress}' were not established. Dongle status: {status.ToString()}");
                    }
                }

                // When ProcessCommand returns false (no reply, NACK or parse error) its status is
                // returned without logging here.
                return status;
            }
            return Dongle_Status.Device_Not_Opened;
        }

        /// <summary>
        /// Writes the buffer to the device; length, not data.Length, sets how much is sent, and a
        /// short write is an error.
        /// </summary>
        public Dongle_Status Write_Bt(byte[] data, uint length, ref uint done)
        {
            if (!IsOpen)
                return Dongle_Status.Device_Not_Opened;

            uint bytesWritten = 0;
            FTDI.FT_STATUS dongle_status = _myFtdiDevice.Write(data, length, ref bytesWritten);
            done = bytesWritten;
            if (dongle_status != FTDI.FT_STATUS.FT_OK)
                return GetDongleStatus(dongle_status);
            if (bytesWritten != length)
                return Dongle_Status.Failed_To_Write_Device;

            // Every write is logged as ASCII text, including raw Bluetooth payloads.
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Send: {FwStringParser.TrimCommand(Encoding.ASCII.GetString(data))}");
            return Dongle_Status.Success;
        }

        /// <summary>
        /// Before Connect_Bt succeeds this reports success with zero bytes, leaving the port to the
        /// reader thread.
        /// </summary>
        public Dongle_Status Read_Bt(byte[] data, uint length, ref uint done)
        {
            if (!_connectedToBtDevice)
            {
                done = 0;
                return Dongle_Status.Success;
            }
            // A direct FTDI read, bounded by the 5 ms read timeout set on open.
            FTDI.FT_STATUS ft_status = _myFtdiDevice.Read(data, length, ref done);
            return GetDongleStatus(ft_status);
        }

        /// <summary>
        /// Accepts and ignores both timeouts; the FTDI timeouts set in Connect_Usb stay in force.
        /// </summary>
        public Dongle_Status Set_Timeout_Bt(int rx_timeout, int tx_timeout)
        {
            return Dongle_Status.Success;
        }

        public Dongle_Status Get_Device_Info(ref DongleInfo info)
        {
            if (!_connectedToDongle || _dongleInfo == null)
                return Dongle_Status.Device_Not_Opened;

            info = _dongleInfo;
            return Dongle_Status.Success;
        }

        /// <summary>
        /// Returns the serial cached at open, otherwise asks the open device, otherwise null; the
        /// entry argument is not consulted.
        /// </summary>
        public string GetSerialNumber(UsbEntry entry)
        {
            if (_serialNumber != null)
                return _serialNumber;

            string serialNumber;
            if (IsOpen)
            {
                FTDI.FT_STATUS dongle_status = _myFtdiDevice.GetSerialNumber(out serialNumber);
                if (dongle_status == FTDI.FT_STATUS.FT_OK)
                    return serialNumber;
                else
                    return null;
            }
            // Otherwise return nothing
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts each char to one byte; Convert.ToByte throws OverflowException for any char
        /// above 255.
        /// </summary>
        public Dongle_Status Write(string str, ref uint bytesWritten)
        {
            //Write a string
            byte[] arr = new byte[str.Length];
            for (int i = 0; i < str.Length; ++i)
            {
                arr[i] = Convert.ToByte(str[i]);
            }
            Dongle_Status status = Write_Bt(arr, (uint)arr.Length, ref bytesWritten);
            return status;
        }

        public bool IsOpen => _myFtdiDevice != null && _myFtdiDevice.IsOpen;

        /// <summary>
        /// Returns the cached port name if present; otherwise asks the open device and, on success,
        /// also drives DTR low.
        /// </summary>
        public string GetComPort()
        {
            if (_comPort != null)
                return _comPort;

            string comPort;
            if (IsOpen)
            {
                FTDI.FT_STATUS dongle_status = _myFtdiDevice.GetCOMPort(out comPort);
                if (dongle_status == FTDI.FT_STATUS.FT_OK)
                {
                    // set DTR Low for WD mode and DTR High for HTC mode
                    _myFtdiDevice.SetDTR(false);
                    return comPort;
                }
                else
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Stops the threads, pulses DTR like Disconnect_Bt and then closes the device through
        /// Disconnect_Usb, whose own stop calls find the threads already gone.
        /// </summary>
        public void Dispose()
        {
            if (_portReaderThread != null)
                StopPortReaderThread();

            if (_eventQueueThread != null)
                StopEventQueueThread();

            if (IsOpen)
            {
                _myFtdiDevice.SetDTR(false);
                Thread.Sleep(DTR_RESET_TIMEOUT);
                _myFtdiDevice.SetDTR(true);
            }
            Disconnect_Usb();
        }

        /// <summary>
        /// Called by the reader loop: returns up to 2000 received bytes, or null when nothing
        /// arrived, the read failed, the device is closed or an exception occurred.
        /// </summary>
        public byte[] ReadDataReceived()
        {
            lock (_readMutex)
            {
                byte[] readData = null;
                try
                {
                    if (IsOpen)
                    {
                        readData = new byte[2000];
                        uint bytesRead = 0;
                        // With the 5 ms read timeout this returns quickly when no data is pending,
                        // so the loop polls rather than blocks.
                        if (_myFtdiDevice.Read(readData, 2000, ref bytesRead) == FTDI.FT_STATUS.FT_OK)
                            if (bytesRead > 0)
                                return readData.Take((int)bytesRead).ToArray();
                            else
                                return null;
                    }
                }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// Only logs the bytes as text; nothing in the shown code calls it.
        /// </summary>
        private void HandleData(byte[] data)
        {
            string str = Encoding.Default.GetString(data);
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Recieved: {str}");
        }

        /// <summary>
        /// Maps an FTDI status to Dongle_Status and logs every non-OK code; statuses without their
        /// own case become Unknown_Error.
        /// </summary>
        private Dongle_Status GetDongleStatus(FTDI.FT_STATUS ft_status)
        {
            if (ft_status != FTDI.FT_STATUS.FT_OK)
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}FTDI error code received: {ft_status.ToString()}");
            }
            switch (ft_status)
            {
                case FTDI.FT_STATUS.FT_OK:
                    return Dongle_Status.Success;
                case FTDI.FT_STATUS.FT_INVALID_HANDLE:
                    return Dongle_Status.Invalid_Handle;
                case FTDI.FT_STATUS.FT_DEVICE_NOT_FOUND:
                    return Dongle_Status.Device_Not_Found;
                case FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED:
                    return Dongle_Status.Device_Not_Opened;
                case FTDI.FT_STATUS.FT_IO_ERROR:
                    return Dongle_Status.IO_Error;
                case FTDI.FT_STATUS.FT_INVALID_PARAMETER:
                case FTDI.FT_STATUS.FT_INVALID_ARGS:
                    return Dongle_Status.Invalid_Parameter;
                case FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_ERASE:
                case FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_WRITE:
                case FTDI.FT_STATUS.FT_FAILED_TO_WRITE_DEVICE:
                    return Dongle_Status.Failed_To_Write_Device;
                case FTDI.FT_STATUS.FT_OTHER_ERROR:
                default:
                    return Dongle_Status.Unknown_Error;
            }
        }

        #region Handling data received from dongle

        public bool Initialize()
        { return true; }

        /// <summary>
        /// Runs once from the constructor; the dictionaries built here replace the field
        /// initialisers.
        /// </summary>
        private void InitializeCommandHandler()
        {
            _eventQueue = new ConcurrentQueue<string>();
            InitConnectionErrorDescriptions();
            InitNackDescriptions();
            InitEventHandler();
        }

        /// <summary>
        /// The reader starts first; if it fails the event thread is not started.
        /// </summary>
        private Dongle_Status StartReceivingThreads()
        {
            if (!StartPortReaderThread())
                return Dongle_Status.ReceiveThreads_Not_Started;
            if (!StartEventQueueHandler())
                return Dongle_Status.ReceiveThreads_Not_Started;

            return Dongle_Status.Success;
        }

        /// <summary>
        /// Asks the loop to end and waits up to 500 ms; in every case the thread reference is
        /// dropped and the running event reset so the next start waits for a fresh signal.
        /// </summary>
        private void StopPortReaderThread()
        {
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: Stopping port reader thread");
            if (_portReaderThread == null)
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: port reader thread not running");
                return;
            }
            try
            {
                _stopPortReaderThread = true;
                if (_portReaderThread.Join(500))
                {
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: Port reader thread stopped");
                    return;
                }
            }
            catch
            {
                OdsTrace.Instance.WriteVerbose("{LOGGING_STATEMENT_PREFIX}Close: An exception occured. The port reader Thread probably failed and closed by itself");
                return;
            }
            finally
            {
                _portReaderThread = null;
                _portReaderThreadRunning.Reset();
            }
        }

        /// <summary>
        /// Starts the reader loop and waits up to 500 ms for it to signal; the signal comes only
        /// after its first empty read, so a port that is never idle in that time counts as a failed
        /// start.
        /// </summary>
        private bool StartPortReaderThread()
        {
            _stopPortReaderThread = false;
            _portReaderThread = new Thread(PortReader);
            _portReaderThread.IsBackground = true;
            _portReaderThread.Name = "OTOAIR2_PortReader";
            _portReaderThread.SetApartmentState(ApartmentState.MTA);
            _portReaderThread.Start();

            if (!_portReaderThreadRunning.WaitOne(500))
            {
                OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}Open: Signal missing - port reader thread failed to start.");
                _portReaderThread = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reader loop: polls the device, appends bytes to _bytesRead, cuts messages at each ';'
        /// and routes every message to the waiting command, the SEARCH collector or the event
        /// queue.
        /// </summary>
        private void PortReader()
        {
            bool _initializing = true;

            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Port Reader started.");
            while (!_stopPortReaderThread)
            {
                byte[] rtnBytes = ReadDataReceived();

                if (rtnBytes == null || rtnBytes.Length == 0)
                {
                    // Signals the starter once, on the first poll with nothing to read.
                    if (_initializing)
                    {
                        _portReaderThreadRunning.Set();                       
                        _initializing = false;
                    }
                    // Short pause between empty polls on top of the 5 ms read timeout.
                    Thread.Sleep(5);
                    continue;
                }

                _bytesRead.AddRange(rtnBytes);

                // Snapshot used to scan for separators while _bytesRead is trimmed as messages are
                // cut.
                byte[] bytesAvailable = _bytesRead.ToArray();
                char[] AvailableChars = bytesAvailable.Select((b) => (char)b).ToArray();

                int MessageStart = 0;
                int MessageLength = 0;

                // Trace for "OK;EV 1;PA": the first ';' gives "OK;", the second gives "EV 1;" from
                // snapshot offset 3, and "PA" stays in _bytesRead for the next read.
                for (int i = 0; i < bytesAvailable.Length; i++)
                {
                    MessageLength++;
                    if (bytesAvailable[i] == SplitByte)
                    {
                        String string_Str;
                        // When the separator is not the last buffered byte, exactly the message is
                        // removed; otherwise the whole remaining buffer is the message and the
                        // buffer is emptied.
                        if (_bytesRead.Count > MessageLength)
                        {
                            _bytesRead.RemoveRange(0, MessageLength);
                            string_Str = new String(AvailableChars, MessageStart, MessageLength);
                        }
                        else
                        {
                            string_Str = new String(_bytesRead.Select((b) => (char)b).ToArray());
                            _bytesRead.RemoveRange(0, _bytesRead.Count);
                        }

                        MessageStart += MessageLength;
                        MessageLength = 0;

                        if (!string.IsNullOrEmpty(string_Str))
                        {
                            string_Str = FwStringParser.TrimCommand(string_Str);
                            bool isExecuteReply = false;
                            bool isExecuteSubReply = false;
                            ICommand executeCommand;
                            // Matching is done under the command lock so the command cannot be
                            // swapped between the two checks.
                            lock (_executeCommandMutex)
                            {
                                executeCommand = _executeCommand;
                                isExecuteReply = BelongsToCommand(_executeCommand, string_Str);
                                isExecuteSubReply = IsSubReplyCommand(_executeCommand, string_Str);
                            }
                            if (isExecuteReply)
                            {
                                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Received '{string_Str}', Response from '{FwStringParser.TrimCommand(executeCommand.FwCommand)}'");
                                // The reply is stored before the signal is set so the waiting
                                // thread reads a complete value.
                                _executeReply = string_Str;
                                _executeReplyReceivedSignal.Set();
                            }
                            else if (isExecuteSubReply && (executeCommand != null) && ((executeCommand is SEARCH_Command) == true))
                            {
                                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Received (SubReply) '{string_Str}'");
                                string[] args = FwStringParser.GetReplyArgs(string_Str, ((SEARCH_Command)executeCommand).SubReplyPrefix);
                                // A sub-reply without exactly two arguments is logged and ends
                                // the reader thread.
                                if (args.Length == 2)
                                    Handle_SEARCH(args);
                                else
                                {
                                    OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}Unexpected sub-reply '{string_Str}'. Port reader stopping.");
                                    _stopPortReaderThread = true;
                                }
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Received '{string_Str}'");
                                // Lines that are not replies, including any arriving while no
                                // command runs, become events for the queue thread.
                                _eventQueue.Enqueue(string_Str);
                                _eventQueueSignal.Set();
                            }
                        }
                    }
                }
            }
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Port Reader stopped.");
        }

        /// <summary>
        /// Same stop pattern as StopPortReaderThread: flag, 500 ms join, then the reference and
        /// running event are cleared.
        /// </summary>
        private void StopEventQueueThread()
        {
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: Stopping Event Queue thread");
            if (_eventQueueThread == null)
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: Event Queue thread not running");
                return;
            }

            try
            {
                _stopEventQueueThread = true;
                if (_eventQueueThread.Join(500))
                {
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: Event Queue thread stopped");
                    return;
                }
            }
            catch
            {
                OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Close: An exception occured. The Event Queue Thread probably failed and closed by itself");
                return;
            }
            finally
            {
                _eventQueueThread = null;
                _eventQueueThreadRunning.Reset();
            }
        }

        /// <summary>
        /// Starts the queue thread and waits up to 500 ms; the thread signals after its first drain
        /// of the queue.
        /// </summary>
        private bool StartEventQueueHandler()
        {
            _stopEventQueueThread = false;
            _eventQueueThread = new Thread(EventQueueHandler);
            _eventQueueThread.IsBackground = true;
            _eventQueueThread.Name = "OTOAIR2_EventQueueHandler";
            _eventQueueThread.Start();

            if (!_eventQueueThreadRunning.WaitOne(500))
            {
                OdsTrace.Instance.WriteError($"{LOGGING_STATEMENT_PREFIX}Open: Signal missing - event queue thread failed to start.");
                _eventQueueThread = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Drains the queue, dispatching each line through HandleEvent; exceptions from handlers
        /// are logged per event and do not stop the loop.
        /// </summary>
        private void EventQueueHandler()
        {
            bool _initializing = true;
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}EventQueueHandler started.");
            while (!_stopEventQueueThread)
            {
                while (_eventQueue.TryDequeue(out string eventWithArg))
                {
                    try
                    {
                        if (!HandleEvent(eventWithArg))
                            UnhandledEvent(eventWithArg);
                    }
                    catch (Exception ex)
                    {
                        SendError(new Exception("EventQueueHandler(" + eventWithArg + ") = " + ex.Message, ex));
                    }
                }
                if (_initializing)
                {
                    _eventQueueThreadRunning.Set();
                    _initializing = false;
                }
                // only reset the signal when there's nothing in the queue
                _eventQueueSignal.WaitOne(1000);
            }
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}EventQueueHandler stopped.");
        }

        private void InitConnectionErrorDescriptions()
        {
            _connectionErrorDescriptions = new Dictionary<int, string> {
                { 0x0000, "Success" },
                { 0x0001, "SPP_CONNECTION_TIMEOUT" },
                { 0x0002, "SPP_CONNECTION_REFUSED" },
                { 0x0003, "SPP_UNKNOWN_ERROR" },
                { 0x0010, "SDP_TIMEOUT" },
                { 0x0011, "SDP_CONNECTION_ERROR" },
                { 0x0012, "SDP_ERROR_RESPONSE" },
                { 0x00FF, "SDP_RFCOMM_NOT_FOUND" },
                { 0x0104, "Paring failed, remote device not responding" },
                { 0x0105, "Pairing failed, wrong PIN" }
            };
        }

        private void InitNackDescriptions()
        {
            _nackDescriptions = new Dictionary<int, string> {
                { 0x0001, "Unknown command" },
                { 0x0002, "Missing argument" },
                { 0x0003, "Out of range error in argument" },
                { 0x0004, "Fatal/Unknown error – You should reboot the dongle" },
                { 0x0005, "Not allowed" },
                { 0x0006, "Wrong Runtime engine FW version detected in dongle" },
            };
        }

        private void InitEventHandler()
        {
            _eventHandlers = new Dictionary<string, Action<string>> {
                { "DISCONNECTED", Handle_DISCONNECTED }
            };
        }

        /// <summary>
        /// Runs on the event queue thread; the set event releases the wait in Disconnect_Bt.
        /// </summary>
        private void Handle_DISCONNECTED(string args)
        {
            OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}Disconnect event received.");
            _disconnectReceivedEvent.Set();
        }

        /// <summary>
        /// Runs on the reader thread for each two-argument SEARCH sub-reply; the first argument is
        /// parsed as a MAC address and both are stored in a new BtEntry.
        /// </summary>
        private void Handle_SEARCH(string[] args)
        {
            if((_executeCommand != null) && (_executeCommand is SEARCH_Command))
            {
                SEARCH_Command command = (SEARCH_Command)_executeCommand;
                byte[] addr = FwStringParser.MACAddressAsStringToByteArray(args[0]);
                command.BTEntries.Add(new BtEntry(new ScanResult(args[1], args[0], addr)) { DongleInfo = new DongleInfo() { Addr = addr } });
            }
        }

        /// <summary>
        /// Splits "NAME arg;" at the first space into prefix and argument, dropping the last
        /// character; e.g. "DISCONNECTED 1;" gives "DISCONNECTED" and "1". A line without a space
        /// loses a trailing ';' and is passed with a null argument.
        /// </summary>
        private bool HandleEvent(string eventWithArg)
        {
            int ix = eventWithArg.IndexOf(' ');
            if (ix == -1)
            {
                // remove ';'-char if last char
                if (eventWithArg.Last() == ';')
                    eventWithArg = eventWithArg.Substring(0, eventWithArg.Length - 1);
                return HandleEvent(eventWithArg, null);
            }
            string prefix = eventWithArg.Substring(0, ix);
            string arg = eventWithArg.Substring(ix+1, eventWithArg.Length-ix-2);
            return HandleEvent(prefix, arg);
        }
        

        /// <summary>
        /// Returns true only when a handler is registered for the prefix; unknown events return
        /// false and go to UnhandledEvent.
        /// </summary>
        private bool HandleEvent(string prefix, string arg)
        {
            if (_eventHandlers == null)
                return false;
            if (_eventHandlers.TryGetValue(prefix, out Action<string> handleEvent))
            {
                handleEvent(arg);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown events are dropped.
        /// </summary>
        private void UnhandledEvent(string eventWithArg)
        {
        }

        /// <summary>
        /// Errors are only written to the verbose log.
        /// </summary>
        private void SendError(Exception ex)
        {
            OdsTrace.Instance.WriteVerbose($"OTOair2: Send Error: {ex.Message}");
        }
        #endregion

        #region FWProcessor

        /// <summary>
        /// Publishes the command for the reader thread, runs the round trip and clears the command,
        /// all under _executeMutex so callers on other threads wait their turn. Returns false on a
        /// failed write, a timeout, a NACK or a reply that cannot be interpreted.
        /// </summary>
        public bool ProcessCommand(ICommand command, out Dongle_Status status, bool sendError = true)
        {
            //Make sure only one command is executed at a time
            lock (_executeMutex)
            {
                lock (_executeCommandMutex)
                {
                    _executeCommand = command;
                }
                bool retVal = ExecuteTheCommand(sendError, out status);
                lock (_executeCommandMutex)
                {
                    // Clearing it makes late replies fall through to the event queue instead of
                    // matching a finished command.
                    _executeCommand = null;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Writes the current command, waits for its reply and interprets it; relocking
        /// _executeMutex is allowed because Monitor locks are reentrant for the same thread.
        /// </summary>
        private bool ExecuteTheCommand(bool sendError, out Dongle_Status status)
        {
            lock (_executeMutex)
            {
                // Clearing the signal and the stored reply before writing keeps a stale reply from
                // being taken for this command.
                _executeReplyReceivedSignal.Reset();
                _executeReply = null;

                string send = _executeCommand.FwCommand;
                status = Dongle_Status.Unknown_Error;

                try
                {

                    uint bytesWritten = 0;
                    // Byte count uses send.Length because ASCII encodes one byte per character.
                    status = Write_Bt(Encoding.ASCII.GetBytes(send), (uint)send.Length, ref bytesWritten);
                    // After a reset the dongle answers at the standard speed, so the UART is
                    // switched back once the command has left the transmit buffer.
                    if(_executeCommand is Reset_Command)
                    {
                        uint tx_bytes = 1;
                        int tx_timeout = 10;
                        // Polls the transmit queue up to 10 times, about 1 ms apart, before
                        // changing speed even if bytes remain.
                        while(tx_bytes > 0 && (tx_timeout-- > 0))
                        {
                            _myFtdiDevice.GetTxBytesWaiting(ref tx_bytes);
                            System.Threading.Thread.Sleep(1);
                            OdsTrace.Instance.WriteVerbose($"OTOair2: Tx bytes waiting {tx_bytes}");
                        }
                        _myFtdiDevice.SetBaudRate(StandardBaudRate);
                    }

                    if (bytesWritten != (uint)send.Length || status != Dongle_Status.Success)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (sendError)
                        SendError(new Exception("ExecuteTheCommand failed to write to COM port: " + ex.Message));
                    return false;
                }

                // Each command supplies its own wait in milliseconds; BRN_Command(500) uses 500.
                if (!_executeReplyReceivedSignal.WaitOne(_executeCommand.TimeToWaitForReply))
                {
                    status = Dongle_Status.Unknown_Error;
                    if (sendError)
                        SendError(new Exception("ExecuteTheCommand did not get reply for " + send));
                    return false;
                }
                // A NACK matches any running command, so it ends the wait as a failure.
                if (_executeReply.StartsWith("NACK"))
                {
                    status = Dongle_Status.Unknown_Error;
                    // Strips "NACK " and ";", e.g. "NACK 2;" gives 2, stored on the command so
                    // callers such as the EVER check can read it; non-numeric text makes
                    // Int32.Parse throw.
                    _executeCommand.Error = Int32.Parse(Regex.Replace(_executeReply, "NACK |;", ""));
                    string message = "";
                    _nackDescriptions.TryGetValue(_executeCommand.Error, out message);
                    OdsTrace.Instance.WriteVerbose($"{LOGGING_STATEMENT_PREFIX}NACK {_executeCommand.Error} error received, message: {message}");
                    return false;
                }
                try
                {
                    _executeCommand.InterpretReply(_executeReply);

                    // A CONNECT reply that parses but has a non-zero state still returns true,
                    // with status BT_Connection_not_established.
                    if (_executeCommand is CONNECT_Command && (_executeCommand as CONNECT_Command).ConnectionState != 0x0000) //success
                    {
                        status = Dongle_Status.BT_Connection_not_established;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    if (sendError)
                        SendError(new Exception("ExecuteTheCommand(" + _executeCommand.FwCommand + ") = " + _executeReply, ex));
                    return false;
                }
            }
        }

        /// <summary>
        /// Decides whether a line is the reply to cmd: any line for AnyTextCommand, any NACK, or
        /// the reply prefix followed by a space or ';'. With prefix "BRN", "BRN 1;" and "BRN;"
        /// match while "BRNX;" and "BRN" do not.
        /// </summary>
        internal static bool BelongsToCommand(ICommand cmd, string read)
        {
            if (cmd == null)
                return false;

            if (cmd is AnyTextCommand)
                return true;

            if (read.StartsWith("NACK"))
                return true;

            if (read.Length > cmd.ReplyPrefix.Length && read.StartsWith(cmd.ReplyPrefix) &&
                (read[cmd.ReplyPrefix.Length] == ' ' || read[cmd.ReplyPrefix.Length] == ';'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same prefix rule as BelongsToCommand, applied to the SubReplyPrefix of a SEARCH command;
        /// other commands never have sub-replies.
        /// </summary>
        internal static bool IsSubReplyCommand(ICommand cmd, string read)
        {
            if (cmd == null)
                return false;

            if (cmd is SEARCH_Command)
            {
                SEARCH_Command c = (SEARCH_Command)cmd;

                if ((c.SubReplyPrefix != null) &&
                    read.Length > c.SubReplyPrefix.Length && read.StartsWith(c.SubReplyPrefix) &&
                (read[c.SubReplyPrefix.Length] == ' ' || read[c.SubReplyPrefix.Length] == ';'))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Gets comport name if connected.
        /// </summary>
        /// <returns>Returns an empty string if the dongle is not open.</returns>
        public string GetPortName()
        {
            // Unlike GetComPort this neither uses the cached name nor changes DTR.
            var result = string.Empty;

            if (IsOpen)
            {
                _myFtdiDevice.GetCOMPort(out result);
            }

            return result;
        }

        #endregion
    }
}
