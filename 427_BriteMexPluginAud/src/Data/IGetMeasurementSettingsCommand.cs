using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> IGetMeasurementSettingsCommand to get last available measurement settings </summary>
	public interface IGetMeasurementSettingsCommand : IDeviceCommand
	{
		/// <summary> Get measurement settings</summary>
		IMeasurementSettings MeasurementSettings { get; }
	}
}
