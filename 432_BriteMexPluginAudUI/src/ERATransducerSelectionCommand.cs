/*
 * Stores the chosen ERA transducer in the stimulus channel configuration rather than producing
 * device settings.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	internal class ERATransducerSelectionCommand : ChangeMeasurementDataCurrrent<ERATransducer>
	{
		internal ERATransducerSelectionCommand(IAudioDevice audiometer, ERATransducer eraTransducer, Data.Configuration.IConfiguration config)
			: base(audiometer, eraTransducer, null)
		{
			// Config is set here because Execute writes through it and the base call does not
			// supply it.
			Config = config;
		}

		protected internal override void Execute()
		{
			Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.ERATransducer = TheNewValue;
		}
	}
}
