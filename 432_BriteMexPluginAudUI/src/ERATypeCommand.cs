/*
 * Stores the chosen ERA type in the general measurement configuration without producing device
 * settings.
 */
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	internal class ERATypeCommand : ChangeMeasurementDataCurrrent<ERAType>
	{
		internal ERATypeCommand(IAudioDevice audiometer, ERAType eraType, Data.Configuration.IConfiguration config)
			: base(audiometer, eraType, null)
		{
			// Config is set here because Execute writes through it.
			Config = config;
		}

		protected internal override void Execute()
		{
			Config.GeneralMeasurementSettings.EraType = TheNewValue;
		}
	}
}
