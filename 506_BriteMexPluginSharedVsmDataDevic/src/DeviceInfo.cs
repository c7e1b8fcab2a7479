namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// A VSM/REM device as found by a device scan and kept as the selected device in the persisted
	/// configuration; the Bluetooth address identifies it ("" = none).
	/// </summary>
	public class DeviceInfo
	{
		public string Name { get; set; } = "";
		public string BluetoothAddress { get; set; } = "";
		public string BluetoothFriendlyName { get; set; } = "";
		public string ComPort { get; set; } = "";
		public string SerialNumber { get; set; } = "";

		public override string ToString()
		{
			return string.IsNullOrEmpty(BluetoothFriendlyName) ? Name : BluetoothFriendlyName;
		}
	}
}
