using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.BtSerial.Interface;
using System.Threading;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Immittance.OtoFlex.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ConfigurationSettings.Interface;

namespace IxbeVel.Immittance.OtoFlex
{
    /// <summary>
    /// Registered as an IImmittanceDeviceProvider so the DI container can build it with the four
    /// constructor dependencies.
    /// </summary>
    [RegisterType(typeof(IImmittanceDeviceProvider))]
    public class OtoFlexImmittanceDeviceProvider : IImmittanceDeviceProvider, ICompositionDependency
    {
        #region Members
        /// <summary>
        /// Collect a list of OtoFlex devices
        /// </summary>
        private Dictionary<string, IImmittanceDevice> _devices;

        /// <summary>
        /// Set when called necessary so that a task can notify the calling class with device information
        /// </summary>
        private IImmittanceDeviceDiscoverySink _sink;

        /// <summary>
        /// Utility object to access bluetooth functionality
        /// </summary>
        private BluetoothUtility _bluetoothUtility;
        /// <summary>
        /// Reference to log
        /// </summary>
        private ILogger _log;

        /// <summary>
        /// Bluetooth device search signal
        /// </summary>
        private ManualResetEvent _connectCompleted = new ManualResetEvent(false);

        /// <summary>
        /// Reference to bluetooth and serial port access provider
        /// </summary>
        private IBtSerialProvider _btSerialProvider = null;

        /// <summary>
        /// Device factory
        /// </summary>
        private IObjectFactory<IOtoFlexDevice> _deviceFactory = null;

        /// <summary>
        /// Configuration setting
        /// </summary>
        private IConfigurationSettings _configuration = null;
        #endregion Members

        /// <summary>
        /// Loads the remembered devices here, so GetImmittanceDevices returns them before any scan
        /// has run.
        /// </summary>
        public OtoFlexImmittanceDeviceProvider(
            ILogger log,
            IBtSerialProvider btSerialProvider, 
            IObjectFactory<IOtoFlexDevice> deviceFactory,
            IConfigurationSettingsProvider configurationsProvider)
        {
            _log = log;
            _btSerialProvider = btSerialProvider;
            _deviceFactory = deviceFactory;
            _configuration = configurationsProvider.ConfigurationSettings;

            _devices = new Dictionary<string, IImmittanceDevice>();

            // Setup the utility class
            _bluetoothUtility = new BluetoothUtility(_log, _btSerialProvider);
            // Found, progress and error events are wired before any scan can start, so no
            // notification is missed.
            _bluetoothUtility.OnDeviceScanDeviceFound += bluetoothUtility_OnDeviceScanDeviceFound;
            _bluetoothUtility.OnDeviceScanProgress += bluetoothUtility_OnDeviceScanProgress;
            _bluetoothUtility.OnScanErrorCode += bluetoothUtility_OnScanErrorCode;

            // Runs last because it needs _bluetoothUtility.Providers and the created dictionary.
            InitializeDevicesFromConfiguration();
        }

        /// <summary>
        /// Initialize devices from persistent configuration
        /// </summary>
        private void InitializeDevicesFromConfiguration()
        {
            // With no saved list, the provider starts empty and only a scan adds devices.
            if (_configuration.KnownDevices != null)
            {
                for (int i = 0; i < _configuration.KnownDevices.Count; ++i)
                {
                    // Saved entries from other providers are skipped.
                    if (_configuration.KnownDevices[i].Provider == ImmittanceProvider.OtoFlex)
                    {
                        var persistedDeviceInfo = _configuration.KnownDevices[i];
                        var deviceToAdd = _deviceFactory.CreateInstance();
                        deviceToAdd.Initialize(
                            _bluetoothUtility.Providers,
                            new OtoFlexConnectInfo(persistedDeviceInfo.Name, persistedDeviceInfo.ComPort, persistedDeviceInfo.MACAddress, persistedDeviceInfo.SerialNumber),
                            _log);
                        // The key is the MAC address, or the COM port when the MAC is empty; a
                        // later entry with the same key is dropped, so the first one wins.
                        var key = string.IsNullOrEmpty(deviceToAdd.DeviceInfo.MACAddress) ? deviceToAdd.DeviceInfo.ComPort : deviceToAdd.DeviceInfo.MACAddress;
                        if (!_devices.ContainsKey(key))
                        {
                            _devices.Add(key, deviceToAdd);
                        }
                    }
                }
            }
        }
        #region Public interface
        /// <summary>
        /// Returns the devices currently known
        /// </summary>
        public IEnumerable<IImmittanceDevice> GetImmittanceDevices()
        {
            // Returns a copy of the dictionary values taken under the lock, so a scan adding a
            // device does not disturb a caller enumerating the result.
            lock (_devices)
            {
                return _devices.Values.ToList();
            }
        }

