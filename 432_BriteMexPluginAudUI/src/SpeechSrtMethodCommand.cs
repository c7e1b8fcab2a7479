/*
 * Builds settings that change the speech SRT point method and nothing else.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class SpeechSrtMethodCommand : CPCommandBase<SpeechPointMethod>
	{
		/// <summary>
		/// The channel and configuration go to the base only; the settings below use neither of
		/// them.
		/// </summary>
		internal SpeechSrtMethodCommand(IAudioDevice audiometer, SpeechPointMethod method, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, method, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetSpeechSrtMethodChanged(settings, TheNewValue);
			return settings;
		}
	}
}
