/*
 * Sends nothing to the device and reports device details already held in SharedMembers. Both the
 * request and the reply token are null, so every value comes from the shared state at the moment a
 * property is read.
 */
using System;
using System.Collections.Generic;
using BriteMex.Drivers;
using System.Globalization;

namespace BriteMex.Plugin.Aud.Data
{
    class GetDeviceInfoCommand : IteraCommand, IGetDeviceInfoCommand
    {
        internal SharedMembers sharedMembers;
        internal GetDeviceInfoCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return null;
        }

        public override string GetReplyToken()
        {
            return null;
        }

        #endregion

        #region IGetDeviceInfoCommand Members

        public IDictionary<string, string> DeviceInformation
        {
            get 
            {
                // A new dictionary is built on each read. Add throws on a duplicate key, so the
                // four resource keys must differ.
                IDictionary<string, string> DeviceInformation = new Dictionary<string, string>();
                DeviceInformation.Add(Resources.Brand, sharedMembers.brandStr);
                DeviceInformation.Add(Resources.Version, sharedMembers.version);
                DeviceInformation.Add(Resources.SerialNumber, sharedMembers.serialNo.ToString( CultureInfo.InvariantCulture ));
                // The serial number uses invariant formatting, but the calibration date uses the
                // current culture's short date pattern.
                DeviceInformation.Add(Resources.CalibrationDate, sharedMembers.lastCalibration.ToShortDateString());

                return (DeviceInformation); 
            }
        }

        public Version DeviceVersion
        {
            get 
            {
                // Parses the shared version string on every read, so it needs at least major and
                // minor parts. For example, "3.36" gives major 3 and minor 36.
                return new Version(sharedMembers.version);
            }
        }

        public Version DiskVersion
        {
            get 
            {
                return sharedMembers.diskVersion;
            }
        }

        public Version MinimumVersion
        {
            get
            {
                return sharedMembers.minimumVersion;
            }
        }
        public long SerialNumber
        {
            get
            {
                return sharedMembers.serialNo;
            }
        }

        #endregion
    }
}
