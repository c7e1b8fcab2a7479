using System;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BriteMex.GuiTools;
using Microsoft.Win32;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.LowLevelUtility.Devices;

namespace BriteMex.Drivers
{
    [Guid("F27647DD-1197-436D-843F-9754370115E8")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class BTSerial : IBTSerial, ISerialCom, IDeviceScan, IDisposable, ILocalBTSerial
    {
        #region Private Members
        private class DongleTypes
        {
            public Type DongleHandler { get; set; }

            public Type FwUpgradeServiceInterfaceType { get; set; }

            public Type OtoAirFwUpgrInfoType { get; set; }
        }

        private const int vendorId = 0xC33;
        private const string donglePortName = "OTOair";
        
        private static object myLock = new Object();
        private static object currentContext = null;
        private static int refCount = 0;
        private static Dictionary<int, DongleTypes> _deviceDictionary = new Dictionary<int, DongleTypes> {
            {
                37, new DongleTypes
                                         {
                                            DongleHandler = typeof(OtoAirHandler),
                                            FwUpgradeServiceInterfaceType = typeof(FirmwareUpgrade),
                                            OtoAirFwUpgrInfoType = typeof(FirmwareUpgrade)
                                         }
            },
            {
                64, new DongleTypes
                                         {
                                            DongleHandler = typeof(OtoAir2.OtoAir2Handler),
                                            FwUpgradeServiceInterfaceType = typeof(OtoAir2.Otoair2FirmwareUpgrade),
                                            OtoAirFwUpgrInfoType = typeof(OtoAir2.Otoair2FirmwareUpgrade)
                                         }
            }
        };

        private List<HwDeviceListener> _listeners = new List<HwDeviceListener>();
        private static Dictionary<object, EventSetForSerialCom> contextEventsForSerialCom = new Dictionary<object, EventSetForSerialCom>();
        private static Dictionary<object, EventSetForScanning> contextEventsForScanning = new Dictionary<object, EventSetForScanning>();
        private static Dictionary<object, bool> online = new Dictionary<object, bool>();


        private static IBtDongle _dongle;

        private static IBtDongleFwUpgrade _dongleUpgrade;

        private BriteMex.GuiTools.IFwUpgradeServiceInterface _fwUpgradeCommonObject;  // Used to implement INewFirmwareAvailable

        private IOtoAirFwUpgrInfo _otoAirFwUpgradeInfo;  // Used to implement IOtoAirFwUpgrInfo

        private static string firmwareVersion = "0.0.0";
        private static string _currentDongleSerialNumber = null;

        private bool scanningDevices = false;
        private bool abortDeviceScan = false;
        private Thread scanThread = null;
        private int[] codArray;

        private bool pollMode;
        private bool flushReceiveBuffer;
        private bool readyForReply;

        private static ManualResetEvent receiveThreadRunning = new ManualResetEvent(false);
        private static Thread receiveThread = null;
        private static bool stopReceiveThread = false;

        private bool disposed = false;
        private static BTDongleDLL.DebugLogCallback debugCallBack = new BTDongleDLL.DebugLogCallback(BTSerial.BtsLibDebugPrint);
        #endregion

        #region Asynchronous Events
        public event BoolEventHandler BTTechnologyChangedEvent;
        #endregion

        #region Constructor/Destructor
        public BTSerial()
        {
            // refCount counts live instances outside the lock. Only the first instance tries to
            // bring up a dongle here; later ones share the static _dongle.
            refCount++;

            lock (myLock)
            {
                bool dongleInitialized = (_dongle != null);
                // One listener is created per supported product id. The first connected product
                // with a usable IBtDongle handler becomes the shared dongle.
                foreach (var kvp in _deviceDictionary)
                {
                    HwDeviceListener l = new HwDeviceListener(vendorId, (ushort)kvp.Key, DevClassGuid.GUID_DEVINTERFACE_USB_DEVICE);
                    DongleTypes dongleInfo;

                    // if we are connected then try and find the dongle
                    if (!dongleInitialized && refCount == 1 && l.IsConnected() && _deviceDictionary.TryGetValue(kvp.Key, out dongleInfo)
                        && dongleInfo.DongleHandler != null && typeof(IBtDongle).IsAssignableFrom(dongleInfo.DongleHandler))
                    {
                        IBtDongle btDongle = Activator.CreateInstance(dongleInfo.DongleHandler) as IBtDongle;
                        if (btDongle != null)
                        {
                            LocalInitialize(btDongle, kvp.Key);
                            dongleInitialized = true;
                            _dongle = btDongle;

                            if (typeof(IBtDongleFwUpgrade).IsAssignableFrom(dongleInfo.DongleHandler))
                            {
                                _dongleUpgrade = _dongle as IBtDongleFwUpgrade;
                            }
                        }
                    }
                    
                    HwMonitor.Instance.AddListener(l);
                    l.StatusChanged += new Action<HwDeviceListener>(listener_StatusChanged);

                    _listeners.Add(l);
                }
            }

            // Per-instance event sets and online state are keyed by this instance in static
            // dictionaries. Constructing twice with the same key would throw, and the entries are
            // never removed here.
            contextEventsForScanning.Add(this, new EventSetForScanning());
            contextEventsForSerialCom.Add(this, new EventSetForSerialCom());
            online.Add(this, false);

            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
        }

        ~BTSerial()
        {
            OdsTrace.Instance.WriteInfo("~BTSerial");
            Dispose(false);
        }
        #endregion

        #region IBTSerial, ISerialCom implementation
        /// <summary>
        /// Gets the name of the serial port that the dongle is attached to.
        /// </summary>
        public string DonglePortName
        {
            get { return BTSerial.donglePortName; }
        }

        /// <summary>
        /// Gets the IBtDongleFwUpgrade interface implemented for the attached device.
        /// </summary>
        public IBtDongleFwUpgrade DongleFwUpgrade
        {
            get
            {
                return _dongleUpgrade;
            }
        }

        /// <summary>
        /// Gets or sets if a OTOair dongle is attempting to launch a firmware update
        /// </summary>
        public bool IsDongleUpgrading { get; set; }

        private void listener_StatusChanged(HwDeviceListener listener)
        {
            switch (listener.Status)
            {
                case HwDeviceStatus.Connected:
                    OdsTrace.Instance.WriteVerbose("Hardware monitor detected dongle was connected");
                    // The 200 ms pause gives the newly connected device time before the technology
                    // change is signalled.
                    Thread.Sleep(200);

                    // If we are not currently connected to a BTDongle notify Device Manager
                    if (_dongle == null)
                    {
                        // No BT dongle connected signal to device manager
                        OdsTrace.Instance.WriteVerbose("No other dongle is already connected signal to device manager");
                        if (this.BTTechnologyChangedEvent != null)
                        {
                            this.BTTechnologyChangedEvent(this, new BoolEventArgs(true));
                        }
                    }

                    break;

                case HwDeviceStatus.Disconnected:
                    // only update the dongle if the currently connected dongle was disconnected
                    if (_dongle != null && IsListenerMatchingPid(listener, _dongle.ProductId))
                    {
                        // The version is reset before teardown, so FirmwareVersion reads "0.0.0"
                        // whenever no dongle is present.
                        firmwareVersion = "0.0.0";
                        DisconnectDongle();
                        _dongle.Dispose();
                        _dongle = null;
                        _dongleUpgrade = null;

                        OdsTrace.Instance.WriteVerbose("Hardware monitor detected dongle was disconnected");

                        // if we are in the middle of an upgrade then we dont to signal that we lost the dongle
                        if (this.IsDongleUpgrading)
                        {
                            OdsTrace.Instance.WriteVerbose("Dongle is upgrading firmware so dont try to find another dongle");
                            break;
                        }

                        // our current dongle was disconnected, try to find another
                        OdsTrace.Instance.WriteVerbose("Trying to search for another dongle");
                        if (!TryInitializeDongle())
                        {
                            // No other BT dongle found try to signal device manager
                            OdsTrace.Instance.WriteVerbose("No other dongle found signaling that to device manager");
                            if (this.BTTechnologyChangedEvent != null)
                            {
                                this.BTTechnologyChangedEvent(this, new BoolEventArgs(false));
                            }
                        }
                        else
                        {
                            // found another dongle to connect to
                            OdsTrace.Instance.WriteVerbose("Other dongle found.");
                        }
                    }
                    break;
            }
        }

        void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                OdsTrace.Instance.WriteVerbose("BTSerial: Suspend/Hibernate detected, disconnect dongle.");
                DisconnectDongle();
                OdsTrace.Instance.WriteVerbose("BTSerial: Suspend/Hibernate detected, dongle disconnected.");
            }
        }

