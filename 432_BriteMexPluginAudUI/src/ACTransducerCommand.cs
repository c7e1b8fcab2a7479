/*
 * Turns a chosen air-conduction transducer into device settings by branching on the stimulus
 * output of the audiometer's current measurement condition. Air output yields transducer and
 * routing changes for the command's channel. Bone output stores the choice in configuration and
 * returns masking-transducer settings. Any other output only stores the choice and returns null.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class ACTransducerCommand : CPCommandBase<TransducerSelection>
	{
		private TM activeTM;

		internal ACTransducerCommand(IAudioDevice audiometer, TransducerSelection acTransducer, VirtualChannel? channel, IConfiguration config, TM activeTM)
			: base(audiometer, acTransducer, channel, config)
		{
			this.activeTM = activeTM;
		}


		protected override MeasurementSettings GetMeasurementSettings()
		{
			Audiometer.GetMeasurementSettings(out IMeasurementSettings currMeasSettings);

			// The current settings are read from the device on every call, so the branch follows
			// what the audiometer reports now rather than anything captured at construction.
			if (MeasCondHelper.IsAir(MeasCondHelper.GetStimulusOutput(currMeasSettings.MeasCond)))
			{
				MeasurementSettings settings = new MeasurementSettings(false);
				MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(settings, TheNewValue, null, Channel, activeTM, Config, AudService.Instance.FeatureLicenseCntrl);
				return settings;
			}
			else if (MeasCondHelper.IsBone(MeasCondHelper.GetStimulusOutput(currMeasSettings.MeasCond)))
			{
				// ManualEntry decides which of the two stored air transducer slots takes the new
				// value; the other slot is left unchanged.
				if (Config.GeneralMeasurementSettings.ManualEntry)
				{
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer = TheNewValue;
				}
				else
				{
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer = TheNewValue;
				}

				MeasurementSettings settings = new MeasurementSettings(false);
				// The masking transducer is set to Bone whatever TheNewValue is, with routing
				// taken from the current SignalOutput1.
				MeasurementSettingsHelper.SetDeviceMaskingTransducerChanged(settings,
					TransducerSelection.Bone, MeasCondHelper.GetRoutingSelection(currMeasSettings.MeasCond.SignalOutput1), Config);
				return settings;
			}
			else
			{
				if (Config.GeneralMeasurementSettings.ManualEntry)
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer = TheNewValue;
				else
					Config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer = TheNewValue;
				// Only configuration changes on this path; the caller gets null instead of a
				// settings object.
				return null;
				
			}
		}
	}
}
