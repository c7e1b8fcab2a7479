/*
 * Finds connected audiometers over USB in two ways that share the _scanSync lock. For event-driven
 * detection, InitializeDeviceDetector creates one UsbDeviceDetector per product ID under one
 * vendor ID, and each connect notification runs PerformAutoConnect, which builds port options and
 * raises DeviceDetectedEvent. For polling, ScanAsync starts a dedicated thread running Scan, which
 * queues one thread-pool probe per known port and blocks until every probe reports or a timeout
 * passes. ScanCompleted is then raised through the Synchronizer. The volatile _stillScanning flag
 * and the _queueLength counter coordinate the probes with the waiting thread and with
 * ScanAsyncCancel.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using NorsaVel.UsbUtility;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Class that handles the logic for the scanning of the com ports.
    /// </summary>
    public class UsbDeviceScan : IDisposable, IUsbDeviceScan
    {
        /// <summary>
        /// Set by Dispose; checked before raising either event so nothing is raised after disposal.
        /// </summary>
        bool _disposed;
        readonly object _scanSync = new object();
        /// <summary>
        /// Signalled by the probe that brings _queueLength to zero, whether it succeeded or threw,
        /// or by ScanAsyncCancel; Scan waits on it.
        /// </summary>
        readonly AutoResetEvent _scanComplete = new AutoResetEvent(false);
        /// <summary>
        /// Options of ports whose probe connected. It is recreated on each Scan, and its SyncRoot
        /// guards updates from the pool threads.
        /// </summary>
        ArrayList _foundPortOptions;
        /// <summary>
        /// True while a scan accepts probe results. It is cleared when the last probe reports, on
        /// timeout or on cancel; after that, late probes neither count down nor add results.
        /// </summary>
        volatile bool _stillScanning;
        /// <summary>
        /// Number of queued probes that have not reported yet; it starts at the port count and ends
        /// the scan when it reaches zero.
        /// </summary>
        volatile int _queueLength;
        /// <summary>
        /// Non-null while a scan thread exists; IsBusy is derived from it, and InternalScanAsync
        /// clears it just before raising completion.
        /// </summary>
        Thread _asyncScanThread;
        public event EventHandler<ScanAsyncCompletedEventArgs> ScanCompleted;
        const int GarnotiaVendorId = 0xC33;

        UsbDeviceDetector _dragonflyDeviceDetector;
        UsbDeviceDetector _auricalDeviceDetector;
        UsbDeviceDetector _asteraDeviceDetector;
        /// <summary>
        /// Prevents InitializeDeviceDetector from creating a second set of detectors;
        /// StopDeviceDetector resets it.
        /// </summary>
        bool _initialized;

        /// <summary>
        /// Does nothing while a previous scan thread is still recorded, so only one scan runs at a
        /// time. Results arrive through ScanCompleted, not as a return value.
        /// </summary>
        public void ScanAsync()
        {
            if (IsBusy)
                return;

            _asyncScanThread = new Thread(InternalScanAsync)
                                {Name = "UsbDeviceScanner"};
            _asyncScanThread.Start();
        }

        /// <summary>
        /// Clears _stillScanning so queued probes stop counting, wakes the waiting Scan, and raises
        /// ScanCompleted with the cancelled flag set and no result.
        /// </summary>
        public void ScanAsyncCancel()
        {
            if (!IsBusy)
                return;

            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " setting stillScanning=false");
            _stillScanning = false;
            _scanComplete.Set();
            OnScanCompleted( new ScanAsyncCompletedEventArgs(null, null, true, null));
        }

        /// <summary>
        /// Calling this again is a no-op until StopDeviceDetector runs.
        /// </summary>
        public void InitializeDeviceDetector()
        {
            if (!_initialized)
            {
                _initialized = true;
                _dragonflyDeviceDetector = new UsbDeviceDetector(GarnotiaVendorId, SparcAudDevice.Dragonfly_USB_PID, false);
                _auricalDeviceDetector = new UsbDeviceDetector(GarnotiaVendorId, SparcAudDevice.Sparc_USB_PID, false);
                _asteraDeviceDetector = new UsbDeviceDetector(GarnotiaVendorId, AlligatorDevice.Alligator_USB_PID, false);

                // Blocks the caller, polling every 5 ms, until all three detectors report
                // initialised; only then are the connect handlers attached.
                while (!_auricalDeviceDetector.IsInitialized || !_dragonflyDeviceDetector.IsInitialized || !_asteraDeviceDetector.IsInitialized)
                {
                    Thread.Sleep(5);
                }

                _auricalDeviceDetector.ConnectedChanged += AuricalDeviceDetector_ConnectedChanged;
                _dragonflyDeviceDetector.ConnectedChanged += DragonflyDeviceDetector_ConnectedChanged;
                _asteraDeviceDetector.ConnectedChanged += AsteraDeviceDetector_ConnectedChanged;
            }
        }

        /// <summary>
        /// Detaches the handler and disposes each detector that was created, then lets
        /// InitializeDeviceDetector build a new set.
        /// </summary>
        public void StopDeviceDetector()
        {
            if (_dragonflyDeviceDetector != null)
            {
                _dragonflyDeviceDetector.ConnectedChanged -= DragonflyDeviceDetector_ConnectedChanged;
                _dragonflyDeviceDetector.Dispose();
            }
            if (_auricalDeviceDetector != null)
            {
                _auricalDeviceDetector.ConnectedChanged -= AuricalDeviceDetector_ConnectedChanged;
                _auricalDeviceDetector.Dispose();
            }
            if (_asteraDeviceDetector != null)
            {
                _asteraDeviceDetector.ConnectedChanged -= AsteraDeviceDetector_ConnectedChanged;
                _asteraDeviceDetector.Dispose();
            }

            _initialized = false;
        }

        /// <summary>
        /// Replays each detector's current state through the same handlers, so an already connected
        /// device raises DeviceDetectedEvent again. InitializeDeviceDetector must have run first,
        /// because the detector fields are null until then.
        /// </summary>
        public void UpdateAudiometerStatus()
        {
            DragonflyDeviceDetector_ConnectedChanged(_dragonflyDeviceDetector.Connected);
            AsteraDeviceDetector_ConnectedChanged(_asteraDeviceDetector.Connected);
            AuricalDeviceDetector_ConnectedChanged(_auricalDeviceDetector.Connected);
        }

        public event EventHandler<object> DeviceDetectedEvent;

        /// <summary>
        /// Maps the audiometer kind to its detector and device name; any other kind returns without
        /// action. If that detector reports connected, a second switch picks the product ID and
        /// display name, and the options go to DeviceDetected.
        /// </summary>
        void PerformAutoConnect(Audiometers audiometerType)
        {
            UsbDeviceDetector detector;
            string deviceName = null;
            switch (audiometerType)
            {
                case Audiometers.Astera:
                    detector = _asteraDeviceDetector;
                    deviceName = "Alligator";
                    break;
                case Audiometers.Auricalaud:
                    detector = _auricalDeviceDetector;
                    deviceName = "AURICAL Aud";
                    break;
                case Audiometers.GarnotiaA450:
                    detector = _dragonflyDeviceDetector;
                    deviceName = "Jaltatec Cyrotia A450";
                    break;
                default:
                    return;
            }
            if (detector.Connected)
            {
                string port;
                int productId;
                switch (audiometerType)
                {
                    case Audiometers.Astera:
                        productId = AlligatorDevice.Alligator_USB_PID;
                        // Only this case uses a display name different from its device name.
                        port = "Astera";
                        break;
                    case Audiometers.Auricalaud:
                        productId = SparcAudDevice.Sparc_USB_PID;
                        port = deviceName;
                        break;
                    case Audiometers.GarnotiaA450:
                        productId = SparcAudDevice.Dragonfly_USB_PID;
                        port = deviceName;
                        break;
                    default:
                        return;
                }

                var devOptions = new SilabsPortOptions(productId)
                                     {
                                         DeviceName = deviceName,
                                         DisplayName = port,
                                     };

                DeviceDetected(audiometerType, detector.Connected, devOptions);
            }
        }

        /// <summary>
        /// Reacts only to a connect, not a removal. Exceptions from PerformAutoConnect are
        /// swallowed so they do not propagate into the detector that raised the notification; the
        /// two handlers below follow the same pattern.
        /// </summary>
        void DragonflyDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }
            try
            {
                PerformAutoConnect(Audiometers.GarnotiaA450);
            }
            catch
            {
                // ignored
            }
        }

        void AuricalDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }
            try
            {
                PerformAutoConnect(Audiometers.Auricalaud);
            }
            catch
            {
                // ignored
            }
        }

        void AsteraDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }
            try
            {
                PerformAutoConnect(Audiometers.Astera);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Holding _scanSync makes detection notifications wait for a running Scan to finish.
        /// Because Dispose sets _disposed and then takes the same lock, no event is raised once
        /// Dispose has returned.
        /// </summary>
        private void DeviceDetected(Audiometers audiometer, bool connected, DeviceOptions devOptions)
        {
            lock (_scanSync)
            {
                if (connected && devOptions != null && !_disposed)
                    DeviceDetectedEvent?.Invoke(this, devOptions);
            }
        }

        /// <summary>
        /// Returns a bool value indicating true if scan if still busy, else false.
        ///  </summary>
        public bool IsBusy
        {
            // Busy means a scan thread has been created and InternalScanAsync has not yet cleared
            // the field.
            get { return _asyncScanThread != null; }
        }

        /// <summary>
        /// Runs on the dedicated thread. A failure in Scan, including its timeout exception, is
        /// passed to subscribers as the completion error rather than thrown.
        /// </summary>
        void InternalScanAsync()
        {
            Exception exception = null;
            object[] result = null;
            try
            {
                result = Scan();
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            // Cleared before raising completion so a ScanCompleted handler sees IsBusy as false
            // and can start another scan.
            _asyncScanThread = null;
            OnScanCompleted(new ScanAsyncCompletedEventArgs(result, exception, false, null));
        }

        /// <summary>
        /// Skipped when there are no subscribers or after disposal; otherwise the event is raised
        /// through the Synchronizer.
        /// </summary>
        internal void OnScanCompleted(ScanAsyncCompletedEventArgs e)
        {
            if (ScanCompleted != null && !_disposed)
                Synchronizer.GetInstance().Synchronize(s =>
                                                            {
                                                                ScanCompleted?.Invoke(this, e);
                                                            });

        }

        /// <summary>
        /// Scanning all avalible ports.
        /// Scan por integrated in this class, instead of using DeviceScan in service interface.
        /// Reason for this is to use the same drivers in interface and service.
        ///  </summary>
        private object[] Scan()
        {
            // Held for the whole scan, so DeviceDetected, Dispose and another Scan all wait until
            // the probes finish or time out.
            lock (_scanSync)
            {
                // Three ports are probed. The portNames entry at the same index gives the device
                // name stored in each found port's options, so both arrays must keep the same
                // length and order.
                var ports = new SilabsPort[]
                {
                    new SilabsPort(AlligatorDevice.Alligator_USB_PID, "Astera" )  {Context = this},
                    new SilabsPort(SparcAudDevice.Sparc_USB_PID, "AURICAL Aud")  {Context = this},
                    new SilabsPort(SparcAudDevice.Dragonfly_USB_PID, "Jaltatec Cyrotia A450")  {Context = this}
                };
                var portNames = new string[]
                {
                    "Alligator",
                    "AURICAL Aud",
                    "Jaltatec Cyrotia A450"
                };

                // The counter and flag are set before any probe is queued so the first probe to
                // finish already sees the full count.
                _queueLength = ports.Length;
                _foundPortOptions = new ArrayList();
                _stillScanning = true;

                for (int i = 0; i < ports.Length; i++)
                {
                    if (_stillScanning)
                    {
                        object[] deviceRef = { portNames[i], ports[i] };
                        ThreadPool.QueueUserWorkItem(AsyncScanPort, deviceRef);
                    }
                }

                // Reset after queuing: if a probe has already signalled, the signal is cleared
                // here. The wait is then skipped, because that probe cleared _stillScanning before
                // signalling.
                _scanComplete.Reset();
                
                // Waits 20000 ms, or without limit when a debugger is attached so stepping through
                // probes does not trip the timeout.
                int timeout = Debugger.IsAttached ? Timeout.Infinite : 20000;
                if (_stillScanning)
                {
                    // Waiting for worker to complete
                    OdsTrace.Instance.WriteInfo("Scan master waiting...");

                    // On timeout the flag is cleared so probes still running discard their
                    // results, and the TimeoutException reaches InternalScanAsync as the
                    // completion error.
                    if (!_scanComplete.WaitOne(timeout, false))
                    {
                        OdsTrace.Instance.WriteWarning(
                            "Ending scan master. Timed out after " + timeout + " mS");
                        _stillScanning = false;
                        throw new TimeoutException(ResourceStrings.ScanTimeout);
                    }                 

                    OdsTrace.Instance.WriteInfo("Scan master got continue event. Found " +
                        _foundPortOptions.Count + " ports");
                }
                else
                {
                    OdsTrace.Instance.WriteInfo("Scan master skip wait, stillScanning is false. Found " +
                        _foundPortOptions.Count + " ports");
                }

                System.GC.Collect();
            }
            // Returns the found options as an object array; after a cancel, this holds only what
            // probes added before the flag was cleared.
            return _foundPortOptions.ToArray();
        }

        /// <summary>
        /// Runs on a pool thread with an array of device name and port. It probes by connecting
        /// silently; on success it keeps the port's options, sets their device name, then flushes
        /// and disconnects. Each probe counts down once under the SyncRoot lock, and the one that
        /// reaches zero ends the scan.
        /// </summary>
        private void AsyncScanPort(object device)
        {
            // Pool threads keep this name after the work item, and a thread's name can be set only
            // once, so a reused pool thread keeps the name it has.
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "AsyncScanPort ";
            // A probe that starts after the scan has ended does no work and does not count down.
            if (_stillScanning)
            {
                OdsTrace.Instance.WriteVerbose("Scan thread #" +
                    Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) +
                    " begin");
                try
                {
                    var portName = ((object[])device)[0] as string;
                    var sparcPort = ((object[])device)[1] as SilabsPort;
                    var portValid = false;
                    if (sparcPort != null)
                    {
                        DeviceOptions portOptions = null;

                        sparcPort.ConnectSilent();
                        if (sparcPort.Connected)
                        {
                            portValid = true;
                            portOptions = sparcPort.Options;
                            portOptions.DeviceName = portName;
                            sparcPort.Flush();
                            sparcPort.Disconnect();
                        }

                        lock (_foundPortOptions.SyncRoot)
                        {
                            // Rechecked under the lock because a timeout or cancel may have ended
                            // the scan while the port was being probed.
                            if (_stillScanning)
                            {
                                _queueLength--;
                                if (portValid)
                                {
                                    _foundPortOptions.Add(portOptions);
                                }
                                // With three ports, the third probe to report drops the count from
                                // 1 to 0. It clears the flag before signalling, which the Reset
                                // ordering in Scan relies on.
                                if (_stillScanning && _queueLength == 0)
                                {
                                    OdsTrace.Instance.WriteInfo("Thread #" +
                                        Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) +
                                        " setting scanComplete");
                                    _stillScanning = false;
                                    _scanComplete.Set();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("Scan thread #" +
                        Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) +
                        " ERROR! " + ex.Message);
                    // A probe that throws still counts down so the scan can finish without waiting
                    // for the timeout; its port is not added.
                    lock (_foundPortOptions.SyncRoot)
                    {
                        if (_stillScanning && --_queueLength == 0)
                        {
                            _stillScanning = false;
                            _scanComplete.Set();
                        }
                    }
                }
                OdsTrace.Instance.WriteVerbose("Scan thread #" +
                    Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) +
                    " end");
            }
        }

        /// <summary>
        /// The empty lock block makes Dispose wait until any running Scan or DeviceDetected call
        /// releases _scanSync. Since _disposed is already set, no detection event is raised
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            lock (_scanSync)
            {
            }
        }

    }
}
