/*
 * Sealed data holder for a device: name, COM port, serial number, MAC address, type and subtype,
 * plus per-test counters. The MAC address can only be assigned through the full constructor, while
 * the counters can only be set through their property setters.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.TestModel.Interface
{
    [DebuggerDisplay("Name: {Name}. MAC: {MACAddress}")]
    public sealed class DeviceInfo
    {
        public DeviceInfo(string name, string comPort, string serialNumber, string macAddress, DeviceType deviceType, DeviceSubType deviceSubType)
        {
            Name = name;
            ComPort = comPort;
            SerialNumber = serialNumber;
            MACAddress = macAddress;
            DeviceType = deviceType;
            DeviceSubType = deviceSubType;
        }

        /// <summary>
        /// Excluded from coverage, this constructor leaves every string null, every enum at its
        /// default and every counter at zero.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public DeviceInfo()
        {
        }

        public string Name { get; set; }
        public string ComPort { get; set; }
        public string SerialNumber { get; set; }
        public string MACAddress { get; private set; }
        public DeviceType DeviceType { get; set; }
        public DeviceSubType DeviceSubType { get; set; }
        /// <summary>
        /// Neither constructor sets the counters, so they start at zero until assigned.
        /// </summary>
        public int NumberOfTymps { get; set; }
        public int NumberOfRefelexScreenings { get; set; }
        public int NumberOfRefelexThresholds { get; set; }
        public int NumberOfReflexDecays { get; set; }
        public int NumberOfProbeChecks { get; set; }
        public int NumberOfAdmittanceCalibrations { get; set; }
    }
}
