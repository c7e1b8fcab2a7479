/*
 * Answers device-information queries from the DspDevice record that DemoDevice fills in at
 * construction, reading it anew on each access.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Collections.Generic;
    using BriteMex.Drivers;

    internal class GetDeviceInfoCommand : IGetDeviceInfoCommand
    {
        internal SharedMembersDemo sharedMembers;
        internal GetDeviceInfoCommand(SharedMembersDemo sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }

        public System.Collections.Generic.IDictionary<string, string> DeviceInformation
        {
            get
            {
                // A new dictionary is built on every read, and the calibration date entry is
                // always an empty string.
                var dictionary = new Dictionary<string, string>();
                dictionary.Add(Resources.Brand, sharedMembers.DspDevice.brandStr);
                // Requires version to be set, which DemoDevice.Init does; a null version would
                // throw here.
                dictionary.Add(Resources.Version, sharedMembers.DspDevice.version.ToString());
                dictionary.Add(Resources.SerialNumber, sharedMembers.DspDevice.serialNo.ToString());
                dictionary.Add(Resources.CalibrationDate, "");
                return dictionary;
            }
        }

        public System.Version DeviceVersion
        {
            get { return sharedMembers.DspDevice.version; }
        }

        /// <summary>
        /// Disk and minimum versions both mirror the device version, so all three are equal.
        /// </summary>
        public System.Version DiskVersion
        {
            get { return this.DeviceVersion; }
        }

        public System.Version MinimumVersion
        {
            get { return this.DeviceVersion; }
        }

        public long SerialNumber
        {
            get { return sharedMembers.DspDevice.serialNo; }
        }
    }
}
