/*
 * Holds the name, COM port, MAC address string and serial number of a found device, with the MAC
 * also available as six parsed bytes.
 */
using System.Globalization;
using ValdaVan.Modules.Common.BtSerial.Interface;

namespace IxbeVel.Immittance.OtoFlex
{
	/// <summary>
	/// Represents the connection information for a detected device.
	/// </summary>
	public class OtoFlexConnectInfo : IConnectInfo
	{
		public string BluetoothFriendlyName { get; private set; }
		public string ComPort { get; set; }

		/// <summary>
		/// Parsed again on each read: the string must split on ':' into exactly six hex fields of
		/// at most FF each, otherwise null is returned instead of a partial array.
		/// </summary>
		public byte[] MACAddress
		{
			get
			{
				var returnValue = new byte[6];
				var strArray = MACAddressString.Split(':');
				if (strArray.Length == 6)
				{
					for (int i = 0; i < strArray.Length; i++)
					{
						byte tmpByte;
						if (byte.TryParse(strArray[i], NumberStyles.HexNumber, null, out tmpByte))
						{
							returnValue[i] = tmpByte;
						}
						else
						{
							return null;
						}
					}

					return returnValue;
				}
				return null;
			}
		}

		public string MACAddressString { get; private set; }
		public string SerialNumber { get; private set; }

		public OtoFlexConnectInfo(string name, string comPort, string macAddress, string serialNumber)
		{
			BluetoothFriendlyName = name;
			ComPort = comPort;
			MACAddressString = macAddress;
			SerialNumber = serialNumber;
		}
	}
}
