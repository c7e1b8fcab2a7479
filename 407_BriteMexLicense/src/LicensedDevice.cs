using System.Xml.Serialization;

namespace BriteMex.License
{
	/// <summary>
	/// Represents a licensed device, consisting of a serial number and license key
	/// </summary>
	/// <remarks>
	/// Licenses are only issued as a combination of serial number and license key.  A license key is useless unless paired with its corresponding serial number.
	/// </remarks>
	public struct LicensedDevice
	{
		public const string Namespace = "urn:schemas-jaldera-com:devicelicense";
		/// <summary>
		/// Never assigned, so it holds the default: serial number 0 and a null licence key.
		/// </summary>
		public static readonly LicensedDevice Empty;

		private long serialNumber;
		private string licenseKey;

		public LicensedDevice( long serialNumber, string licenseKey ) {
			this.serialNumber = serialNumber;
			this.licenseKey = licenseKey;
		}

		public long SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		public string LicenseKey
		{
			get { return licenseKey; }
			set { licenseKey = value; }
		}

		public override bool Equals(object obj) {
			// Null or any other type gives false.
			return obj is LicensedDevice && this == (LicensedDevice)obj;
		}

		public static bool operator ==( LicensedDevice x, LicensedDevice y ) {
			// Keys compare ordinally and case-sensitively, so keys differing only in case are
			// different devices.
			return x.licenseKey == y.licenseKey && x.serialNumber == y.serialNumber;
		}

		public static bool operator !=( LicensedDevice x, LicensedDevice y ) {
			return !( x == y );
		}

		public override int GetHashCode() {
			// A null key hashes as 0, so equal devices, including Empty, always give equal hash
			// codes.
			return ( licenseKey == null ? 0 : licenseKey.GetHashCode() ) ^ serialNumber.GetHashCode();
		}
	}
}
