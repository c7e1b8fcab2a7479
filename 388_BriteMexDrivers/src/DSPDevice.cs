using System;

namespace BriteMex.Drivers
{
	/// <summary>
	/// Summary description for DSPDevice.
	/// </summary>
	public struct DSPDevice
	{
		public string brandStr;
		public Version version;
		public string LinkDateTime;
		public long serialNo;
		public DateTime lastCalibration;
		public bool Running;
	}
}
