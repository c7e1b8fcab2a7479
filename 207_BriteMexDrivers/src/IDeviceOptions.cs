/*
 * The identity every option type exposes: device name, display name and serial.
 */
namespace BriteMex.Drivers
{
	public interface IDeviceOptions
	{
		string DeviceName { get; set; }

		string DisplayName { get; set; }

		long SerialNumber { get; set; }
	}
}
