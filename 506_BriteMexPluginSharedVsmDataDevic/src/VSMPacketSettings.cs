namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// Class forSerialPort settings for the VSM package protocol.
	/// </summary>
	public class VSMPacketSettings: BriteMex.Drivers.CommBase.CommBaseSettings
	{
		/// <summary>
		/// Upper limit of the receive buffer. rxBufferSize starts at 2048.
		/// </summary>
		public const int rxMaxBufferSize = 8192;
		public int rxBufferSize = 2048;
		public int HeaderSize = 10;
		public string HeaderSync = "@COM";
		public int PayloadSizeLoByteIndex = 9;
		public int PayloadSizeHiByteIndex = 8;
		/// <summary>
		/// Wait for a high-level response in milliseconds (6000, six seconds).
		/// </summary>
		public int ReceiveTimeout = 6000;	// wait for hight-level responce
	
		public VSMPacketSettings()
		{}
	}
}
