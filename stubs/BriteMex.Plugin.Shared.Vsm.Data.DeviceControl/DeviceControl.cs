// Stands in for the VSM/REM measuring device (SpeechLink/FreeFit probe unit on its Bluetooth link) together with its driver class DeviceControl: the unit is always in reach, connects at once and keeps what is written to it; no Bluetooth, no firmware.
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// The device driver as the device managers (510 DeviceManagerBase, VSM 703, REM 481) call it.
    /// One simulated unit of the given type answers every scan and connect.
    /// </summary>
    public partial class DeviceControl : IDisposable
    {
        private readonly DeviceType deviceType;
        private readonly Dictionary<Plugin.EarStates, ProbeCalibrationData> probeCalibration = new Dictionary<Plugin.EarStates, ProbeCalibrationData>();
        private readonly Dictionary<Plugin.EarStates, ProbeCalibrationData> savedProbeCalibration = new Dictionary<Plugin.EarStates, ProbeCalibrationData>();
        private DeviceInfo connectedDevice;
        private FftParameters runningMeasurement;

        public DeviceControl(DeviceType deviceType)
        {
            this.deviceType = deviceType;
        }

        public event ConnectedEventHandler OnConnected;
        public event DisconnectedEventHandler OnDisconnected;
        public event ErrorEventHandler OnDeviceError;
        public event FWEventHandler OnFWEvent;

        /// <summary>The one unit in reach, as a scan reports it.</summary>
        public DeviceInfo[] Scan(string friendlyNamePrefix)
        {
            string name = deviceType.ToString();
            var unit = new DeviceInfo
            {
                Name = name,
                BluetoothFriendlyName = name,
                BluetoothAddress = "000000000001",
                ComPort = "",
                SerialNumber = "1"
            };
            if (!string.IsNullOrEmpty(friendlyNamePrefix) && !MatchesPrefix(unit.Name, friendlyNamePrefix))
                return new DeviceInfo[0];
            return new[] { unit };
        }

        private static bool MatchesPrefix(string name, string prefixes)
        {
            foreach (string prefix in prefixes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public bool Connect(DeviceInfo device)
        {
            bool success = device != null;
            if (success)
                connectedDevice = device;
            if (OnConnected != null)
                OnConnected(this, new ConnectEventArgs(success));
            return success;
        }

        public virtual void Disconnect()
        {
            if (connectedDevice == null)
                return;
            StopSpectra();
            runningMeasurement = null;
            connectedDevice = null;
            if (OnDisconnected != null)
                OnDisconnected(this, EventArgs.Empty);
        }

        public bool IsConnected()
        {
            return connectedDevice != null;
        }

        public virtual bool IsConnected(bool pollDevice)
        {
            return IsConnected();
        }

        public DeviceInfo GetDeviceInfo()
        {
            return connectedDevice;
        }

        /// <summary>Packets lost on the link; the simulated link loses none.</summary>
        public int DroppedPackages
        {
            get { return 0; }
        }

        /// <summary>
        /// Starts the FFT task. Both probes sit in the simulated unit, so none is reported missing.
        /// </summary>
        public ProbeStatus StartMeasurementFFT(FftParameters parameters)
        {
            if (connectedDevice == null)
            {
                RaiseError(new InvalidOperationException("The device is not connected."));
                return ProbeStatus.None;
            }
            runningMeasurement = parameters;
            StartSpectra();
            return ProbeStatus.OK;
        }

        public virtual void StopMeasurement()
        {
            StopSpectra();
            runningMeasurement = null;
        }

        /// <summary>The probe calibration held in the unit for one ear.</summary>
        public ProbeCalibrationData GetProbeCalibration(Plugin.EarStates ear)
        {
            ProbeCalibrationData data;
            if (!probeCalibration.TryGetValue(ear, out data))
            {
                // The probes come calibrated from the factory (a miniature probe's calibration does not expire).
                data = new ProbeCalibrationData { ProbeStatusExt = ProbeStatusExt.Miniature_UACP, CalibrationDate = DateTime.Today };
                probeCalibration[ear] = data;
            }
            return data;
        }

        public void SetProbeCalibration(Plugin.EarStates ear, ProbeCalibrationData data)
        {
            probeCalibration[ear] = data;
        }

        /// <summary>Writes the ear's calibration to the unit's memory with the access level it asks for.</summary>
        public void SaveProbeCalibration(Plugin.EarStates ear, int password)
        {
            ProbeCalibrationData data = GetProbeCalibration(ear);
            if (password != data.Password)
            {
                RaiseError(new UnauthorizedAccessException("Wrong password for the probe calibration."));
                return;
            }
            savedProbeCalibration[ear] = data;
        }

        private void RaiseError(Exception e)
        {
            if (OnDeviceError != null)
                OnDeviceError(this, new ErrorEventArgs(e));
        }

        public virtual void Dispose()
        {
            Disconnect();
        }
    }
}
