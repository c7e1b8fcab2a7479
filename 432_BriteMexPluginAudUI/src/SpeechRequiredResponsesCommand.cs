/*
 * Builds settings that change how many speech responses are required. The short value is handed on
 * unchanged.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class SpeechRequiredResponsesCommand : CPCommandBase<short>
	{
		internal SpeechRequiredResponsesCommand(IAudioDevice audiometer, short requiredResponses, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, requiredResponses, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			// No range check happens here; any short, including zero or negative values, goes to
			// the helper as given.
			MeasurementSettingsHelper.SetSpeechRequiredResponsesChanged(settings, TheNewValue);
			return settings;
		}
	}
}
