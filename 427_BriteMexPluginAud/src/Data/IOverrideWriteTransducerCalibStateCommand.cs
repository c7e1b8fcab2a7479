using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> Write the transducer calibration state without going through the ACP</summary>
	public interface IOverrideWriteTransducerCalibStateCommand : IDeviceCommand
	{
		/// <summary> audiometer channel to write the calib state</summary>
		Channel? Channel { get; set; }
		/// <summary> true for valid calibration</summary>
		bool CalibrationValid { get; set; }
	}
}