        private void LocalInitialize(IBtDongle btDongle, int pid)
        {
            DongleInfo s = new DongleInfo();
            Dongle_Status rv = Dongle_Status.Unknown_Error;

            // The lock is re-entrant, so the call from the constructor, which already holds
            // myLock, does not deadlock.
            lock (myLock)
            {
                // respond to dongle disconnect while we are still trying to find a dongle to connect to
                if (!btDongle.Initialize())
                    return;

                int scanDeviceCount = 0;
                IEnumerable<UsbEntry> usbScanResult;
                rv = btDongle.Scan_Usb(vendorId, pid, out usbScanResult, 20, ref scanDeviceCount);

                if (rv == Dongle_Status.Success && scanDeviceCount > 0)
                {
                    OdsTrace.Instance.WriteInfo(string.Format("OTOair Initialize: USB scan succeed device count = {0}", scanDeviceCount));

                    // Disconnect all dongles
                    btDongle.Disconnect_Usb();

                    UsbEntry usbdevice = usbScanResult.FirstOrDefault();
                    rv = btDongle.Connect_Usb(ref usbdevice);
                    // The serial number is recorded even if the connect failed.
                    CurrentDongleSerialNumber = btDongle.GetSerialNumber(usbdevice);
                    if (rv != Dongle_Status.Success)
                    {
                        OdsTrace.Instance.WriteVerbose(string.Format("ConnectDongle Failed! errorcode: {0}", rv));
                        OdsTrace.Instance.WriteError(string.Format("OTOair Initialize: BT Dongle connect_usb failed, return code = {0}", rv));
                    }
                    else
                    {
                        OdsTrace.Instance.WriteVerbose("ConnectDongle Succeeded!");
                        OdsTrace.Instance.WriteInfo("OTOair Initialize: BT Dongle found");

                        // Sets the Bluetooth timeouts, with 2000 as the second value, as soon as
                        // the connect succeeds.
                        btDongle.Set_Timeout_Bt(0, 2000);

                        rv = btDongle.Get_Device_Info(ref s);
                        if (rv == Dongle_Status.Success)
                        {
                            firmwareVersion = String.Format("{0}.{1}.{2}", s.Version_major, s.Version_minor, s.Version_patch);
                            OdsTrace.Instance.WriteVerbose(string.Format("OTOair Initialize: Dongle fw version: {0}.{1}.{2}", s.Version_major, s.Version_minor, s.Version_patch));
                            OdsTrace.Instance.WriteVerbose(string.Format("OTOair Initialize: Dongle Address: {0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", s.Addr[0], s.Addr[1], s.Addr[2], s.Addr[3], s.Addr[4], s.Addr[5]));
                        }
                        else
                        {
                            OdsTrace.Instance.WriteError(string.Format("OTOair Initialize: BT Dongle get_dev_info failed, return code = {0}", rv));
                        }
                    }
                }
                else if (rv == Dongle_Status.Success)
                {
                    OdsTrace.Instance.WriteInfo(string.Format("OTOair Initialize: BT Dongle not found"));
                }
                else
                {
                    OdsTrace.Instance.WriteVerbose(string.Format("OTOair Initialize: USB scan failed return code = {0}", rv));
                }
            }
        }

