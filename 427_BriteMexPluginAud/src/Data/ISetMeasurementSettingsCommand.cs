using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> Set measurement settings ISetMeasurementSettings</summary>
	public interface ISetMeasurementSettingsCommand: IDeviceCommand
	{
		/// <summary> Measurement settings</summary>
		MeasurementSettings MeasurementSettings { get; }

		/// <summary> Sets the flag of the given channels (if not null, otherwise no change) </summary>
		/// <param name="channel1On">Modifies Channel 1 state - if state null, no change</param>
		/// <param name="channel2On">Modifies Channel 2 state - if state null, no change</param>
		void SetChannelOn(bool? channel1On, bool? channel2On);

		/// <summary> Set Measurement Settings</summary>
		/// <param name="ms">MeasurementSettings</param>
		/// <param name="numberOfPreviousCalls">Number of previous calls executed in case of more one setMeasurementSettings is called 
		/// (setMeasurementSettings in RACE EQ GUI you need to two setMeasurementSettings):
		/// 1. When GUI updates parameters -> numberOfPreviousCalls = -1 
		/// 2. When measurement is executed -> numberOfPreviousCalls=0. 
		/// Following calls (during e.g. sweep down measurement - numberOfPreviousCalls = 1..5</param>
		void SetMeasurementSettings(MeasurementSettings ms, int numberOfPreviousCalls);

		/// <summary> Set Measurement Settings</summary>
        /// <param name="ms">MeasurementSettings</param>
		void SetMeasurementSettings(MeasurementSettings ms);

	}
}
