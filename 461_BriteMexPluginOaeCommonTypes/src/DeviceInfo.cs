/*
 * Plain holder for a device's names, type, capability flags, serial number, software versions and
 * calibration date; unlike its neighbours it has no data-contract attributes.
 */
using System;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public class DeviceInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public DeviceType DeviceType { get; set; }
        public DeviceCapability DeviceCapability { get; set; }
        public string SerialNo { get; set; }
        public string FirmwareVersion { get; set; }
        public string DSPFileVersion { get; set; }
        public string InterfaceDllVersion { get; set; }
        public DateTime CalibrationDate { get; set; }
    }
}