        private bool TryInitializeDongle()
        {
            bool foundDongle = false;

            foreach (HwDeviceListener l in _listeners)
            {
                if (l.IsConnected())
                {
                    foreach (var kvp in _deviceDictionary)
                    {
                        if (IsListenerMatchingPid(l, kvp.Key))
                        {
                            DongleTypes dongleInfo;
                            if (_deviceDictionary.TryGetValue(kvp.Key, out dongleInfo) && dongleInfo.DongleHandler != null &&
                                typeof(IBtDongle).IsAssignableFrom(dongleInfo.DongleHandler))
                            {
                                IBtDongle btDongle = Activator.CreateInstance(dongleInfo.DongleHandler) as IBtDongle;
                                if (btDongle != null)
                                {
                                    // Upgrade helpers are tied to the previous product's types, so
                                    // they are dropped before switching handlers.
                                    DisposeFirmwareUpgradeComponents();

                                    LocalInitialize(btDongle, kvp.Key);
                                    foundDongle = true;
                                    _dongle = btDongle;

                                    if (typeof(IBtDongleFwUpgrade).IsAssignableFrom(dongleInfo.DongleHandler))
                                    {
                                        _dongleUpgrade = _dongle as IBtDongleFwUpgrade;
                                    }

                                    // Returns at the first connected listener with a usable
                                    // handler; remaining listeners are not tried.
                                    return foundDongle;
                                }
                            }
                        }
                    }
                }
            }

            return foundDongle;
        }

        public Dongle_Status DisconnectDongle()
        {
            // Clears the serial number even when no dongle is held. The current owner is marked
            // offline and told the port closed, with false meaning not an error.
            CurrentDongleSerialNumber = null;
            
            Dongle_Status rv = Dongle_Status.Success;
            if (_dongle != null)
            {
                rv = _dongle.Disconnect_Usb();
                if (rv == Dongle_Status.Success)
                {
                    OdsTrace.Instance.WriteVerbose("DisconnectDongle Succeeded!");
                }
            }
            StopReceiveThread();
            OdsTrace.Instance.WriteVerbose("Stopped recieve thread");
            if ((currentContext != null) && (online[currentContext]))
            {
                online[currentContext] = false;
                contextEventsForSerialCom[currentContext].RaisePortClosed(new BoolEventArgs(false));
            }

            return rv;
        }

        /// <summary>
        /// This function provides the debug output from the lib.
        /// Called only when you use it with the logdebug option.
        /// </summary>
        /// <param name="logText"></param>
        public static void BtsLibDebugPrint(System.Text.StringBuilder logText)
        {
            OdsTrace.Instance.WriteInfo("OTOair Debug Print: " + logText.ToString());
        }

