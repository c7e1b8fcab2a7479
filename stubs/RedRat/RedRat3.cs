// Stands in for the RedRat SDK's RedRat3 USB IR transmitter (RedRat.RedRat3, RedRat.RedRat3.USB): there is none on this machine.
using System;
using RedRat.IR;
using RedRat.RedRatDevice;

namespace RedRat.RedRatDevice
{
    /// <summary>
    /// What a RedRat device tells about itself.
    /// </summary>
    public class DeviceInformation
    {
        public string ProductName { get; set; }
    }
}

namespace RedRat.RedRat3
{
    /// <summary>
    /// A connected RedRat3 transmitter.
    /// </summary>
    public interface IRedRat3 : IDisposable
    {
        DeviceInformation DeviceInformation { get; }

        string FirmwareVersion { get; }

        void OutputModulatedSignal(IRPacket signal);
    }
}

namespace RedRat.RedRat3.USB
{
    /// <summary>
    /// Where a RedRat3 is plugged in; GetRedRat opens it.
    /// </summary>
    public abstract class RedRat3Location
    {
        public abstract object GetRedRat();
    }

    /// <summary>
    /// The USB side of the SDK: finds the plugged-in RedRat3 transmitters.
    /// </summary>
    public static class RedRat3USBImpl
    {
        /// <summary>
        /// No RedRat3 USB driver exists here, so no transmitter is ever found.
        /// </summary>
        public static RedRat3Location[] FindRedRat3s()
        {
            return new RedRat3Location[0];
        }

        /// <summary>
        /// Releases every opened transmitter; none is ever opened here.
        /// </summary>
        public static void DisposeOfAll()
        {
        }
    }
}
