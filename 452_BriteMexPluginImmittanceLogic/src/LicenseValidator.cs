using System;

using BriteMex.License;

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>
    /// Checks the device licence of an OTOflex: a device may be used only while the licence file of the
    /// family holds a key the key check accepts for its serial number (HWLicenseProvider). Without one the
    /// provider throws DeviceLicenseException, which the caller reports as an invalid licence.
    /// </summary>
    internal class LicenseValidator
    {
        // The licence file of the OTOflex family (the other device families keep theirs beside it).
        private const string LicenseFileName = "otoflexlicense.config";

        private readonly HWLicenseProvider licenseProvider = new HWLicenseProvider(LicenseFileName);

        /// <summary>
        /// True when the serial number holds a licence; a serial number that is not a number has none.
        /// </summary>
        /// <exception cref="DeviceLicenseException">No valid key for the serial number.</exception>
        public bool ValidateSerialNumber(string serialNumber)
        {
            long number;
            if (!long.TryParse(serialNumber, out number))
            {
                return false;
            }
            this.licenseProvider.GetLicense(number);
            return true;
        }
    }
}
