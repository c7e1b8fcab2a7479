using System.Collections.Generic;
using BriteMex.Drivers;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The probe calibration, device objects and connection kind as the REM service interface (489)
    /// reaches them through the device manager (written from its callers, as the VSM device
    /// manager (523) has them on the same base).
    /// </summary>
    public partial class DeviceManager
    {
        private readonly Dictionary<DeviceObjectId, object> deviceObjects = new Dictionary<DeviceObjectId, object>();
        private bool connectedThroughOtoAir;

        public override void Connect(bool useOnlyOTOair)
        {
            connectedThroughOtoAir = useOnlyOTOair;
            base.Connect(useOnlyOTOair);
        }

        /// <summary>The Bluetooth technology of the last connect: the OTOair dongle or the system's stack.</summary>
        public ConnectionTechnology CurrentConnectionTechnology()
        {
            return connectedThroughOtoAir ? ConnectionTechnology.OTOairDongle : ConnectionTechnology.Microsoft;
        }

        /// <summary>An OTOair dongle is plugged in.</summary>
        public bool IsOtoAirAvailable()
        {
            using (var serial = new BTSerial())
                return serial.IsAvailalable;
        }

        /// <summary>The OTOair dongle's firmware upgrade (none while no dongle is in use).</summary>
        public IOtoAirFwUpgrInfo FirmwareUpgradeInterface
        {
            get { return null; }
        }

        /// <summary>The probe on each ear as the device reports it.</summary>
        public Dictionary<EarStates, ProbeType> AttachedProbeType
        {
            get
            {
                ProbeType probe = IsConnected(false) ? ProbeType.Std : ProbeType.NotConnected;
                return new Dictionary<EarStates, ProbeType> { { EarStates.Left, probe }, { EarStates.Right, probe } };
            }
        }

        public object get_DeviceObject(DeviceObjectId deviceObjectId)
        {
            if (deviceObjectId == DeviceObjectId.DeviceInfo)
                return GetDeviceInfo();
            object value;
            // flags and counters the device has not reported yet read as 0
            return deviceObjects.TryGetValue(deviceObjectId, out value) ? value : 0;
        }

        public void set_DeviceObject(DeviceObjectId deviceObjectId, object deviceObject)
        {
            deviceObjects[deviceObjectId] = deviceObject;
            OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(deviceObjectId, deviceObject));
        }

        /// <summary>
        /// The probe calibration of one ear; readFromDevice reads it from the device again,
        /// otherwise the one read at connect (or last set) is given.
        /// </summary>
        public ProbeCalibrationData GetProbeCalibration(EarStates ear, bool readFromDevice)
        {
            if (readFromDevice && IsConnected(false))
            {
                if (ear == EarStates.Left)
                    _probecalibrationDataLeft = dc.GetProbeCalibration(EarStates.Left);
                else
                    _probecalibrationDataRight = dc.GetProbeCalibration(EarStates.Right);
            }
            return ear == EarStates.Left ? _probecalibrationDataLeft : _probecalibrationDataRight;
        }

        public void SetProbeCalibration(EarStates ear, ProbeCalibrationData calibration)
        {
            if (ear == EarStates.Left)
                _probecalibrationDataLeft = calibration;
            else
                _probecalibrationDataRight = calibration;
            dc.SetProbeCalibration(ear, calibration);
        }

        public void SaveProbeCalibration(EarStates ear, int password)
        {
            dc.SaveProbeCalibration(ear, password);
        }
    }
}