        public bool IsAvailalable
        {
            get
            {
                bool foundDeviceListener = false;
                // Check if there are any devices attached
                foreach (HwDeviceListener l in _listeners)
                {
                    // Reports the adapter available if the cached status or a live check says it
                    // is connected.
                    if (l.Status == HwDeviceStatus.Connected || l.IsConnected())
                    {
                        foundDeviceListener = true;
                        break;
                    }
                }

                // We didnt find any listeners that indicated they had potential dongles then we fail
                if (!foundDeviceListener)
                {
                    OdsTrace.Instance.WriteVerbose("IsAvailalable: Hardware monitor couldnt find dongle");
                    return false;
                }

                // We found a listener that says it could potentially be a dongle
                // If we dont already have a dongle then we should try and find one
                if (_dongle == null)
                {
                    if (!TryInitializeDongle())
                    {
                        OdsTrace.Instance.WriteVerbose("IsAvailalable: TryInitializeDongle couldnt find dongle");
                    }
                }

                // If we think we have a valid updated dongle try and query it
                if (_dongle != null)
                {
                    DongleInfo dongleInfo = new DongleInfo();
                    if (_dongle.Get_Device_Info(ref dongleInfo) == Dongle_Status.Success)
                    {
                        return true;
                    }

                    // If we failed our first call to the dongle try once to reinit the client incase the dongle connects and then try again
                    // by updating the handle we free our idle time on the other drivers only spin up this one after the others are shut down
                    // or it is connected
                    if (TryInitializeDongle() && _dongle.Get_Device_Info(ref dongleInfo) == Dongle_Status.Success)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the firmware version as reported by the dongle
        /// </summary>
        public string FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        /// <summary>
        /// Gets the serial number of the currently connected dongle
        /// </summary>
        public string CurrentDongleSerialNumber
        {
            get { return _currentDongleSerialNumber; }
            set { _currentDongleSerialNumber = value; }
        }

        /// <summary>
        /// Gets/Returns the set of Run-time events that responds to an event in or for the 
        /// implemented interface.
        /// <para>
        /// <remarks>
        /// The RuntimeEventSet is valid only for events that will never change during session.
        /// Coupled with required InstanceIdentifier gives sequential events location so when client 
        /// chooses to connect to an event, never be unconnected in its thread. 
        /// </remarks>
        /// </para>
        /// </summary>
        public IEventSetForSerialCom SerialComEventSet
        {
            get { return contextEventsForSerialCom[this]; }
        }

        /// <summary>
        /// This method Opens the communication link with regard to the object given (typically a string
        /// with a bluetooth address).
        /// </summary>
        /// <param name="connectInfo">
        /// <para>
        ///  <code>connectInfo</code>is an <see cref="IConnectInfo"/>object that indicates the port to open or a BT address
        /// </para>
        /// </param>
        /// <returns>
        /// <para>
        ///  <code>true</code>if the call is successfull
        /// </para>
        /// </returns>
        public bool Open(IConnectInfo connectInfo)
        {
            // Call concrete open method..
            return Open(connectInfo.MACAddress, false);
        }

        /// <summary>
        /// Opening by COM port name is not supported by the dongle.
        /// </summary>
        bool ISerialCom.Open(string comPort)
        {
            throw new NotSupportedException();
        }

        bool IBTSerial.Open(byte[] macAddress, bool pollMode)
        {
            return Open(macAddress, pollMode);
        }

        private bool Open(byte[] macAddress, bool pollMode)
        {
            // Poll mode arms a one-time flush of stale receive data at the next Send.
            // readyForReply is cleared so data that arrives before that Send is not handed to the
            // client.
            if (pollMode)
                flushReceiveBuffer = true;
            readyForReply = false;

            SwitchContext(this);

            // set polling flag
            this.pollMode = pollMode;

            Dongle_Status rv = Dongle_Status.Unknown_Error;

            // The four bytes are the ASCII digits '1' to '4', passed as the pairing PIN.
            byte[] PinCode = new byte[] { 0x31, 0x32, 0x33, 0x34 };

            try
            {
                OdsTrace.Instance.WriteInfo(string.Format("OTOair Open: Connect to device address: {0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    macAddress[0], macAddress[1], macAddress[2], macAddress[3], macAddress[4], macAddress[5]));
                rv = _dongle.Connect_Bt(macAddress, PinCode);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
            }
            
            if (rv == Dongle_Status.Success)
            {
                online[this] = true;
                OdsTrace.Instance.WriteVerbose("OTOair Open: Device connected successfully.");

                // start receive thread
                if (!pollMode && receiveThread == null)
                {
                    // Open reports failure if the receive thread does not signal startup within
                    // 500 ms, even though the Bluetooth link is connected.
                    online[this] = StartReceiveThread();
                }

                // stop receive thread
                if (pollMode && receiveThread != null)
                {
                    StopReceiveThread();
                }
            }
            else
            {
                OdsTrace.Instance.WriteError(string.Format("OTOair Open: Failed return code {0}", rv));
                online[this] = false;
            }
            return online[this];
        }

        /// <summary>
        /// Useful when multiple instances of opening file property pages is possible. The instance that
        /// currently has the dongle, is the instance that should open. If this instance does not have
        /// the dongle, the last instance that opened will now steal communication from the instance that
        /// first had the dongle.
        /// </summary>
        /// <param name="newContext"></param>
        private void SwitchContext(object newContext)
        {
            // Re-opening by the current owner does nothing. Another instance that is online is
            // closed first, and the following pause totals about 1 s.
            if ((currentContext != null) && (currentContext == this))
                return;

            // Before switching context, close any context using the dongle
            if ((currentContext != null) && online[currentContext])
            {
                LocalClose(currentContext);
                for (int i = 0; i < 100; i++)
                    Thread.Sleep(10);
            }
            // Ownership passes to the last caller, even if the previous owner was online; the
            // dongle link is shared across all instances.
            currentContext = newContext;
        }

        public void Close()
        {
            if ((currentContext != null) && (currentContext == this))
                LocalClose(this);
            else
                OdsTrace.Instance.WriteVerbose("OTOair Close: You are not the current context, Close is ignored. Your context = " + this.ToString());
        }

        private void LocalClose(object context)
        {
            // Only currentContext's online entry is touched by callers, so the dictionary lookup
            // below expects a registered context.
            if (currentContext == null) return;

            if (online[context])
            {
                online[context] = false;
                OdsTrace.Instance.WriteVerbose("OTOair Close: Disconnect device");

                _dongle.Disconnect_Bt();

                contextEventsForSerialCom[context].RaisePortClosed(new BoolEventArgs(false));
                OdsTrace.Instance.WriteVerbose("OTOair Close: Exit");
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("OTOair Close: Tried to close even though the client was not connected");
            }
        }

        private bool StartReceiveThread()
        {
            bool retVal = true;

            // start receive thread
            stopReceiveThread = false;
            OdsTrace.Instance.WriteVerbose("Starting receive thread.");
            receiveThread = new Thread(new ThreadStart(ReceiveThread));
            receiveThread.Name = "OTOairRx";
            receiveThread.Priority = ThreadPriority.Normal;
            receiveThread.Start();
            // ReceiveThread sets this event after its first read that succeeds with zero bytes or
            // fails. Nonzero first reads do not signal it.
            if (!receiveThreadRunning.WaitOne(500))
            {
                retVal = false;
                OdsTrace.Instance.WriteError(string.Format("OTOair Open: Signal missing - receive thread failed to start."));
                receiveThread = null;
            }

            return retVal;
        }

        private void StopReceiveThread()
        {
            OdsTrace.Instance.WriteVerbose("OTOair Close: Stopping receive thread");
            if (receiveThread != null)
            {
                try
                {
                    stopReceiveThread = true;
                    // If the thread does not exit within 500 ms, the reference is still dropped
                    // and the event reset, so the old thread may keep running until it next checks
                    // the stop flag.
                    if (receiveThread.Join(500))
                    {
                        OdsTrace.Instance.WriteVerbose("OTOair Close: Stopped");
                    }
                }
                catch
                {
                    OdsTrace.Instance.WriteVerbose("OTOair Close: An exception occured. The Receive Thread probably failed and closed by itself");
                }
                finally
                {
                    receiveThread = null;
                    receiveThreadRunning.Reset();
                }
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("OTOair Close: Receive thread not running");
            }
        }

        private void ReceiveThread()
        {
            Dongle_Status rv = Dongle_Status.Unknown_Error;
            byte[] buffer = new byte[2000];
            uint length = 0;
            int i = 0;
            bool startupOK = true;
            OdsTrace.Instance.WriteVerbose("OTOair ReceiveThread: Running");

            while (!stopReceiveThread)
            {
                // While _dongle is null the loop spins without sleeping until it is stopped.
                if (_dongle != null)
                {
                    rv = _dongle.Read_Bt(buffer, 2000, ref length);
                    if (rv == Dongle_Status.Success)
                    {
                        if (length > 0)
                        {
                            if (readyForReply)
                            {
                                // Data goes to whichever instance currently owns the link, first
                                // as one block and then byte by byte.
                                contextEventsForSerialCom[currentContext].RaiseBytesReady(new BytesEventArgs(buffer.Take((int)length).ToArray()));
                                for (i = 0; i < (long)length; i++)
                                {
                                    contextEventsForSerialCom[currentContext].RaiseByteReady(new ByteEventArgs(buffer[i]));
                                }
                            }
                            else
                            {
                                StringBuilder t = new StringBuilder();
                                for (int i2 = 0; i2 < length; i2++)
                                    t.Append(String.Format("{0:X2}", buffer[i2]));
                                OdsTrace.Instance.WriteWarning(String.Format("Data received before first command ({0} bytes: {1})", length, t));
                            }
                        }
                        else if (startupOK)
                        {
                            receiveThreadRunning.Set();
                            startupOK = false;
                        }

                        // A successful read is followed by a 5 ms pause, which keeps the loop from
                        // spinning.
                        Thread.Sleep(5);
                    }
                    else
                    {
                        if (startupOK)
                        {
                            receiveThreadRunning.Set();
                            startupOK = false;
                        }

                        OdsTrace.Instance.WriteVerbose(string.Format("BTSerial ReceiveThread: _dongle.Read_Bt failed, return code = {0}.  Stopping receive thread...", rv));
                        // A read failure ends the thread and clears the shared reference, so the
                        // next event-mode Open starts a new one.
                        receiveThreadRunning.Reset();
                        receiveThread = null;
                        break;
                    }
                }
            }
            OdsTrace.Instance.WriteVerbose("OTOair ReceiveThread: Stopped");
        }

        /// <summary>
        /// Gets a <see cref="Boolean"/> value indicating whether or not the connection has been opened.
        /// <para>Return <code>true</code> if the current client has opened the connection successfully</para>
        /// </summary>
        public bool Online
        {
            get { return online[this]; }
        }

        /// <summary>
        /// Send one byte over the communication link.
        /// </summary>
        /// <param name="tosend">Byte to write.</param>
        public void Send(byte tosend)
        {
            if (currentContext == null)
                return;
            if (currentContext != this)
                return;
            Send(new byte[] { tosend });
        }

        /// <summary>
        /// Send an array over the communication link.
        /// </summary>
        /// <param name="tosend">Bytes to write.</param>
        public void Send(byte[] tosend)
        {
            // Older OS versions (major version 5 or lower) use larger chunks
            int OTOAIR_CHUNK_SIZE = 200;
            if (Environment.OSVersion.Version.Major <= 5)
            {
                OTOAIR_CHUNK_SIZE = 512;
            }

            Dongle_Status rv = Dongle_Status.Unknown_Error;
            uint result = 0;
            byte[] sendBuf = new byte[OTOAIR_CHUNK_SIZE];
            int sendBufIndex = 0;
            int sendBufLength = 0;

            if (currentContext == null)
                return;
            if (currentContext != this)
                return;

            byte[] skipped;
            // In poll mode the first send after Open drains any pending data once, so a reply
            // can't be mixed with leftovers. SerialPoll keeps readyForReply false here, so the
            // drained bytes are traced rather than returned, and skipped is always empty.
            if (flushReceiveBuffer)
            {
                flushReceiveBuffer = false;
                SerialPoll(out skipped);
                if (skipped.Length > 0)
                    OdsTrace.Instance.WriteWarning(String.Format("Data flushed before sending command ({0} bytes)", skipped.Length));
            }
            // Setting this before the first write lets the receive thread or SerialPoll start
            // delivering data; bytes read before it are only traced.
            readyForReply = true;

            // An empty array still goes through the do/while once and issues a zero-length write.
            if (tosend.Length < OTOAIR_CHUNK_SIZE)
                sendBufLength = tosend.Length;
            else
                sendBufLength = OTOAIR_CHUNK_SIZE;

            //chunk querys that are bigger then the MTU (200bytes)
            do
            {
                Array.Copy(tosend, sendBufIndex, sendBuf, 0, sendBufLength);
                rv = _dongle.Write_Bt(sendBuf, (UInt16)sendBufLength, ref result);

                if (rv != Dongle_Status.Success)
                    OdsTrace.Instance.WriteVerbose(String.Format("OTOair Send: Error sending: return value: {0}", rv));

                // Each chunk write is followed by a 50 ms pause, so a send of n chunks takes at
                // least n*50 ms.
                Thread.Sleep(50);

                // The index always moves by a full chunk. The next length is whatever remains, or
                // a full chunk. With chunk 200 and 450 bytes the writes are 200, 200 and 50, and
                // the loop ends when the index reaches 600.
                sendBufIndex += OTOAIR_CHUNK_SIZE;
                int size;
                if ((sendBufIndex + OTOAIR_CHUNK_SIZE) > tosend.Length)
                {
                    size = tosend.Length - sendBufIndex;
                    sendBufLength = size;
                }
                else
                {
                    size = OTOAIR_CHUNK_SIZE;
                }
                sendBufLength = size;

            } while (sendBufIndex < tosend.Length);

            // Only the last chunk's status is checked here; earlier failures are traced inside the
            // loop and do not stop the send.
            if (rv != Dongle_Status.Success)
                OdsTrace.Instance.WriteVerbose(String.Format("OTOair Send: Error sending: return value: {0}", rv));
        }

        /// <summary>
        /// <code>ThrowException</code> Generate an asynchronous <see cref="ReceiveException"/>exception.
        /// <para>
        /// <remarks>
        /// <code>ThrowException</code>Must be used internal to the implemented class when an unexcepted exception 
        /// is thrown from within the class but where it is not the objects fault. The exception should 
        /// then be passed through this function in order to notify the client that something unexpected 
        /// occureed inside the component
        /// </remarks>
        /// </para>
        /// </summary>
        /// <param name="reason">Specifies the reason for the exception</param>
        public void ThrowException(string reason)
        {
            // On the receive thread a plain exception is thrown without closing anything. On any
            // other thread an online link is closed and PortClosed raised with true before
            // ReceiveException is thrown.
            if (Thread.CurrentThread == receiveThread)
            {
                throw new Exception(reason);
            }
            else if (online[this])
            {
                OdsTrace.Instance.WriteInfo("OTOair ThrowException: Closing connection start");
                this.Close();
                OdsTrace.Instance.WriteInfo("OTOair ThrowException: Closing connection end");
                contextEventsForSerialCom[this].RaisePortClosed(new BoolEventArgs(true));
                OdsTrace.Instance.WriteInfo("OTOair ThrowException: PortClosed Event raised");
            }
            OdsTrace.Instance.WriteInfo("OTOair ThrowException: Throw exception");
            throw new ReceiveException(reason);
        }

        /// <summary>
        /// Poll
        /// </summary>
        /// <param name="received"></param>
        public void SerialPoll(out byte[] received)
        {
            received = new byte[0];

            // Returns an empty array when offline or without a dongle. Calling it in event mode
            // throws because the receive thread owns reads then.
            if (!online[this] || _dongle == null)
                return;

            if (!pollMode)
                throw new InvalidOperationException();
            byte[] buffer = new byte[2000];
            uint bufferLength = 0;
            if ((_dongle.Read_Bt(buffer, 2000, ref bufferLength) == Dongle_Status.Success) && (bufferLength > 0))
            {
                if (readyForReply)
                {
                    received = new byte[bufferLength];
                    Array.Copy(buffer, received, bufferLength);
                }
                else
                    OdsTrace.Instance.WriteWarning(String.Format("Data received before first command ({0} bytes)", bufferLength));
            }
        }
        #endregion

        #region IDeviceScan implementation
        /// <summary>
        /// <code>ScanEventSet</code> Gets/Returns the set of Run-time events that responds to an event
        /// in or for the implemented interface used for scanning.
        /// </summary>
        public IEventSetForScanning ScanEventSet
        {
            get
            {
                return contextEventsForScanning[this];
            }
        }

        /// <summary>
        /// <code>AbortDeviceScan</code> Stops the extended scan in progress.
        /// </summary>
        public void AbortDeviceScan()
        {
            abortDeviceScan = true;
        }

        public ScanErrorCode Authenticate(string deviceAddress, ref string newComPort)
        {
            return ScanErrorCode.NO_ERROR;
        }

        /// <summary>
        /// IDeviceScan scans run on a background thread, while IBTSerial scans block the caller
        /// until the scan finishes.
        /// </summary>
        void IDeviceScan.DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray)
        {
            DeviceScan(friendlyNamePrefix, withRepair, codArray, false);
        }

        void IBTSerial.DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray)
        {
            DeviceScan(friendlyNamePrefix, withRepair, codArray, true);
        }

        void DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray, bool blocking)
        {
            OdsTrace.Instance.WriteVerbose("Enter DeviceScan");

            // A scan takes over the shared link like Open does, closing any other online owner.
            SwitchContext(this);

            // A second scan on the same instance throws; the flag is cleared only when ScanThread
            // ends.
            if (scanningDevices)
                throw new ReceiveException(StringResource.strScanningInProgress);

            if (!IsAvailalable)
            {
                contextEventsForScanning[this].RaiseOnDeviceScanError(new ScanErrorCodeEventArgs(ScanErrorCode.UNKNOWN_ERROR));
                return;
            }

            // Initialize device scan broadcast
            scanningDevices = true;
            abortDeviceScan = false;
            this.codArray = codArray;

            if (blocking)
            {
                OdsTrace.Instance.WriteVerbose("Start DeviceScan");
                this.ScanThread();
                OdsTrace.Instance.WriteVerbose("DeviceScan ended");
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("OTOair DeviceScan: Creating scan thread.");
                scanThread = new Thread(new ThreadStart(ScanThread));
                scanThread.Name = "OTOairScan";
                scanThread.Priority = ThreadPriority.Normal;
                scanThread.Start();
            }

            OdsTrace.Instance.WriteVerbose("OTOair DeviceScan: Starting scan thread initiated.");
        }

        void ScanThread()
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("OTOair ScanThread: Started");

                // An empty CoD list ends the scan with no progress or result events, though the
                // finally block still clears the flags.
                if (codArray.Length == 0)
                {
                    OdsTrace.Instance.WriteVerbose("OTOair ScanThread: No CoD returning...");
                    return;
                }

                Dongle_Status rv = Dongle_Status.Unknown_Error;

                // timeout is: number of inquiries * 20 sec
                int devicesFound = 0;
                // The progress total is 20 per class of device in the list, so 3 CoDs give a scale
                // of 60. The step values below are all expressed against this scale.
                int timeOutSeconds = codArray.Length * 20;
                int deviceScanProgress = 0;
                int updateProgressFactor;
                int counter = 0;

                foreach (int cod in codArray)
                {
                    counter++;
                    // Progress advances by 2 before each inquiry and by 10 after it; the
                    // assignment inside the argument updates the running value.
                    contextEventsForScanning[this].RaiseOnDeviceScanProgress(new DeviceScanProgressEventArgs(new DeviceScanProgress(String.Empty,
                        deviceScanProgress = deviceScanProgress + 2, timeOutSeconds)));

                    IEnumerable<BtEntry> btScanResult;
                    // One inquiry runs per device class, and abort is checked only between
                    // inquiries and results.
                    rv = _dongle.Scan_Bt(out btScanResult, 8, 10, ref devicesFound, cod);

                    // Check if we are asked to abort
                    if (abortDeviceScan)
                        break;

                    OdsTrace.Instance.WriteVerbose(String.Format("OTOair ScanThread: Scanning ended - return value={0} devices found={1}", rv.ToString(), devicesFound));
                    contextEventsForScanning[this].RaiseOnDeviceScanProgress(new DeviceScanProgressEventArgs(new DeviceScanProgress(String.Empty,
                        deviceScanProgress = deviceScanProgress + 10, timeOutSeconds)));

                    // Splits up to 8 progress units among the devices found by this inquiry, using
                    // integer division. 3 devices give 2 units each, 9 or more give 0, and none
                    // keeps 8, which goes unused because no device is reported.
                    updateProgressFactor = (devicesFound > 0) ? 8 / devicesFound : 8;

                    if (rv == Dongle_Status.Success)
                    {
                        foreach (BtEntry entry in btScanResult)
                        {
                            // An all-zero address is skipped and never raised as a found device.
                            if (!(((((((entry.DongleInfo.Addr[0] == 0) && (entry.DongleInfo.Addr[1] == 0)) && (entry.DongleInfo.Addr[2] == 0))
                                && (entry.DongleInfo.Addr[3] == 0)) && (entry.DongleInfo.Addr[4] == 0)) && (entry.DongleInfo.Addr[5] == 0))))
                            {
                                // Device found Save in cache
                                String name = string.Empty;

                                OdsTrace.Instance.WriteVerbose(String.Format("OTOair ScanThread: Device found {0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}, {6}",
                                    entry.DongleInfo.Addr[0], entry.DongleInfo.Addr[1], entry.DongleInfo.Addr[2], entry.DongleInfo.Addr[3], entry.DongleInfo.Addr[4], entry.DongleInfo.Addr[5], name));
                                contextEventsForScanning[this].RaiseOnDeviceScanDeviceFound(new IConnectInfoEventArgs(new ConnectInfo(
                                    entry.DongleInfo.Addr, name, "NA", donglePortName)));
                                OdsTrace.Instance.WriteVerbose("OTOair ScanThread: OnDeviceScanDeviceFound(..) returned");

                                // Tick UI
                                deviceScanProgress += updateProgressFactor;
                                if (deviceScanProgress != timeOutSeconds)
                                {
                                    contextEventsForScanning[this].RaiseOnDeviceScanProgress(new DeviceScanProgressEventArgs(new DeviceScanProgress(
                                        String.Empty, deviceScanProgress, timeOutSeconds)));
                                }
                            }

                            // Check if we are asked to abort
                            if (abortDeviceScan)
                                break;
                        }
                    }
                    else
                    {
                        OdsTrace.Instance.WriteVerbose(String.Format("OTOair ScanThread: btslib_scan_bt returned error={0}", rv));
                    }

                    // Check if we are asked to abort
                    if (abortDeviceScan)
                        break;

                    // Emits an intermediate step only when it differs from the total; the final
                    // 100% tick after the loop covers the last CoD. Integer division applies: 3
                    // CoDs give timeOutSeconds 60 and steps 20 and 40, and the 60 is left to the
                    // closing tick.
                    if ((counter * (timeOutSeconds / codArray.Length)) != timeOutSeconds)
                    {
                        contextEventsForScanning[this].RaiseOnDeviceScanProgress(new DeviceScanProgressEventArgs(new DeviceScanProgress(String.Empty,
                            counter * (timeOutSeconds / codArray.Length), timeOutSeconds)));
                    }
                }

                // Ensure that we tick 100% :)
                contextEventsForScanning[this].RaiseOnDeviceScanProgress(new DeviceScanProgressEventArgs(new DeviceScanProgress(String.Empty, timeOutSeconds, timeOutSeconds)));
                OdsTrace.Instance.WriteVerbose("OTOair ScanThread: Ending");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
            }
            finally
            {
                // Clearing both flags in finally lets a new scan start after errors or an abort.
                scanningDevices = false;
                abortDeviceScan = false;
            }
        }

