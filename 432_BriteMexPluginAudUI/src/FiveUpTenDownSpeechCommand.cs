/*
 * Builds settings that switch the speech five-up/ten-down option on or off, with no other setting
 * touched.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class FiveUpTenDownSpeechCommand : CPCommandBase<bool>
	{
		/// <summary>
		/// The channel and configuration go to the base only; GetMeasurementSettings uses neither
		/// of them.
		/// </summary>
		internal FiveUpTenDownSpeechCommand(IAudioDevice audiometer, bool fiveUpTenDown, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, fiveUpTenDown, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetDeviceFiveUpTenDownSpeechChanged(settings, TheNewValue);
			return settings;
		}
	}
}
