/*
 * Builds settings that change the tone measurement type and nothing else.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class ToneMeasurementTypeCommand : CPCommandBase<ToneMeasurementType>
	{
		internal ToneMeasurementTypeCommand(IAudioDevice audiometer, ToneMeasurementType measurementType, VirtualChannel? channel, IConfiguration config)
			: base(audiometer, measurementType, channel, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			// Unlike the speech measurement type command, the helper gets no configuration here.
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetDeviceToneMeasurementTypeChanged(settings, TheNewValue);
			return settings;
		}
	}
}