        public ScanErrorCode RemoveDevice(string deviceAddress)
        {
            return ScanErrorCode.NO_ERROR;
        }

        public ScanErrorCode RepairConnection(string deviceAddress, ref string comPort)
        {
            return ScanErrorCode.NO_ERROR;
        }

        /// <summary>
        /// Get a string representation of the used technology
        /// </summary>
        /// <returns></returns>
        public string GetBtTechnology()
        {
            return OTOairDongle;
        }

        /// <summary>
        /// Get a <see cref="Boolean"/> value indicating if the component is curently in the process of 
        /// device scanning (extended scan)
        /// </summary>
        public bool ScanningDevices
        {
            get
            {
                return scanningDevices;
            }
        }
        #endregion

        #region IComDevMgmt implementation
        /// <summary>
        /// Get a string representation of the used technology
        /// </summary>
        public static string OTOairDongle = "OTOair";
        /// <summary>
        /// <code>GetConnectionTechnology</code>Retrieves the bluetooth technology.
        /// </summary>
        /// <returns>A <see cref="ConnectionTechnology"/> enumeration value indicating the connection technology in use</returns>
        public ConnectionTechnology GetConnectionTechnology()
        {
            return ConnectionTechnology.OTOairDongle;
        }
        #endregion

        #region IDispose methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteVerbose("BTSerial Dispose Entered");

