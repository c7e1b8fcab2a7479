/*
 * Applies the pulsed flag to both stimulus channels at once, using the TM value and configuration
 * for each.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class PulseCommand : CPCommandBase<bool>
	{
		private TM activeTM;

		internal PulseCommand(IAudioDevice audiometer, bool pulsed, VirtualChannel? channel, IConfiguration config, TM activeTM)
			: base(audiometer, pulsed, channel, config)
		{
			this.activeTM = activeTM;
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			// Both channels get the same value whatever Channel holds. For example, pulsed=true
			// with Channel set to Channel2 still changes Channel1 as well.
			MeasurementSettingsHelper.SetDevicePulsedChanged(settings, TheNewValue, activeTM, Channel.Channel1, Config);
			MeasurementSettingsHelper.SetDevicePulsedChanged(settings, TheNewValue, activeTM, Channel.Channel2, Config);
			return settings;
		}
	}
}
