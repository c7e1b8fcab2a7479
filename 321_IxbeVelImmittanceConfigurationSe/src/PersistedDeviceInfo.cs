/*
 * Mutable record of a persisted device: its name, COM port, serial number, MAC address and
 * provider. The debugger shows the name and MAC. The parameterless constructor leaves the strings
 * null and Provider at OTOFlex, the enum's zero value.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    [DebuggerDisplay("Name: {Name}. MAC: {MACAddress}")]
    public sealed class PersistedDeviceInfo
    {
        public PersistedDeviceInfo(string name, string comPort, string serialNumber, string macAddress, ImmittanceProvider provider)
        {
            Name = name;
            ComPort = comPort;
            SerialNumber = serialNumber;
            MACAddress = macAddress;
            Provider = provider;
        }

        [ExcludeFromCodeCoverage]
        public PersistedDeviceInfo()
        {
        }

        public string Name { get; set; }
        public string ComPort { get; set; }
        public string SerialNumber { get; set; }
        public string MACAddress { get; set; }
        public ImmittanceProvider Provider { get; set; }
    }
}
