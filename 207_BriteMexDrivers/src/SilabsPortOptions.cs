/*
 * Identifies a device by product id and serial number, plus a device index that is copied and
 * serialized but left out of equality. Equals, == and != all compare only SerialNumber and
 * ProductId. The hash uses the serial alone, so equal options always hash alike.
 */
using System.Xml.Serialization;

namespace BriteMex.Drivers
{
	public class SilabsPortOptions : DeviceOptions, IDeviceOptions
	{
		public const string Namespace = "urn:schemas-jaldera-com:aud";

		private int deviceIndex;
		private int productId;

		public SilabsPortOptions()
		{
			DeviceName = null;
			SerialNumber = 0L;
			productId = 0;
			deviceIndex = 0;
		}

		public SilabsPortOptions(string deviceName, long serialNumber, int productId, int deviceIndex)
		{
			DeviceName = deviceName;
			SerialNumber = serialNumber;
			this.productId = productId;
			this.deviceIndex = deviceIndex;
		}

		public SilabsPortOptions(int productId)
		{
			DeviceName = null;
			SerialNumber = 0L;
			this.productId = productId;
			deviceIndex = 0;
		}

		public SilabsPortOptions(SilabsPortOptions sPO)
			: base(sPO)
		{
			productId = sPO.productId;
			deviceIndex = sPO.deviceIndex;
		}

		public override DeviceOptions Clone()
		{
			return new SilabsPortOptions(this);
		}

		/// <summary>
		/// Without XmlAttribute, XmlSerializer writes this public property as a child element
		/// instead of an attribute.
		/// </summary>
		public int DeviceIndex
		{
			get { return deviceIndex; }
			set { deviceIndex = value; }
		}

		[XmlAttribute]
		public int ProductId
		{
			get { return productId; }
			set { productId = value; }
		}

		public override bool Equals(object obj)
		{
			SilabsPortOptions other = obj as SilabsPortOptions;
			if (IsNull(other))
			{
				return false;
			}
			return this == other;
		}

		public static bool operator ==(SilabsPortOptions option1, SilabsPortOptions option2)
		{
			if (IsNull(option1))
			{
				return IsNull(option2);
			}
			if (IsNull(option2))
			{
				return false;
			}
			return option1.SerialNumber == option2.SerialNumber && option1.productId == option2.productId;
		}

		/// <summary>
		/// Casts to object so the null check does not re-enter the overloaded ==.
		/// </summary>
		private static bool IsNull(SilabsPortOptions option)
		{
			return (object)option == null;
		}

		public static bool operator !=(SilabsPortOptions option1, SilabsPortOptions option2)
		{
			return !(option1 == option2);
		}

		public override int GetHashCode()
		{
			return (int)SerialNumber;
		}

		public override string ToString()
		{
			// ProductId 4660 with serial 42 gives "Device pid  0x1234 SerialNumber: 42"; the id is
			// uppercase hex without padding.
			return "Device pid  0x" + productId.ToString("X") + " SerialNumber: " + SerialNumber.ToString();
		}

		public static readonly SilabsPortOptions Empty = new SilabsPortOptions();
	}
}
