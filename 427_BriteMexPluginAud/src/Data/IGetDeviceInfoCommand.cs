using System;
using System.Collections.Generic;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Describes the command to get the device information.
    /// </summary>
    public interface IGetDeviceInfoCommand : IDeviceCommand
    {
        /// <summary>
        /// Gets all available device information in the form of a
        /// key/value dictionary.
        /// </summary>
        IDictionary<string, string> DeviceInformation { get; }

        /// <summary>
        /// Gets the device version.
        /// </summary>
        Version DeviceVersion { get; }

        /// <summary>
        /// Gets the disk version
        /// </summary>
        Version DiskVersion { get; }

        /// <summary>
        /// The minimal version required to ask for the device version.
        /// </summary>
        Version MinimumVersion { get; }

        /// <summary>
        /// The serial number of the device.
        /// </summary>
        long SerialNumber { get; }
    }
}
