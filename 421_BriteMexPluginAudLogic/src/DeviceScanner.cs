using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Threading;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Itera;
using BriteMex.Diagnostics;
namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Implements multi-threaded scanning of devices
    /// </summary>
    internal sealed class DeviceScanner : IDeviceScan, IDisposable
    {
        // The number of milliseconds that we will wait for the scan to complete
        private const int _defaultScanThreadTimeout = 60000;
                
        // Flags whether this object has been disposed
        private bool disposed;
        
        // The number of items in the queue waiting to be scanned
        private volatile int queueLength;

        // The total step count
        private int stepCount;

        // Step progress
        private int progress;
        
        // Flag whether thread should keep going or quit early
        private volatile bool stillScanning;
        
        // Flag whether to stop at first or continue
        private bool findAll;

        // A list of ports found during the scan process
        private ArrayList foundPortOptions;

        // Thread running the asynchronous scan
        private Thread asyncScanThread;

        // Set to 1 once the completion event of the current asynchronous scan has been raised
        private int scanCompletedRaised;

        // Synchronization event used to signal when
        // the scan has been completed
        private readonly AutoResetEvent scanComplete = new AutoResetEvent(false);

        // Monitor's sync object
        private readonly object scanSync = new object();


        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceScanner"/> class.
        /// </summary>
        public DeviceScanner()
            : base()
        {
        }


        /// <summary>
        /// Gets or sets a value indicating whether to find all devices or stop at the first one found.
        /// </summary>
        public bool FindAll
        {
            get { return findAll; }
            set { findAll = value; }
        }


        /// <summary>
        /// Gets the missing demo devices.
        /// </summary>
        /// <param name="knownDevices">The known devices.</param>
        /// <returns>The options of the demo devices not contained in the known devices.</returns>
        public IEnumerable<DeviceOptions> GetMissingDemoDevices(BriteMex.Plugin.Aud.Data.Configuration.DeviceList knownDevices)
        {
            // Avoid duplication of demo device entries if the user uses a settings version old enough to miss one or more demo devices
            List<DeviceOptions> res = new List<DeviceOptions>();
            // Same three demo devices that Scan appends, so the two lists must be kept in step.
            DemoDevice[] demoDevices = new DemoDevice[] { new DemoDevice(), new T2DemoDevice(false), new T2DemoDevice(true)  }; 
                        
            foreach(DemoDevice device in demoDevices)
            {                
                DeviceOptions newOption = device.Options;
                bool found = false;

                foreach (object originalOption in knownDevices)
                {
                    DeviceOptions oldOption = originalOption as DeviceOptions;
                    // Entries that are not DeviceOptions, or lack a device or display name, can
                    // never match and are skipped.
                    if (oldOption != null && oldOption.DeviceName != null && oldOption.DisplayName != null)
                    {
                        // A demo counts as known only when both the device name and the display
                        // name match.
                        if (oldOption.DeviceName == newOption.DeviceName && oldOption.DisplayName == newOption.DisplayName)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if(found == false)
                    res.Add(newOption);                                             
            }
            return res;
        }


        /// <summary>
        /// Scan for ports
        /// </summary>
        /// <returns>The options of all devices found.</returns>
        public object[] Scan()
        {
            // Serialises scans; Dispose takes the same lock to wait for a running scan to finish.
            lock (scanSync)
            {                
                OdsTrace.Instance.WriteInfo("Starting scan master");
                
                // Create all drivers
                IAudDevice<IDeviceOptions>[] drivers = new IAudDevice<IDeviceOptions>[] {
                    new IteraDevice()
                };

                // State is reset for each scan because the same scanner can be reused after a
                // previous scan.
                progress = 0;
                stepCount = 0;
                queueLength = 0;

                foundPortOptions = new ArrayList();

                // Maximum number of ports of a driver being scanned at the same time
                const int workItemMaxConns = 4;

                // Step through all drivers that needs scanning
                stillScanning = true;
                for (int driverIndex = 0; driverIndex < drivers.Length; driverIndex++)
                {
                    IAudDevice<IDeviceOptions> driver = drivers[driverIndex];

                    // Driver needs scanning => Enumerate ports
                    object[,] portOptions = GetPortOptions(driver);

                    // Get port scan counts and render into step progress
                    int portCount = portOptions.GetLength(1);
                    // Rows are driver options and columns are ports; each port is one work item
                    // that tries every option in turn. For example, 2 options on 6 ports gives 12
                    // progress steps and 6 queued items.
                    int driverOptionsCount = portOptions.GetLength(0);

                    OdsTrace.Instance.WriteInfo(string.Format("Driver: {0} Option: {1} Ports found: {2}",
                        driver, driver.Options, portCount));
                    stepCount += portCount * driverOptionsCount;
                    queueLength += portCount;

                    for (int portIndex = 0; portIndex < portCount; portIndex++)
                    {
                        // Block here until the threadpool can accept
                        // another item
                        while (portIndex - (this.progress / driverOptionsCount) >= workItemMaxConns && stillScanning)
                        {
                            Thread.Sleep(50);
                        }

                        // If not getout now
                        if (!stillScanning)
                        {
                            break;
                        }

                        // Scan the port using a thread from the threadpool
                        object[] parameters = new object[driverOptionsCount + 1];

                        parameters[0] = driver;

                        for (int optionsIndex = 0; optionsIndex < driverOptionsCount; optionsIndex++)
                        {
                            parameters[optionsIndex + 1] = portOptions[optionsIndex, portIndex];
                        }

                        // Each work item gets the driver first, then one options object per driver
                        // option for this port.
                        ThreadPool.QueueUserWorkItem(AsyncScanPort, parameters);
                    }
                }

                // Wait until scanComplete is signaled or the number of ports has been scanned
                // ... or it times out

                int scanTimeout = System.Diagnostics.Debugger.IsAttached ? -1 : _defaultScanThreadTimeout;

                // Assume not found
                this.scanComplete.Reset();

                // Have we got a reason to wait?
                if (this.stepCount == 0)
                {
                    // Nothing to scan... Get out now...
                    this.stillScanning = false;
                }

                // Wait if we still are scanning
                // Note - the stillScanning could be changed to false
                // by the previous if block - that's why the if is repeated here
                if (this.stillScanning)
                {
                    OdsTrace.Instance.WriteInfo("Scan master waiting...");

                    // The wait ends when a worker finds a device with FindAll off, when the queue
                    // empties, on cancel, or on timeout; with a debugger attached it waits without
                    // limit.
                    if (scanComplete.WaitOne(scanTimeout, false) == false)
                    {
                        // Oops timeout while waiting...
                        OdsTrace.Instance.WriteWarning(
                            "Ending scan master. Timed out after " + scanTimeout + " mS");

                        // Make sure that the opperation stops
                        stillScanning = false;

                        // This will break the using in DeviceService.Scan()
                        // So we need to throw
                        throw new TimeoutException(ResourceStrings.ScanTimeout);
                    }
                    else
                    {
                        OdsTrace.Instance.WriteInfo(
                            "Scan master got continue event. Found " + foundPortOptions.Count + " ports");
                    }
                }
                else
                {
                    OdsTrace.Instance.WriteInfo(
                            "Scan master skip wait, stillScanning is false. Found " + foundPortOptions.Count + " ports");
                }
                // The demo devices are added after the lock is released, so they are always part
                // of a successful result, even when no port was scanned.
                GC.Collect();
            }

            // Special case, the demo devices
            DemoDevice demoDevice = new DemoDevice();
            foundPortOptions.Add(demoDevice.Options);

            DemoDevice t2DemoDevice = new T2DemoDevice(false);
            foundPortOptions.Add(t2DemoDevice.Options);

            DemoDevice t2DemoDevice2 = new T2DemoDevice(true);
            foundPortOptions.Add(t2DemoDevice2.Options);

            // A timeout throws above, so the demo devices are returned only by a scan that ended
            // normally.
            return foundPortOptions.ToArray();
        }

        // Threading entry point
        private void AsyncScanPort(object objPortOptions)
        {
            if (Thread.CurrentThread.Name == null)
            {
                // Pool threads are reused and a thread's name can be set only once, so a thread
                // keeps the name from its first port.
                Thread.CurrentThread.Name = "AsyncScanPort " + ((object[])objPortOptions)[1];
            }
            if (stillScanning)
            {
                OdsTrace.Instance.WriteVerbose("Scan thread #" + Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) +
                    " begin");
                try
                {
                    object[] foundOptions = ScanPort((object[])objPortOptions);
                    bool deviceFound = (foundOptions.Length != 0);

                    // No other thread can jump in here, so only one
                    // thread can change the structures at a time
                    lock (foundPortOptions.SyncRoot)
                    {
                        // If we have found what we need,
                        // another thread may have set stillScanning to false
                        // in which case this will be skipped
                        if (stillScanning == true)
                        {
                            // queueLength is decremented only while scanning; after completion the
                            // count no longer matters.
                            queueLength--;
                            if (deviceFound == true)
                                foundPortOptions.AddRange(foundOptions);
                            // Completion is signalled once: either the first found device when
                            // FindAll is off, or the last port finishing.
                            if ((deviceFound == true && (FindAll == false)) ||
                                (stillScanning && queueLength == 0))
                            {
                                OdsTrace.Instance.WriteInfo("Thread #" +
                                    Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) + " setting scanComplete");
                                stillScanning = false;
                                scanComplete.Set();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("Scan thread #" +
                        Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) + " ERROR! " + ex.Message);
                    lock (foundPortOptions.SyncRoot)
                    {
                        if (stillScanning == true)
                        {
                            queueLength--;
                            if (queueLength == 0)
                            {
                                stillScanning = false;
                                scanComplete.Set();
                            }
                        }
                    }
                }
                OdsTrace.Instance.WriteVerbose("Scan thread #" +
                    Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) + " end");
            }
        }

        // Scan a single port
        private object[] ScanPort(object[] allPortOptions)
        {
            // Create a new device instance to scan with
            IAudDevice<IDeviceOptions> driver = (IAudDevice<IDeviceOptions>)allPortOptions[0];
            IAudDevice<IDeviceOptions> device = driver.CreateNewInstance();
            ArrayList foundOptions = new ArrayList();

            // Options are tried in order until one connects or scanning stops.
            for (int i = 0, last = allPortOptions.Length - 1; i < last && stillScanning; i++)
            {
                object portOptions = allPortOptions[i + 1];

                device.SetOptionsWithCasting(portOptions);

                int start = Environment.TickCount;
                Exception exp = null;
                try
                {
                    OdsTrace.Instance.WriteVerbose("Thread #" +
                        Thread.CurrentThread.ManagedThreadId + " connecting to " + device.Options + "...");
                    
                    using (OdsTrace.Instance.GetIndent())
                    {
                        // Firmware NAKs are ignored during the probe connect, so a device
                        // answering with a NAK still counts as found.
                        device.IgnoreFwNAK = true;
                        device.Connect();
                    }
                }
                catch (Exception e)
                {
                    exp = e;
                }
                finally
                {
                    // Name and serial are copied only after a successful connect, since DeviceInfo
                    // is only read then.
                    if (exp == null)
                    {
                        ((DeviceOptions)portOptions).SerialNumber = device.DeviceInfo.SerialNumber;
                        ((DeviceOptions)portOptions).DisplayName = device.DeviceInfo.Name;
                    }

                    if (device.Connected)
                    {
                        device.Disconnect();
                    }

                    // NOTE: This 1000mS sleep is here strictly as a workaround since we just scan
                    // by doing a connect/disconnect to any available port, and many of them need a sleep
                    // after a Hang-up/close of the port for a very few of them. This is to make sure is that
                    // a port is closed so the next scan passing over this port will not fail due to closing and
                    // opening too fast! (typically the case when connecting BlueTooth port from first BT device). 
                    Thread.Sleep(1000);
                }

                // Finish scanning loop?
                if (!stillScanning) break;

                int finish = Environment.TickCount - start;
                OdsTrace.Instance.WriteInfo("Thread #" +
                    Thread.CurrentThread.ManagedThreadId + " scanned '" + portOptions.ToString() + "': " +
                    ((exp == null) ? "Success" : exp.GetType().Name) +
                    " (took " + finish.ToString(CultureInfo.InvariantCulture) + "mS)");

                // Interlocked because several pool threads advance progress at the same time.
                Interlocked.Increment(ref progress);
                // Percentage of all steps in the scan. For example, progress 3 of 12 steps gives
                // 25. A port that stops early leaves its remaining options uncounted, so the end
                // value can stay below 100.
                int percentage = (int)Math.Round(((progress * 100) / (float)this.stepCount));
                OnScanProgressChanged(percentage, null);

                if (exp == null)
                {
                    // Add device to found list
                    foundOptions.Add(portOptions);

                    // Should we stop?
                    if (!findAll)
                    {
                        // With FindAll off, the other options for this port are not tried after
                        // the first success.
                        break;
                    }
                }
            }

            return foundOptions.ToArray();
        }

        internal void OnScanProgressChanged(int progressPercentage, object userState)
        {
            if (ScanProgressChanged != null && !disposed)
            {
                // Events are raised through the Synchronizer rather than on the pool thread that
                // calls this method.
                Synchronizer sync = Synchronizer.GetInstance(null);
                sync.Synchronize(delegate
                {
                    // Makes sure 101%+ doesn't happen
                    if (progressPercentage > 100)
                    {
                        progressPercentage = 100;
                    }

                    // Checked again inside the delegate because handlers can be removed between
                    // queueing and running.
                    if (ScanProgressChanged != null)
                    {
                        ScanProgressChanged(this, new ProgressChangedEventArgs(progressPercentage, userState));
                    }
                });
            }
        }


        /// <summary>
        /// Occurs when scan progress is changed.
        /// </summary>
        public event ProgressChangedEventHandler ScanProgressChanged;

        /// <summary>
        /// Gets all options than can be used to connect the device.
        /// </summary>
        /// <param name="device">The device to get port options from.</param>
        /// <returns>
        /// All options than can be used to connect the device.
        /// </returns>
        private object[,] GetPortOptions(IAudDevice<IDeviceOptions> device)
        {
            object[,] portOptions = null;

            // Find out whether the BT scanning option binary is present.
            string[] history = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "EnableBluetoothPortScanning*");
            bool bScanBt = (history.Length != 0);

            using (IAudPort<IDeviceOptions> port = device.CreateNewPort())
            {
                // Enumerate port options
                Array allOptions = device.GetPortOptions();

                // Scan each option - exclude listening ports
                for (int i = 0, last = allOptions.Length; i < last; i++)
                {
                    object[] autoOptions;
                    if (bScanBt == true)
                        autoOptions = port.GetScanOptions(allOptions.GetValue(i));
                    else
                        autoOptions = port.GetScanOptions(allOptions.GetValue(i), new List<string> { "BthModem", "BtPort" });

                    int numOptions = autoOptions.Length;
                    if (portOptions == null)
                    {
                        // The array is sized from the first option's port count; a later option
                        // with more ports would overflow it.
                        portOptions = new object[last, numOptions];
                    }

                    for (int k = 0; k < numOptions; k++)
                    {
                        portOptions[i, k] = autoOptions[k];

                        // Set default display name
                        ((DeviceOptions)portOptions[i, k]).DisplayName = device.DeviceInfo.Name;
                    }
                }
            }

            // Null when the driver has no port options, which makes the caller's GetLength throw.
            return portOptions;
        }

        /// <summary>
        /// Perform a device scan asynchronously.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when IsBusy is true.</exception>
        public void ScanAsync()
        {
            // IsBusy only reflects the background thread, so a synchronous Scan call is not
            // detected here.
            if (IsBusy)
            {
                throw new InvalidOperationException(ResourceStrings.AlreadyScanning);
            }

            scanCompletedRaised = 0;
            asyncScanThread = new Thread(InternalScanAsync);
            asyncScanThread.Name = "DeviceScanner";
            asyncScanThread.Start();
        }

        // Background thread for async scan
        private void InternalScanAsync()
        {
            Exception error = null;
            object[] results = null;

            try
            {
                results = Scan();
            }
            catch (Exception ex)
            {
                error = ex;
            }

            // Cleared before the completion event so handlers see IsBusy false and can start a new
            // scan.
            asyncScanThread = null;

            if (Interlocked.Exchange(ref scanCompletedRaised, 1) == 0)
            {
                OnScanCompleted(new ScanAsyncCompletedEventArgs(
                    results, error, false, null));
            }
        }

        /// <summary>
        /// Cancel a currently busy asynchronous scan.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when IsBusy is false.</exception>
        public void ScanAsyncCancel()
        {
            if (!IsBusy)
            {
                throw new InvalidOperationException(ResourceStrings.NotScanning);
            }

            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " setting stillScanning=false");
            // Stops new work and wakes the waiting scan; ports already connecting still finish
            // their own connect and sleep.
            stillScanning = false;
            scanComplete.Set();
            
            // The cancelled event is raised here, and the scan thread then skips its own
            // completion, so handlers receive a single ScanCompleted event.
            if (Interlocked.Exchange(ref scanCompletedRaised, 1) == 0)
            {
                OnScanCompleted(new ScanAsyncCompletedEventArgs(null, null, true, null));
            }
        }

        internal void OnScanCompleted(ScanAsyncCompletedEventArgs e)
        {
            if (ScanCompleted != null && !disposed)
            {
                Synchronizer sync = Synchronizer.GetInstance(null);
                sync.Synchronize(delegate
                {
                    if (ScanCompleted != null)
                    {
                        ScanCompleted(this, e);
                    }
                });
            }
        }


        /// <summary>
        /// Occurs when an asynchronous scan has been completed, canecelled or errored.
        /// </summary>
        public event EventHandler<ScanAsyncCompletedEventArgs> ScanCompleted;

        
        /// <summary>
        /// Gets a value indicating whether an asynchronous scanning operation is running.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if scan is busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusy
        {
            get { return (asyncScanThread != null); }
        }


        /// <summary>
        /// Pefrorms tasks associated with freeing resources.
        /// </summary>
        public void Dispose()
        {
            disposed = true;

            // The empty lock blocks until any running Scan releases scanSync.
            lock (scanSync)
            {
                // Waits until a running scan has released the lock.
            }
        }

    }
}
