/*
 * Builds settings that change the step size and nothing else, for the channel-independent device
 * setting.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class StepSizeCommand : CPCommandBase<StepSize>
	{
		internal StepSizeCommand(IAudioDevice audiometer, StepSize stepSize, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, stepSize, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			// Channel and Config, though stored by the base, take no part in building these
			// settings.
			MeasurementSettingsHelper.SetDeviceStepSizeChanged(settings, TheNewValue);
			return settings;
		}
	}
}