        /// <summary>
        /// Sets the sink notified about discovery progress and errors
        /// </summary>
        /// <param name="sink"></param>
        public void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
        {
            _sink = sink;
        }

        public void StartScanning()
        {
            // Without a sink, a scan would have nowhere to report, so this call does nothing.
            if (_sink != null)
            {
                Invoke_StartScanning();
            }
        }
        #endregion Public interface

        /// <summary>
        /// Flow control
        /// </summary>
        private void Invoke_StartScanning()
        {
            // Runs the scan on a thread-pool task so the caller is not blocked; errors are
            // reported through the sink instead of being thrown.
            Task knownDevicesDiscoveryTask = new Task(new Action(StartScanningInternal));
            knownDevicesDiscoveryTask.Start();
        }

        /// <summary>
        /// Invoke the device scan functionality looking for device names matching the pattern
        /// </summary>
        private void StartScanningInternal()
        {
            try
            {
                // Init runs on every scan, before any progress is reported.
                _bluetoothUtility.Init();

                // Notify UI that scanning has started
                _sink.ScanningProgress(0);

                // The trailing space in the name pattern is part of the match text.
                var res = _bluetoothUtility.Scan("OTOflex ", MatchType.NamePatternAll, ScanAction.Add);

                // On success, the final progress value comes from the utility's progress events,
                // so 100 is sent here only on failure.
                if (res != ScanErrorCode.Success)
                {
                    // Notify UI of unsuccessful search
                    _sink.ErrorOccurred(new Exception(string.Format("Error: {0}", res)));
                    _sink.ScanningProgress(100);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Invoke error functionality
        /// </summary>
        /// <param name="e"></param>
        private void HandleException(Exception e)
        {
            // If the sink itself throws, the exception is swallowed, because no one else is left
            // to report it to.
            try
            {
                _sink.ErrorOccurred(e);
                _sink.ScanningProgress(100);
            }
            catch
            { }
        }

        /// <summary>
        /// Error notification passed on from utility object
        /// </summary>
        /// <param name="errorCode"></param>
        void bluetoothUtility_OnScanErrorCode(ScanErrorCode errorCode)
        {
        }

        /// <summary>
        /// Called by utility to indicate progress
        /// </summary>
        /// <param name="deviceScanProgress"></param>
        void bluetoothUtility_OnDeviceScanProgress(IDeviceScanProgress deviceScanProgress)
        {
            // Integer percentage; for example 3 of 8 ports scanned gives 300 / 8 = 37. When zero
            // ports are found, this reports 0 instead of dividing by zero.
            int progressValue = (deviceScanProgress.PortsTotal == 0 ? 0 : (100 * deviceScanProgress.PortsScanned / deviceScanProgress.PortsTotal));
            _sink.ScanningProgress(progressValue);
        }

        /// <summary>
        /// Notification of a device being found, now to collect device info
        /// </summary>
        /// <param name="connectInfo"></param>
        void bluetoothUtility_OnDeviceScanDeviceFound(IConnectInfo connectInfo)
        {
            // One event is reused for every found device, so it is reset before each collection.
            _connectCompleted.Reset();
            var newDevice = _deviceFactory.CreateInstance();
            newDevice.Initialize(_bluetoothUtility.Providers, connectInfo, _log);

            if (newDevice.CollectDeviceInfo(_connectCompleted))
            {
                // Waits at most 20 seconds, and the result is ignored, so a device that never
                // signals is still disconnected and added.
                _connectCompleted.WaitOne(20000, false);

                // Timeout specified - if not signalled within the period it times out but keeps going

                // Disconnect at this stage to be sure it is not holding a connection
                newDevice.Disconnect();

                // Uses the same key rule as the saved devices, so a rediscovered saved device is
                // not added twice.
                var key = string.IsNullOrEmpty(newDevice.DeviceInfo.MACAddress) ? newDevice.DeviceInfo.ComPort : newDevice.DeviceInfo.MACAddress;
                lock (_devices)
                {
                    if (!_devices.ContainsKey(key))
                    {
                        _devices.Add(key, newDevice);
                    }
                }
            }
        }
    }
}
