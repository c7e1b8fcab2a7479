/*
 * Describes a serial connection (port name, baud rate, parity, data bits, stop bits, handshake and
 * write timeout) on top of the base device identity, stored as XML attributes. The copy
 * constructor chains to the base one, so Clone also keeps the name, display name and serial.
 * Equals and GetHashCode look only at PortName, while == compares every field including the
 * inherited ones. As a result, two options on the same port can be Equals but not ==.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Xml.Serialization;

namespace BriteMex.Drivers
{
	public class SerialPortOptions : DeviceOptions, IDeviceOptions
	{
		public const string Namespace = "urn:schemas-jaldera-com:aud";

		private string portName;
		private int baudRate;
		private Parity parity;
		private int dataBits;
		private StopBits stopBits;
		private Handshake handshake;
		private int writeTimeout;

		/// <summary>
		/// The base default constructor runs first, so SerialNumber is 0 and DisplayName stays null
		/// rather than following deviceName.
		/// </summary>
		public SerialPortOptions(string deviceName, string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake, int writeTimeout)
		{
			DeviceName = deviceName;
			this.portName = portName;
			this.baudRate = baudRate;
			this.parity = parity;
			this.dataBits = dataBits;
			this.stopBits = stopBits;
			this.handshake = handshake;
			this.writeTimeout = writeTimeout;
		}

		/// <summary>
		/// Defaults are COM1 at 57600 baud, 8 data bits, even parity, one stop bit and XON/XOFF
		/// flow control, with a write timeout of 1000.
		/// </summary>
		public SerialPortOptions()
		{
			portName = "COM1";
			baudRate = 57600;
			parity = Parity.Even;
			dataBits = 8;
			stopBits = StopBits.One;
			handshake = Handshake.XOnXOff;
			writeTimeout = 1000;
		}

		public SerialPortOptions(SerialPortOptions sPO)
			: base(sPO)
		{
			portName = sPO.portName;
			baudRate = sPO.baudRate;
			parity = sPO.parity;
			dataBits = sPO.dataBits;
			stopBits = sPO.stopBits;
			handshake = sPO.handshake;
			writeTimeout = sPO.writeTimeout;
		}

		public override DeviceOptions Clone()
		{
			return new SerialPortOptions(this);
		}

		[XmlAttribute]
		public string PortName
		{
			get { return portName; }
			set { portName = value; }
		}

		[XmlAttribute]
		public int BaudRate
		{
			get { return baudRate; }
			set { baudRate = value; }
		}

		[XmlAttribute]
		public Parity Parity
		{
			get { return parity; }
			set { parity = value; }
		}

		[XmlAttribute]
		public int DataBits
		{
			get { return dataBits; }
			set { dataBits = value; }
		}

		[XmlAttribute]
		public StopBits StopBits
		{
			get { return stopBits; }
			set { stopBits = value; }
		}

		[XmlAttribute]
		public Handshake Handshake
		{
			get { return handshake; }
			set { handshake = value; }
		}

		[XmlAttribute]
		public int WriteTimeout
		{
			get
			{
				// A zero timeout, which the full constructor can store, is replaced by 1000 on the
				// first read and kept.
				if (writeTimeout == 0)
				{
					writeTimeout = 1000;
				}
				return writeTimeout;
			}
			set
			{
				// Only -1 or a positive value is accepted: 0 and -5 throw, while -1 and 250 are
				// stored.
				if (value == 0 || value < -1)
				{
					throw new ArgumentOutOfRangeException("WriteTimeout", value, "Timeout must be positive value or -1");
				}
				writeTimeout = value;
			}
		}

		public override bool Equals(object obj)
		{
			return obj is SerialPortOptions && string.Equals(PortName, ((SerialPortOptions)obj).PortName);
		}

		public static bool operator ==(SerialPortOptions option1, SerialPortOptions option2)
		{
			// Casting to object avoids calling this operator again while checking for null.
			if ((object)option1 == null && (object)option2 == null)
			{
				return true;
			}
			if ((object)option1 == null || (object)option2 == null)
			{
				return false;
			}
			return option1.baudRate == option2.baudRate
				&& option1.dataBits == option2.dataBits
				&& option1.handshake == option2.handshake
				&& option1.parity == option2.parity
				&& option1.portName == option2.portName
				&& option1.stopBits == option2.stopBits
				&& option1.writeTimeout == option2.writeTimeout
				&& option1.DeviceName == option2.DeviceName
				&& option1.DisplayName == option2.DisplayName
				&& option1.SerialNumber == option2.SerialNumber;
		}

		public static bool operator !=(SerialPortOptions option1, SerialPortOptions option2)
		{
			return !(option1 == option2);
		}

		public override int GetHashCode()
		{
			// Only PortName is hashed, matching Equals.
			return portName != null ? portName.GetHashCode() : 0;
		}

		/// <summary>
		/// The defaults produce "COM1 57600 8 E One XOnXOff". Parity is cut to its first letter,
		/// stop bits and handshake use their enum names, and a null port name becomes empty.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new string[]
			{
				portName != null ? portName : string.Empty,
				" ",
				baudRate.ToString(CultureInfo.InvariantCulture),
				" ",
				dataBits.ToString(CultureInfo.InvariantCulture),
				" ",
				parity.ToString()[0].ToString(),
				" ",
				stopBits.ToString(),
				" ",
				handshake.ToString()
			});
		}

		public static readonly SerialPortOptions Empty = new SerialPortOptions();
	}
}
