using System;

namespace BriteMex.License
{
	/// <summary>
	/// A feature license describes a licenses that applies to a given set of OMs  
    /// </summary>
    public class FeatureLicense
    {
		/// <summary>
		/// Create a new OM license
		/// </summary>
		/// <param name="key">The serial number after the system key has been applied</param>
        public FeatureLicense( string key, LicenseType licenseType, long serialNo, Byte[] license )
        {
            Key = key;
            LicenseType = licenseType;
            SerialNo = serialNo;
            // The array is stored as passed, not copied, so later changes by the caller show
            // through License. No argument is checked for null.
            License = license;
        }

        /// <summary>
        /// Get the key for the feature license
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Get licese type ( component license, hardware lock )
        /// </summary>
        public LicenseType LicenseType { get; private set; }

        /// <summary>
        /// Gets the serial number for the hardware license
        /// </summary>
        public Int64 SerialNo { get; private set; }

		/// <summary>
		/// Gets the actual value of the license
		/// </summary>
		public byte[] License { get; private set; }

    }
}
