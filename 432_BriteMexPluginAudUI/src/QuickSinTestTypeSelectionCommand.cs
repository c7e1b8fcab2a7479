/*
 * Switches between separate and combined speech and noise for a QuickSin test type. When the
 * running TM in configuration is AZBio, it also picks the internal signal for channel 2 from the
 * test type.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class QuickSinTestTypeSelectionCommand : CPCommandBase<QuickSinTestType>
	{
		internal QuickSinTestTypeSelectionCommand(IAudioDevice audiometer, QuickSinTestType newValue, IConfiguration config)
			: base(audiometer, newValue, null, config)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			MeasurementSettings settings = new MeasurementSettings(false);
			MeasurementSettingsHelper.SetDeviceSeparateSpeechAndNoiseChanged(settings, TheNewValue);
			if (Config.RuntimeState.CurrentTM == TM.AZBio)
			{
				// MultiTalkerLeft or MultiTalkerRight selects Signal.MultiTalker; every other test
				// type selects Signal.Babble, so adding a new multi-talker type needs this test
				// widened.
				Signal signal = (((TheNewValue == QuickSinTestType.MultiTalkerLeft) || (TheNewValue == QuickSinTestType.MultiTalkerRight)) ? Signal.MultiTalker : Signal.Babble);
				MeasurementSettingsHelper.SetDeviceSignalChanged(settings, signal, SoundSource.Internal, Channel.Channel2, TM.AZBio, Config, Audiometer);
			}
			return settings;
		}
	}
}
