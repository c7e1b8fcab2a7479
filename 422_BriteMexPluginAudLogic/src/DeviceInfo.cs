/*
 * Holds an audiometer's make and model, serial number and last calibration date, all set by the
 * constructor; afterwards only SerialNumber and DateOfLastCalibration can be changed from outside.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public sealed class DeviceInfo : IDeviceInfo, ICloneable {
        public DeviceInfo(string makeModel, string serialNumber, DateTime dateOfLastCalibration) {
            MakeModel = makeModel;
            SerialNumber = serialNumber;
            DateOfLastCalibration = dateOfLastCalibration;
        }

        public string SerialNumber { get; set; }
        public string MakeModel { get; private set; }
        public DateTime DateOfLastCalibration { get; set; }

        public object Clone() {
            return this;
        }
    }
}
