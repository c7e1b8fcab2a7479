using System;

namespace BriteMex.License
{
	/// <summary>
	/// LicenseException is thrown if a license key does not fit to a serial number.
	/// </summary>
    public class DeviceLicenseException : Exception
    {
		/// <summary>
		/// Both values are set only by the constructor and exposed read-only, so a handler can
		/// report which device failed and why.
		/// </summary>
		private long serialNumber;
		private DeviceLicenseExceptionReason reason;

		/// <summary>
		/// Construct an LicenseException of the type that indicate that 
		/// the given key does not fit to the serial number
		/// </summary>
		/// <param name="message">The error message</param>
		/// <param name="serialNumber">The serial number that had an error</param>
		/// <param name="reason">The reason the serial number does not fit</param>
		public DeviceLicenseException(string message, long serialNumber, DeviceLicenseExceptionReason reason) : base(message)
		{
			this.reason = reason;
			this.serialNumber = serialNumber;
		}

        /// <summary>
        /// The serial number that had an error
        /// </summary>
        public long SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }

        /// <summary>
        /// The reason that the serial number is invalid
        /// </summary>
        public DeviceLicenseExceptionReason Reason
        {
            get
            {
                return reason;
            }
        }

    }
}
