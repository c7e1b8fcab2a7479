/*
 * Holds two transducer commands. One delegates to a settings calculator for any transducer on the
 * command's channel. The other handles an air-conduction transducer: for air stimulus output it
 * returns transducer and routing changes. Otherwise it only stores the choice in configuration and
 * returns null.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;


namespace BriteMex.Plugin.Aud.UI
{
	internal class TransducerCommand : CPCommandBase<TransducerSelection>
	{
		private readonly TM _activeTM;

		internal TransducerCommand(IAudioDevice audiometer, TransducerSelection transducer,
			VirtualChannel? channel, IConfiguration config, TM activeTM)
			: base(audiometer, transducer, channel, config)
		{
			_activeTM = activeTM;
		}


		protected override MeasurementSettings GetMeasurementSettings()
		{
			// A new calculator with the configuration, TM value and audiometer is built on each
			// call, so the result reflects their state at that moment.
			return new MeasurementSettingsCalculator(Config, _activeTM, Audiometer).GetFrom(TheNewValue, Channel);
		}
	}






	/// <summary>
	/// Same air branch as ACTransducerCommand, but for bone or any other output it stores the value
	/// without building masking settings.
	/// </summary>
	internal class ACTransducerGroupCommand : CPCommandBase<TransducerSelection>
	{
		private TM activeTM;

		internal ACTransducerGroupCommand(IAudioDevice audiometer, TransducerSelection acTransducer, VirtualChannel? channel, IConfiguration config, TM activeTM)
			: base(audiometer, acTransducer, channel, config)
		{
			this.activeTM = activeTM;
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			Audiometer.GetMeasurementSettings(out IMeasurementSettings currMeasSettings);
			if (MeasCondHelper.IsAir(MeasCondHelper.GetStimulusOutput(currMeasSettings.MeasCond)))
			{
				MeasurementSettings settings = new MeasurementSettings(false);
				MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(settings, TheNewValue, null, Channel, activeTM, Config, AudService.Instance.FeatureLicenseCntrl);
				return settings;
			}
			else
			{
				// ManualEntry picks which of the two stored air transducer slots takes the value.
				if (Config.GeneralMeasurementSettings.ManualEntry)
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer = TheNewValue;
				else
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer = TheNewValue;
				return null;

			}
		}
	}
}
