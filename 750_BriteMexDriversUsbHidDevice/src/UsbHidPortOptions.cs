using System;
using System.Xml.Serialization;

namespace BriteMex.Drivers
{
	/// <summary>
	/// Identifies a USB HID device by vendor and product id. Equality and hash use only the two
	/// ids, so the serial number a device writes into its options after connecting does not move
	/// the options' port in the shared tables.
	/// </summary>
	[CLSCompliant(false)]
	public class UsbHidPortOptions : DeviceOptions, IDeviceOptions
	{
		public UsbHidPortOptions()
		{
		}

		/// <param name="readInputReports">true: the port reads input reports as they arrive and hands
		/// them to the device; false: the device polls reports itself.</param>
		public UsbHidPortOptions(ushort vendorId, ushort productId, string deviceName, long serialNumber, bool readInputReports)
			: base(deviceName, serialNumber)
		{
			VendorId = vendorId;
			ProductId = productId;
			ReadInputReports = readInputReports;
		}

		public UsbHidPortOptions(UsbHidPortOptions o)
			: base(o)
		{
			VendorId = o.VendorId;
			ProductId = o.ProductId;
			ReadInputReports = o.ReadInputReports;
		}

		public override DeviceOptions Clone()
		{
			return new UsbHidPortOptions(this);
		}

		[XmlAttribute]
		public ushort VendorId { get; set; }

		[XmlAttribute]
		public ushort ProductId { get; set; }

		[XmlAttribute]
		public bool ReadInputReports { get; set; }

		public override bool Equals(object obj)
		{
			UsbHidPortOptions other = obj as UsbHidPortOptions;
			return (object)other != null && other.VendorId == VendorId && other.ProductId == ProductId;
		}

		public override int GetHashCode()
		{
			return (VendorId << 16) | ProductId;
		}

		public override string ToString()
		{
			return "USB HID vid 0x" + VendorId.ToString("X4") + " pid 0x" + ProductId.ToString("X4") + " SerialNumber: " + SerialNumber;
		}
	}
}
