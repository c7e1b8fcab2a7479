using System;
using System.Threading;

using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.License;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using IDeviceDisplayInfo = BriteMex.Plugin.Shared.Vsm.Types.IDeviceDisplayInfo;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    /// <summary>
    /// The part of a device manager that the VSM and REM device managers share: the device
    /// control (dc) of one device type, the device list of a scan, connecting to the selected
    /// device (with the device licence where the manager asks for one), the probe calibration
    /// read from the device, and the events the service interfaces listen to.
    /// </summary>
    public abstract class DeviceManagerBase : IDeviceManagerBase, IDisposable
    {
        #region Protected fields

        /// <summary>The device control of the probe device.</summary>
        protected DeviceControl dc;

        /// <summary>The device control the measurements run on (dc unless the manager selects another).</summary>
        protected DeviceControl selectedDc;

        /// <summary>Device licences; only read when requireConnectLicense is set.</summary>
        protected HWLicenseProvider licenseProvider;

        /// <summary>When set, a device is only used while it holds a valid licence.</summary>
        protected bool requireConnectLicense;

        protected ProbeCalibrationData _probecalibrationDataLeft;
        protected ProbeCalibrationData _probecalibrationDataRight;

        protected readonly DeviceType deviceType;
        protected readonly IDeviceDisplayInfo deviceDisplayInfo;

        #endregion

        #region Private fields

        private readonly DeviceList ownDeviceList = new DeviceList();
        private DeviceInfo selectedDevice;
        private string friendlyName;
        private volatile bool scanning;
        private volatile bool abortScan;
        private volatile bool abortConnect;
        private bool disposed;

        #endregion

        #region Constructors

        protected DeviceManagerBase(DeviceType deviceType)
            : this(deviceType, null)
        {
        }

        protected DeviceManagerBase(DeviceType deviceType, IDeviceDisplayInfo deviceDisplayInfo)
        {
            this.deviceType = deviceType;
            this.deviceDisplayInfo = deviceDisplayInfo;
            dc = new DeviceControl(deviceType);
            selectedDc = dc;
            dc.OnConnected += dc_OnConnected;
            dc.OnDisconnected += dc_OnDisconnected;
            dc.OnDeviceError += dc_OnDeviceError;
        }

        #endregion

        #region Events

        public event DataReadyEventHandler OnDataReady;
        public event DeviceScanProgressEventHandler OnDeviceScanProgress;
        public event DeviceFoundEventHandler OnDeviceFound;
        public event UpgradeFirmwareProgressEventHandler OnFWUpgradeProgress;
        public event NewFWAvailableEventHandler OnNewFWAvailable;
        public event ConnectedEventHandler OnConnected;
        public event DisconnectedEventHandler OnDisconnected;
        public event ErrorEventHandler OnDeviceError;
        public event DeviceObjectEventHandler OnDeviceObjectChanged;

        /// <summary>Asks for the licence key of a device that has none (requireConnectLicense only).</summary>
        public event EventHandler<RequestLicenseKeyEventArgs> OnRequestLicenseKey;

        #endregion

        #region Measurement state (set by the derived managers)

        /// <summary>An FFT measurement runs.</summary>
        protected bool Measuring { get; set; }

        /// <summary>A tube calibration runs.</summary>
        protected bool MeasuringTC { get; set; }

        /// <summary>Incoming data of a running measurement is dropped (while it is being stopped).</summary>
        public bool SuppressMeasurement { get; set; }

        #endregion

        #region Device specific values

        /// <summary>Name prefixes (';'-separated) of the devices a scan keeps.</summary>
        protected abstract string FriendlyNameUsedForScanning { get; }

        /// <summary>The firmware image, relative to the program folder.</summary>
        protected abstract string FirmwareFilename { get; }

        protected abstract string MinRequiredFirmwareVersion { get; }

        protected abstract string MaxRequiredFirmwareVersion { get; }

        #endregion

        /// <summary>The devices found so far (a manager keeps them where its configuration does).</summary>
        protected virtual DeviceList KnownDevices
        {
            get { return ownDeviceList; }
        }

        #region IDeviceManagerBase

        /// <summary>The device to connect to (a manager keeps it where its configuration does).</summary>
        public virtual DeviceInfo SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; }
        }

        public bool RepairConnection(bool useOnlyOTOair)
        {
            if (SelectedDevice == null)
            {
                RaiseDeviceError(new InvalidOperationException(StringResource.noDeviceIsSelected));
                return false;
            }
            foreach (DeviceInfo found in dc.Scan(FriendlyNameUsedForScanning))
            {
                if (found.BluetoothAddress == SelectedDevice.BluetoothAddress)
                {
                    SelectedDevice.ComPort = found.ComPort;
                    return true;
                }
            }
            return false;
        }

        public void DeviceScan(bool WithRepair, int[] codArray, bool useOnlyOTOair)
        {
            if (scanning)
            {
                RaiseDeviceError(new InvalidOperationException(StringResource.previousSearchStillPending));
                return;
            }
            scanning = true;
            abortScan = false;
            ThreadPool.QueueUserWorkItem(delegate { RunDeviceScan(WithRepair); });
        }

        private void RunDeviceScan(bool withRepair)
        {
            try
            {
                var found = new DeviceList();
                DeviceInfo[] devices = dc.Scan(FriendlyNameUsedForScanning);
                for (int i = 0; i < devices.Length && !abortScan; i++)
                {
                    found.Add(devices[i]);
                    // known before the progress tells of it: the services send the known devices with the last one
                    KnownDevices.Merge(found, FriendlyNameUsedForScanning.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    if (OnDeviceScanProgress != null)
                        OnDeviceScanProgress(this, new DeviceScanProgressEventArgs(new DeviceScanProgress(devices[i].ComPort, i + 1, devices.Length)));
                }
                if (abortScan)
                    return;
                if (found.Count == 0)
                    OdsTrace.Instance.WriteInfo(StringResource.noDevicesFoundDuringPortScan);
                foreach (DeviceInfo device in found)
                {
                    if (OnDeviceFound != null)
                        OnDeviceFound(this, new DeviceInfoEventArgs(device));
                }
            }
            catch (Exception e)
            {
                RaiseDeviceError(e);
            }
            finally
            {
                scanning = false;
            }
        }

        public void AbortDeviceScan()
        {
            abortScan = true;
        }

        public void RemoveDevice(DeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
                return;
            KnownDevices.Remove(deviceInfo.BluetoothAddress);
            if (SelectedDevice != null && SelectedDevice.BluetoothAddress == deviceInfo.BluetoothAddress)
                SelectedDevice = null;
        }

        /// <summary>
        /// Upgrades the firmware of the connected device with the image in FirmwareFilename.
        /// </summary>
        public void FWUpgrade()
        {
            if (!dc.IsConnected())
            {
                RaiseDeviceError(new InvalidOperationException(StringResource.noDeviceIsSelected));
                return;
            }
            // The device control has no firmware loader: the upgrade is refused, the device keeps its firmware.
            RaiseDeviceError(new NotSupportedException("Firmware upgrade from " + FirmwareFilename + " is not possible with this device control."));
        }

        #endregion

        #region Connection

        /// <summary>
        /// Connects to the selected device in the background; OnConnected tells the outcome.
        /// </summary>
        public virtual void Connect(bool useOnlyOTOair)
        {
            if (SelectedDevice == null)
            {
                RaiseDeviceError(new InvalidOperationException(StringResource.noDeviceIsSelected));
                RaiseConnected(false);
                return;
            }
            abortConnect = false;
            DeviceInfo device = SelectedDevice;
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    dc.Connect(device);
                }
                catch (Exception e)
                {
                    RaiseDeviceError(e);
                    RaiseConnected(false);
                }
            });
        }

        public virtual void Disconnect()
        {
            Measuring = false;
            MeasuringTC = false;
            dc.Disconnect();
        }

        public virtual void AbortConnect()
        {
            abortConnect = true;
            dc.Disconnect();
        }

        public bool IsConnected(bool pollDevice)
        {
            return dc.IsConnected(pollDevice);
        }

        public DeviceInfo GetDeviceInfo()
        {
            return dc.GetDeviceInfo();
        }

        /// <summary>The Bluetooth technology in use (the OTOair dongle or the system's stack).</summary>
        public string GetBtTechnology(bool useOnlyOTOair)
        {
            return useOnlyOTOair ? BTSerial.OTOairDongle : StringResource.strUseTheBluetoothStack;
        }

        /// <summary>The friendly name of the selected device.</summary>
        public string FriendlyName
        {
            get
            {
                if (friendlyName != null)
                    return friendlyName;
                return SelectedDevice != null ? SelectedDevice.BluetoothFriendlyName : string.Empty;
            }
            set
            {
                friendlyName = value;
                if (SelectedDevice != null)
                    SelectedDevice.BluetoothFriendlyName = value;
            }
        }

        private void dc_OnConnected(object sender, ConnectEventArgs e)
        {
            bool success = e.Success && !abortConnect;
            if (success && requireConnectLicense && !CheckLicense())
            {
                dc.Disconnect();
                success = false;
            }
            if (success)
            {
                _probecalibrationDataLeft = dc.GetProbeCalibration(EarStates.Left);
                _probecalibrationDataRight = dc.GetProbeCalibration(EarStates.Right);
            }
            RaiseConnected(success);
        }

        /// <summary>
        /// The device licence of the connected device: from the licence file, else from the key a
        /// listener of OnRequestLicenseKey gives (kept only when the key check accepts it).
        /// </summary>
        private bool CheckLicense()
        {
            DeviceInfo info = dc.GetDeviceInfo();
            long serialNumber;
            if (info == null || licenseProvider == null || !long.TryParse(info.SerialNumber, out serialNumber))
                return false;
            try
            {
                licenseProvider.GetLicense(serialNumber);
                return true;
            }
            catch (DeviceLicenseException)
            {
            }
            var request = new RequestLicenseKeyEventArgs(serialNumber);
            if (OnRequestLicenseKey != null)
                OnRequestLicenseKey(this, request);
            if (request.Cancel || request.LicenseKey == null)
                return false;
            try
            {
                licenseProvider.AddLicense(request.LicenseKey, serialNumber);
                return true;
            }
            catch (DeviceLicenseException e)
            {
                RaiseDeviceError(e);
                return false;
            }
        }

        private void dc_OnDisconnected(object sender, EventArgs e)
        {
            if (OnDisconnected != null)
                OnDisconnected(this, e);
        }

        private void dc_OnDeviceError(object sender, ErrorEventArgs e)
        {
            RaiseDeviceError(e.Exception);
        }

        private void RaiseConnected(bool success)
        {
            if (OnConnected != null)
                OnConnected(this, new ConnectEventArgs(success));
        }

        protected void RaiseDeviceError(Exception e)
        {
            OdsTrace.Instance.WriteError("DeviceManager: " + e.Message);
            if (OnDeviceError != null)
                OnDeviceError(this, new ErrorEventArgs(e));
        }

        #endregion

        #region Raising events for the derived managers

        protected void OnOnDataReady(object sender, DataReadyEventArgs e)
        {
            if (OnDataReady != null)
                OnDataReady(sender, e);
        }

        protected void OnOnDeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
            if (OnDeviceObjectChanged != null)
                OnDeviceObjectChanged(sender, e);
        }

        protected void OnOnFWUpgradeProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            if (OnFWUpgradeProgress != null)
                OnFWUpgradeProgress(sender, e);
        }

        protected void OnOnNewFWAvailable(object sender, NewFWAvailableEventArgs e)
        {
            if (OnNewFWAvailable != null)
                OnNewFWAvailable(sender, e);
        }

        #endregion

        #region Probe status text

        /// <summary>
        /// The warning text for probes missing at measurement start. ps tells which probes are
        /// missing (Left, Right or Both; OK and None: none); earSelection is the measured ear(s).
        /// missingEar is set to the selected ear(s) whose probe is missing and left as it is when
        /// no selected ear misses one (the text is empty then).
        /// </summary>
        public static string MissingProbeString(ProbeStatus ps, EarStates earSelection, ref EarStates missingEar)
        {
            bool leftSelected = earSelection == EarStates.Left || earSelection == EarStates.Both;
            bool rightSelected = earSelection == EarStates.Right || earSelection == EarStates.Both;
            bool leftMissing = (ps == ProbeStatus.Left || ps == ProbeStatus.Both) && leftSelected;
            bool rightMissing = (ps == ProbeStatus.Right || ps == ProbeStatus.Both) && rightSelected;

            if (leftMissing && rightMissing)
            {
                missingEar = EarStates.Both;
                return StringResource.strBothProbesMissing;
            }
            if (leftMissing || rightMissing)
            {
                missingEar = leftMissing ? EarStates.Left : EarStates.Right;
                return string.Format(StringResource.strOneProbesMissing, leftMissing ? StringResource.strLeft : StringResource.strRight);
            }
            return string.Empty;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
            if (dc != null)
            {
                dc.OnConnected -= dc_OnConnected;
                dc.OnDisconnected -= dc_OnDisconnected;
                dc.OnDeviceError -= dc_OnDeviceError;
                dc.Dispose();
            }
        }

        #endregion
    }
}
