/*
 * Builds settings that change the frequency resolution and nothing else, for whatever resolution
 * the command was created with.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class FrequencyResolutionCommand : CPCommandBase<FrequencyResolution>
	{
		/// <summary>
		/// The channel and configuration are stored by the base; the settings built below use
		/// neither of them.
		/// </summary>
		internal FrequencyResolutionCommand(IAudioDevice audiometer, FrequencyResolution fres, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, fres, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetDeviceFrequencyResolutionChanged(settings, TheNewValue);
			return settings;
		}
	}
}
