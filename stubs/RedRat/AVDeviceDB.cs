// Stands in for the RedRat SDK's IR signal database (RedRat.AVDeviceMngmt): the devices and signals the VRA drivers look up.
using System.Collections.Generic;
using RedRat.IR;

namespace RedRat.AVDeviceMngmt
{
    /// <summary>
    /// The AV devices of an IR signal database, as read by XmlSerializer.
    /// </summary>
    public class AVDeviceDB
    {
        public List<AVDevice> AVDevices { get; set; } = new List<AVDevice>();
    }

    /// <summary>
    /// One remote-controlled device and the IR signals it understands.
    /// </summary>
    public class AVDevice
    {
        public string Name { get; set; }

        public List<IRPacket> Signals { get; set; } = new List<IRPacket>();

        /// <summary>
        /// The signal of that name, or null.
        /// </summary>
        public IRPacket GetSignal(string name)
        {
            return Signals.Find(signal => signal.Name == name);
        }
    }
}
