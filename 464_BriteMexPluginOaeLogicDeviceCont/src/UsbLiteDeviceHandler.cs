/*
 * Manages one USB OAE device through the IUsbLite interface, choosing between a real and a test
 * implementation and tracking whether a suitable device is attached. The constructor loads the
 * interface library from the "Oae" folder under the install directory into both implementations
 * and starts a background thread. That thread polls for a device and moves ConnectionState through
 * Disconnected, Connecting and Connected, raising ConnectionStateChanged on each change. On
 * connect it initializes the device and caches its calibration data for GetCalibrationDate.
 * Dispose signals the thread to stop and waits for it before releasing the test device.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;

using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>
    /// Handler for USBLite device.
    /// </summary>
    public class UsbLiteDeviceHandler : IDisposable
    {
        #region DeviceInUse enum

        /// <summary>
        /// Which implementation the poll loop talks to; Tristate means a switch was requested while
        /// a connection was open, so polling pauses until the connection is dropped.
        /// </summary>
        private enum DeviceInUse
        {
            RealDevice,
            TestDevice,
            Tristate
        }

        #endregion

        #region Fields

        private string dllLocation; // The OAE interface directory location
        /// <summary>
        /// Set to ask the poll loop to exit; cleared again by the loop's finally block, so a stop
        /// request only counts for the thread that is running.
        /// </summary>
        private bool requestDevicePresentThreadStop;
        /// <summary>
        /// Set after the thread starts and cleared when it exits; StopOaeDeviceStateThread spins on
        /// it.
        /// </summary>
        private bool devicePresentThreadRunning;
        private Thread oaeDeviceStateThread;
        private string dllVersion;

        /// <summary>
        /// The implementation currently in use, always one of the two below; swapped only by the
        /// constructor, the poll loop while disconnected, or the Device setter.
        /// </summary>
        private IUsbLite usbLiteDevice;
        private IUsbLite realDevice;
        private IUsbLite testDevice;
        private DeviceInUse deviceInUse;

        /// <summary>
        /// Filled by Initialize on each connect and read by GetCalibrationDate.
        /// </summary>
        private readonly IHSOtoCalType calType = new IHSOtoCalType();
        private readonly bool forceUseTestDevice;

        /// <summary>
        /// Only a device reporting this product type counts as available in the poll loop.
        /// </summary>
        internal const int ProductTypeCapella2 = 28;
        private bool pollDevicePresence = true;

        #endregion

        #region Constructor

        /// <summary>
        /// With forceUseTestDevice false, the static UsbLiteTestDevice.UseTestDevice setting alone
        /// decides which implementation starts in use.
        /// </summary>
        public UsbLiteDeviceHandler(
            bool forceUseTestDevice = false)
        {
            this.forceUseTestDevice = forceUseTestDevice;

            ConnectionState = ConnectionState.Disconnected;
            DevicePresentPollInterval = 1000;

            dllLocation = Path.Combine(InstalledInfo.BaseDirectory, "Oae");
            OdsTrace.Instance.WriteVerbose("USBLite: Loading library from directory: " + dllLocation);
            realDevice = new UsbLiteDevice();
            testDevice = new UsbLiteTestDevice();
            if (UseTestDevice)
            {
                usbLiteDevice = testDevice;
                deviceInUse = DeviceInUse.TestDevice;
            }
            else
            {
                usbLiteDevice = realDevice;
                deviceInUse = DeviceInUse.RealDevice;
            }

            // Any failure here is only logged, so the poll thread is not started and the handler
            // stays Disconnected for its lifetime.
            try
            {
                realDevice.LoadDll(dllLocation);
                testDevice.LoadDll(dllLocation);
                OdsTrace.Instance.WriteVerbose($"USBLite: Interface dll loaded successfully");
                // The version comes from whichever implementation was selected above.
                dllVersion = usbLiteDevice.IHSOtoVer();
                OdsTrace.Instance.WriteVerbose($"USBLite: Interface dll version: " + dllVersion.ToString());

                StartOaeDeviceStateThread();
            }
            catch
            {
                OdsTrace.Instance.WriteError($"USBLite: Error loading interface dll. Ensure dll is available and restart the computer.");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raised on the poll thread, so handlers run there and block polling until they return.
        /// </summary>
        internal event EventHandler<EventArgs<ConnectionState>> ConnectionStateChanged;

        /// <summary>
        /// return the state of the USBLite device
        /// </summary>
        internal ConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Holds the serial number from the latest successful poll, or -1 after a poll that found
        /// no device.
        /// </summary>
        internal int SerialNo { get; set; }

        /// <summary>
        /// Poll interface, milliseconds
        /// </summary>
        public int DevicePresentPollInterval { get; set; }
        /// <summary>
        /// While false the poll loop only sleeps in 100 ms steps and leaves state and serial number
        /// unchanged.
        /// </summary>
        public bool PollDevicePresence
        {
            get => pollDevicePresence;
            set => pollDevicePresence = value;
        }
        public string DllVersion
        {
            get => dllVersion;
        }
        /// <summary>
        /// Evaluated on every poll, so changing the static setting at runtime makes the loop switch
        /// implementations.
        /// </summary>
        private bool UseTestDevice
        {
            get
            {
                return forceUseTestDevice || UsbLiteTestDevice.UseTestDevice;
            }
        }

        internal IUsbLite Device
        {
            get
            {
                return usbLiteDevice;
            }
            set
            {
                usbLiteDevice = value;
            }
        }

        #endregion
        #region Destructors
        /// <summary>
        /// Destructor
        /// </summary>
        ~UsbLiteDeviceHandler()
        {
            // Runs Dispose(false), which still waits for the poll thread to stop but skips the
            // Join and Abort.
            Dispose(false);
        }

        #endregion

        #region Private

        private void StartOaeDeviceStateThread()
        {
            oaeDeviceStateThread = new Thread(OaeDeviceStateThread);
            oaeDeviceStateThread.Name = "OaeDeviceState";
            oaeDeviceStateThread.Priority = ThreadPriority.Normal;
            oaeDeviceStateThread.Start();
            // The running flag is set only after Start returns.
            devicePresentThreadRunning = true;
        }

        /// <summary>
        /// Poll loop that runs until a stop is requested: pick the implementation, probe for a
        /// device, update ConnectionState, then wait DevicePresentPollInterval.
        /// </summary>
        private void OaeDeviceStateThread()
        {
            int productType = 0;
            int serialNo = 0;
            bool deviceAvailable;
            int dwPollChunks = 0;

            Thread.Sleep(100);

            try
            {
                while (!requestDevicePresentThreadStop)
                {
                    deviceAvailable = false;
                    // deviceAvailable was reset above, but the skip leaves ConnectionState
                    // untouched.
                    if (PollDevicePresence == false)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // A switch happens only while Disconnected; otherwise Tristate makes this poll
                    // report no device, which forces a disconnect, and the switch completes on the
                    // next poll.
                    if (UseTestDevice && deviceInUse != DeviceInUse.TestDevice)
                    {
                        if (ConnectionState == ConnectionState.Disconnected)
                        {
                            usbLiteDevice = testDevice;
                            deviceInUse = DeviceInUse.TestDevice;
                        }
                        else
                        {
                            deviceInUse = DeviceInUse.Tristate;
                        }
                    }
                    else if (UseTestDevice == false && deviceInUse != DeviceInUse.RealDevice)
                    {
                        if (ConnectionState == ConnectionState.Disconnected)
                        {
                            usbLiteDevice = realDevice;
                            deviceInUse = DeviceInUse.RealDevice;
                        }
                        else
                        {
                            deviceInUse = DeviceInUse.Tristate;
                        }
                    }

                    try
                    {
                        if (deviceInUse != DeviceInUse.Tristate)
                        {
                            // The StringBuilder is rebuilt each poll from dllLocation; productType
                            // and serialNo keep their previous values if the call doesn't set
                            // them.
                            if (usbLiteDevice.IHSOtoDeviceAvailable(new StringBuilder(dllLocation), ref productType, ref serialNo)
                                && productType == ProductTypeCapella2)
                            {
                                deviceAvailable = true;
                            }
                            else
                            {
                                deviceAvailable = false;
                            }

                            // While connected, a calibration read serves as a liveness check; it
                            // uses its own local object so the cached calibration data is not
                            // overwritten.
                            if (deviceAvailable && ConnectionState == ConnectionState.Connected)
                            {
                                int err = -1;
                                try
                                {
                                    IHSOtoCalType calType = new IHSOtoCalType();
                                    err = usbLiteDevice.IHSOtoReadEPROMCalibration(calType);
                                }
                                catch
                                {
                                }
                                // err starts at -1, so an exception from the read counts as a
                                // failure; only 0 and 2 are accepted.
                                if (err != 0 && err != 2)
                                {
                                    // this takes time to release the device
                                    Thread.Sleep(5000);
                                    // Set without raising the event, so the code below sees a
                                    // present but Disconnected device and runs the full
                                    // Connecting, Initialize, Connected sequence again.
                                    ConnectionState = ConnectionState.Disconnected;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // deviceAvailable stays false here, so an open connection is dropped
                        // below.
                        OdsTrace.Instance.WriteVerbose("USBLite: IHSOtoDeviceAvailable throws an exception. Is the dll not available? Path: " + dllLocation);
                        Thread.Sleep(1000);
                    }

                    if (deviceAvailable)
                    {
                        SerialNo = serialNo;

                        if (ConnectionState == ConnectionState.Disconnected)
                        {
                            OdsTrace.Instance.WriteVerbose("USBLite: Device available");

                            // Connecting is raised before Initialize and Connected after it, so
                            // listeners see Connecting for as long as firmware download and
                            // calibration read take.
                            ConnectionState = ConnectionState.Connecting;
                            if (ConnectionStateChanged != null)
                            {
                                ConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState));
                            }

                            // The return code is ignored; Connected is set whether or not
                            // initialization succeeded.
                            Initialize();

                            ConnectionState = ConnectionState.Connected;
                            if (ConnectionStateChanged != null)
                            {
                                ConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState));
                            }
                        }
                    }
                    else
                    {
                        SerialNo = -1;

                        // A device that vanishes during Connecting or Connected raises
                        // Disconnected once; further misses while Disconnected raise nothing.
                        if (ConnectionState == ConnectionState.Connecting ||
                            ConnectionState == ConnectionState.Connected)
                        {
                            ConnectionState = ConnectionState.Disconnected;
                            if (ConnectionStateChanged != null)
                            {
                                ConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState));
                            }

                            OdsTrace.Instance.WriteVerbose("USBLite: Device disconnected");
                        }
                    }


                    // Waits in 250 ms steps so a stop request is seen within 250 ms; the wait
                    // rounds up to a multiple of 250, e.g. 300 gives 500 ms, and 0 or less gives
                    // no wait.
                    while (dwPollChunks < DevicePresentPollInterval && requestDevicePresentThreadStop == false)
                    {
                        Thread.Sleep(250);
                        dwPollChunks += 250;
                    }
                    dwPollChunks = 0;
                }
            }
            finally
            {
                // Clearing the stop flag here lets a later thread run; clearing the running flag
                // releases StopOaeDeviceStateThread.
                requestDevicePresentThreadStop = false;
                devicePresentThreadRunning = false;
            }
        }

        /// <summary>
        /// Blocks until the poll loop exits; if the thread never started, the running flag is
        /// already false and it returns at once.
        /// </summary>
        private void StopOaeDeviceStateThread()
        {
            requestDevicePresentThreadStop = true;
            while (devicePresentThreadRunning == true)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Called only from the poll thread on each connect; the value returned is the calibration
        /// read code, not the initialize code.
        /// </summary>
        private int Initialize()
        {
            OdsTrace.Instance.WriteVerbose($"USBLite: Initializing device. Downloading firmware...");

            // Calibration files are expected in a "CalibrationFiles" subfolder of the library
            // directory.
            SetupParameters p = new SetupParameters(dllLocation, Path.Combine(dllLocation, @"CalibrationFiles"), 0);
            int rc = usbLiteDevice.IHSOtoInitialize(p);
            OdsTrace.Instance.WriteVerbose("USBLite: IHSOtoInitialize(..) return val=" + rc.ToString());

            // Refreshes the cached calibration data that GetCalibrationDate reads.
            rc = usbLiteDevice.IHSOtoReadEPROMCalibration(calType);
            OdsTrace.Instance.WriteVerbose("USBLite: IHSOtoReadEPROMCalibration(..) return val=" + rc.ToString() + " caldata=" + calType.ToStringDetailed());

            return rc;
        }
        #endregion

        /// <summary>
        /// get calibration date from USB device
        /// </summary>
        public DateTime GetCalibrationDate()
        {
            // calType is readonly and initialized, so the null branch is never taken in practice.
            try
            {
                if ((calType != null))
                {
                    // If the cached fields do not form a valid date, for example month 0, DateTime
                    // throws and the catch returns DateTime(0).
                    return new DateTime(calType.year, calType.month, calType.day);
                }
                else
                {
                    return new DateTime(0);
                }
            }
            catch
            {
                // DateTime(0) is midnight, 1 January 0001, and stands for no usable date.
                return new DateTime(0);
            }
        }

        #region IDisposable

        /// <summary>
        /// Disposes the object of unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed because cleanup has already run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Private Methods

        private bool disposed;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // After StopOaeDeviceStateThread returns the loop has left its finally block,
                    // so the Join with a 1 s limit normally succeeds at once and Abort applies
                    // only if the thread is still alive.
                    StopOaeDeviceStateThread();

                    // Join blocks the calling thread until the thread terminates.
                    if (oaeDeviceStateThread != null && oaeDeviceStateThread.Join(1000) == false)
                    {
                        oaeDeviceStateThread.Abort();
                    }
                }
                // Only the test implementation is disposed here.
                if (testDevice != null)
                    testDevice.Dispose();

                // On the finalizer path this is the only stop request; on the Dispose path the
                // loop has already exited, so it returns at once.
                StopOaeDeviceStateThread();
            }
            disposed = true;
        }

        #endregion

        #endregion
    }
}
