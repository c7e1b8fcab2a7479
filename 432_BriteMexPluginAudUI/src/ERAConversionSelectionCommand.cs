/*
 * Stores the chosen ERA conversion in the tone measurement configuration rather than producing
 * device settings.
 */
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	internal class ERAConversionSelectionCommand : ChangeMeasurementDataCurrrent<ERAConversionSelection>
	{
		internal ERAConversionSelectionCommand(IAudioDevice audiometer, ERAConversionSelection eraConversionSelection, Data.Configuration.IConfiguration config)
			: base(audiometer, eraConversionSelection, null)
		{
			// Config is not passed to the base constructor, so it is set here; Execute depends on
			// it.
			Config = config;
		}

		protected internal override void Execute()
		{
			Config.ToneMeasurementSettings.ERAConversionSelection = TheNewValue;
		}
	}
}
