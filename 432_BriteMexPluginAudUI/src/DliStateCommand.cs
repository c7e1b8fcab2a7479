using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class DliStateCommand : CPCommandBase<MeasurementState>
	{
		/// <summary>
		/// No channel and no configuration are given; the state applies to the whole test.
		/// </summary>
		internal DliStateCommand(IAudioDevice audiometer, MeasurementState state)
			: base(audiometer, state, null, null)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(settings, TheNewValue);
			// Playing turns continuous output on for channel 1; Idle and Off (the DLI timer's stop) turn it
			// off. Any other state leaves continuous output unchanged.
			if (TheNewValue == MeasurementState.Playing)
				MeasurementSettingsHelper.SetDeviceContinuousChanged(settings, true, Channel.Channel1);
			else if (TheNewValue == MeasurementState.Idle || TheNewValue == MeasurementState.Off)
				MeasurementSettingsHelper.SetDeviceContinuousChanged(settings, false, Channel.Channel1);
			return settings;
		}
	}
}
