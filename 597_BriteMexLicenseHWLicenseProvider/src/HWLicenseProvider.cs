using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.License
{
    /// <summary>
    /// Licences bound to a device: a licence key issued for one serial number, kept in a licence
    /// file of the shared Jaltatec folder (e.g. xetalicense.config). A device may be used only
    /// while the file holds a key that the key check accepts for its serial number.
    /// </summary>
    public class HWLicenseProvider : LicenseProvider
    {
        private const string jalvetroPath = "Jaltatec";

        private readonly string filePath;

        /// <param name="fileName">The licence file of the device family.</param>
        public HWLicenseProvider(string fileName)
        {
            filePath = Path.Combine(Path.Combine(InstalledInfo.CommonApplicationData, jalvetroPath), fileName);
        }

        /// <summary>
        /// The licence of the device.
        /// </summary>
        /// <exception cref="DeviceLicenseException">The file holds no key, or no valid key, for the
        /// serial number.</exception>
        public LicensedDevice GetLicense(long serialNumber)
        {
            foreach (LicensedDevice device in Load().Where(d => d.SerialNumber == serialNumber))
            {
                if (device.LicenseKey != null && Keyer.IsValidHardwareKey(device.LicenseKey, serialNumber))
                    return device;
            }
            throw new DeviceLicenseException("No valid licence key for device " + serialNumber, serialNumber, DeviceLicenseExceptionReason.NoKeyInLicenseFile);
        }

        /// <summary>
        /// Stores a key for the device once the key check accepts it.
        /// </summary>
        /// <exception cref="DeviceLicenseException">The key is not valid for the serial number.</exception>
        public void AddLicense(string licenseKey, long serialNumber)
        {
            if (licenseKey == null || !Keyer.IsValidHardwareKey(licenseKey, serialNumber))
                throw new DeviceLicenseException("The licence key is not valid for device " + serialNumber, serialNumber, DeviceLicenseExceptionReason.EnteredKeyNotValid);

            List<LicensedDevice> devices = Load();
            devices.RemoveAll(d => d.SerialNumber == serialNumber);
            devices.Add(new LicensedDevice(serialNumber, licenseKey));
            Save(devices);
        }

        /// <summary>
        /// Licence checks through LicenseManager carry no serial number, so a device licence
        /// cannot be granted this way.
        /// </summary>
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "A device licence is granted for a serial number only.");
            return null;
        }

        private static XmlSerializer CreateSerializer()
        {
            return new XmlSerializer(typeof(List<LicensedDevice>), new XmlRootAttribute("LicensedDevices") { Namespace = LicensedDevice.Namespace });
        }

        private List<LicensedDevice> Load()
        {
            if (!File.Exists(filePath))
                return new List<LicensedDevice>();
            try
            {
                using (Stream stream = File.OpenRead(filePath))
                {
                    return (List<LicensedDevice>)CreateSerializer().Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteWarning("HWLicenseProvider: cannot read " + filePath + ": " + e.Message);
                return new List<LicensedDevice>();
            }
        }

        private void Save(List<LicensedDevice> devices)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                CreateSerializer().Serialize(stream, devices);
            }
        }
    }
}
