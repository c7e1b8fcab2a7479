/*
 * Holds three device id strings (speaker, headphone and Bluetooth), each null until set. ReadOnly
 * creates one instance in its field initializer and exposes it through its RecommendedUsbDevices
 * property; the setters store values as given without checks.
 */
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	public class RecommendedUsbDevices : IRecommendedUsbDevices
	{
		private string speakerDeviceId;
		private string headphoneDeviceId;
		private string bluetoothDeviceId;

		#region IRecommendedUsbDevices Members

		public string SpeakerDeviceId
		{
			get
			{
				return speakerDeviceId;
			}
			set
			{
				speakerDeviceId = value;
			}

		}

		public string HeadphoneDeviceId
		{
			get
			{
				return headphoneDeviceId;
			}
			set
			{
				headphoneDeviceId = value;
			}
		}

		public string BluetoothDeviceId
		{
			get
			{
				return bluetoothDeviceId;
			}
			set
			{
				bluetoothDeviceId = value;
			}
		}
		#endregion
	}
}
