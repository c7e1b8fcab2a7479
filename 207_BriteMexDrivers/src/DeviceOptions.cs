/*
 * Holds a device's name, display name and serial number as XML attributes, and gives derived
 * option types a copy path and content-based equality. Clone calls the copy constructor, which
 * each derived class overrides so that its own fields are copied too. Equals and == walk fields by
 * reflection through EqualContent, after a quick hash check. The XmlInclude attributes let
 * XmlSerializer write the two derived option types wherever DeviceOptions is the declared type.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace BriteMex.Drivers
{
	[XmlInclude(typeof(DeviceOptions))]
	[XmlInclude(typeof(SerialPortOptions))]
	[XmlInclude(typeof(SilabsPortOptions))]
	public class DeviceOptions : IDeviceOptions
	{
		private string deviceName;
		private string displayName;
		private long serialNumber;

		public DeviceOptions()
		{
			deviceName = null;
			serialNumber = 0L;
			displayName = deviceName;
		}

		public DeviceOptions(string deviceName, long serialNumber)
		{
			this.deviceName = deviceName;
			this.serialNumber = serialNumber;
			displayName = deviceName;
		}

		public DeviceOptions(DeviceOptions dO)
		{
			deviceName = dO.deviceName;
			serialNumber = dO.serialNumber;
			displayName = dO.displayName;
		}

		public virtual DeviceOptions Clone()
		{
			return new DeviceOptions(this);
		}

		[XmlAttribute]
		public string DeviceName
		{
			get { return deviceName; }
			set { deviceName = value; }
		}

		[XmlAttribute]
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

		[XmlAttribute]
		public long SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		public override bool Equals(object compareValue)
		{
			return EqualContent(this, compareValue);
		}

		private static bool EqualContent(object a, object b)
		{
			if (a == null && b == null)
			{
				return true;
			}
			if (a == null || b == null)
			{
				return false;
			}
			// Unequal hash codes end the comparison early. For two DeviceOptions this compares
			// (int)SerialNumber, so serials 5 and 6 are unequal before any field is read.
			if (a.GetHashCode() != b.GetHashCode())
			{
				return false;
			}
			Type type = a.GetType();
			if (type != b.GetType())
			{
				return false;
			}
			// Boxed primitives of the same type with the same hash reach here and are compared by
			// value.
			if (type.IsPrimitive)
			{
				return a.Equals(b);
			}
			// Walks the runtime type's instance fields and recurses on each pair. A boxed long
			// serial reaches the primitive branch above.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object valueA = field.GetValue(a);
				object valueB = field.GetValue(b);
				if (!EqualContent(valueA, valueB))
				{
					return false;
				}
			}
			return true;
		}

		public static bool operator ==(DeviceOptions a, DeviceOptions b)
		{
			return EqualContent(a, b);
		}

		public static bool operator !=(DeviceOptions a, DeviceOptions b)
		{
			return !EqualContent(a, b);
		}

		public override int GetHashCode()
		{
			return (int)SerialNumber;
		}
	}
}