            lock (myLock)
            {
                OdsTrace.Instance.WriteVerbose("BTSerial Dispose - Passed Lock");
                // Repeat Dispose calls do nothing. Each instance unhooks its own listeners and
                // power handler, and the shared dongle is released only when the last instance
                // goes.
                if (!this.disposed)
                {
                    OdsTrace.Instance.WriteVerbose("BTSerial Disposing");
                    this.disposed = true;

                    refCount--;

                    // Dispose the firmware upgrade object maintained by this instance.
                    DisposeFirmwareUpgradeComponents();

                    foreach (HwDeviceListener l in _listeners)
                    {
                        l.StatusChanged -= new Action<HwDeviceListener>(listener_StatusChanged);
                        HwMonitor.Instance.RemoveListener(l);
                    }

                    SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);

                    if (refCount == 0)
                    {
                        OdsTrace.Instance.WriteInfo("BTSerial Dispose - Refcount = 0 - unloading library");
                        StopReceiveThread();
                        DisconnectDongle();
                        if (_dongle != null)
                        {
                            _dongle.Dispose();
                            _dongle = null;
                        }
                        if (_dongleUpgrade != null)
                        {
                            _dongleUpgrade.Dispose();
                            _dongleUpgrade = null;
                        }
                        OdsTrace.Instance.WriteInfo("BTSerial Dispose library unloaded");
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the firmware upgrade components and clears the references to them.
        /// </summary>
        private void DisposeFirmwareUpgradeComponents()
        {
            // Dispose any IDisposable firmware objects and dereference for later garbage collection. 

            // Dispose _fwUpgradeCommonObject
            if (this._fwUpgradeCommonObject != null)
            {
                // The common upgrade object is cleared only if it is disposable, so a
                // non-disposable one stays cached.
                if (typeof(IDisposable).IsAssignableFrom(this._fwUpgradeCommonObject.GetType()))
                {
                    (this._fwUpgradeCommonObject as IDisposable).Dispose();
                    this._fwUpgradeCommonObject = null;
                }
            }

            // Dispose _otoAirFwUpgradeInfo
            if (this._otoAirFwUpgradeInfo != null)
            {
                ((IDisposable)this._otoAirFwUpgradeInfo).Dispose();
                this._otoAirFwUpgradeInfo = null;
            }
        }
        #endregion


        #region IOtoAirFwUpgrInfo Members

        /// <summary>
        /// Determines if the device is currently in firmware upgrade mode.
        /// </summary>
        /// <returns>True if device is in upgrade mode, false otherwise.</returns>
        public bool IsInUpgradeMode
        {
            get
            {
                // FwUpgrInfo creates the helper lazily for the current product and returns null
                // when no dongle is present or its product has no helper type.
                return (FwUpgrInfo() == null) ? false : FwUpgrInfo().IsInUpgradeMode;
            }
        }

        /// <summary>
        /// If the device is only capable of firmware upgrades, call this method to make the device switch to upgrade mode.
        /// </summary>
        /// <returns>True if success, false otherwise.</returns>
        public bool SetFwUpgradeMode()
        {
            return (FwUpgrInfo() == null) ? false : FwUpgrInfo().SetFwUpgradeMode();
        }

        /// <summary>
        /// Open the OTOair firmware upgrade dialog.
        /// </summary>
        public void LaunchFirmwareDialog()
        {
            if (this.NewFirmwareAvailableSync != null && this.FirmwareUpgradeObject() != null)
            {
                OdsTrace.Instance.WriteVerbose(String.Format("OTOair dongle firmware dialog launched. Current Firmware: {0} Firmware On Disk: {1}",
                    BTSerial.firmwareVersion, this.FirmwareUpgradeObject().FirmwareVersionOnDisk));
                // The event carries the current version, a fixed "0.0.5", and the version on disk.
                NewFirmwareAvailableSync(this, new NewFWAvailableCommonEventArgs(BTSerial.firmwareVersion, "0.0.5", FirmwareUpgradeObject().FirmwareVersionOnDisk));  
            }
        }

        #endregion

        #region INewFirmwareAvailable Members

        public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        /// <summary>
        /// Get the firmware upgrade object for the implemented interface, if it implements INewFirmwareAvailable.
        /// </summary>
        /// <returns>The object that implements INewFirmwareAvailable.</returns>
        public BriteMex.GuiTools.IFwUpgradeServiceInterface FirmwareUpgradeObject()
        {
            DongleTypes dongleInfo;
            
            // The helper is created once per dongle product with this instance as its constructor
            // argument. When the upgrade and info types are the same, one object serves both
            // roles.
            if (this._fwUpgradeCommonObject == null && _dongle != null && _deviceDictionary.TryGetValue(_dongle.ProductId, out dongleInfo) && dongleInfo != null)
            {
                if (dongleInfo.FwUpgradeServiceInterfaceType != null && typeof(BriteMex.GuiTools.IFwUpgradeServiceInterface).IsAssignableFrom(dongleInfo.FwUpgradeServiceInterfaceType))
                {
                    object obj = Activator.CreateInstance(dongleInfo.FwUpgradeServiceInterfaceType, new object[] { this });
                    this._fwUpgradeCommonObject = obj as BriteMex.GuiTools.IFwUpgradeServiceInterface;
                }

                if (dongleInfo.OtoAirFwUpgrInfoType != null && dongleInfo.FwUpgradeServiceInterfaceType == dongleInfo.OtoAirFwUpgrInfoType &&
                    typeof(IOtoAirFwUpgrInfo).IsAssignableFrom(dongleInfo.OtoAirFwUpgrInfoType))
                {
                    this._otoAirFwUpgradeInfo = this._fwUpgradeCommonObject as IOtoAirFwUpgrInfo;
                }
            }

            return this._fwUpgradeCommonObject;
        }
        #endregion
        
        #region IOtoAirFwUpgrInfo implementation
        public IOtoAirFwUpgrInfo FwUpgrInfo()
        {
            DongleTypes dongleInfo;
            
            // Mirrors FirmwareUpgradeObject: the info helper is created once, and when both types
            // match it is reused as the common upgrade object.
            if (this._otoAirFwUpgradeInfo == null && _dongle != null && _deviceDictionary.TryGetValue(_dongle.ProductId, out dongleInfo) && dongleInfo != null)
            {
                if (dongleInfo.OtoAirFwUpgrInfoType != null && typeof(IOtoAirFwUpgrInfo).IsAssignableFrom(dongleInfo.OtoAirFwUpgrInfoType))
                {
                    object obj = Activator.CreateInstance(dongleInfo.OtoAirFwUpgrInfoType, new object[] { this });
                    this._otoAirFwUpgradeInfo = obj as IOtoAirFwUpgrInfo;
                }

                if (dongleInfo.FwUpgradeServiceInterfaceType != null && dongleInfo.OtoAirFwUpgrInfoType == dongleInfo.FwUpgradeServiceInterfaceType &&
                    typeof(BriteMex.GuiTools.IFwUpgradeServiceInterface).IsAssignableFrom(dongleInfo.FwUpgradeServiceInterfaceType))
                {
                    this._fwUpgradeCommonObject = this._otoAirFwUpgradeInfo as BriteMex.GuiTools.IFwUpgradeServiceInterface;
                }

            }

            return this._otoAirFwUpgradeInfo;
        }
        #endregion



        #region ILocalBTSerial implementation
        /// <summary>
        /// Get a string representing the com port the device is attached to.
        /// </summary>
        /// <returns>A string representing the com port the device is attached to, or else null.</returns>
        public string GetComPort()
        {
            return _dongle?.GetComPort();
        }
        #endregion ILocalBTSerial implementation



        private bool IsListenerMatchingPid(HwDeviceListener listener, int pid)
        {
            string pidString = string.Format("pid_{0}", pid.ToString("x4"));

            if (listener.SubDevPath.Contains(pidString))
            {
                return true;
            }
            return false;
        }
    }
}
