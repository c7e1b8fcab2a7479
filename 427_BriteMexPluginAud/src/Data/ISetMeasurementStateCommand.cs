using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary>ISetMeasurementStateCommand</summary>
	public interface ISetMeasurementStateCommand : IDeviceCommand
	{
		/// <summary>Measurement state</summary>
		MeasurementState MeasurementState { get; set; }
	}
}
