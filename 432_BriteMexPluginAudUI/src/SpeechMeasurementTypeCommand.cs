/*
 * Builds settings for a new speech measurement type, passing the configuration along so the helper
 * can use it.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Performs the Command
    /// </summary>
    internal class SpeechMeasurementTypeCommand : SpeechMeasurementTypeBase<SpeechMeasurementType>
    {
        internal SpeechMeasurementTypeCommand(IAudioDevice audiometer, SpeechMeasurementType measurementType, VirtualChannel? channel, IConfiguration config)
            : base(audiometer, measurementType, channel, config)
        {
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            // Unlike the tone variant, the helper also receives Config. The base type here is
            // SpeechMeasurementTypeBase, not CPCommandBase.
            MeasurementSettingsHelper.SetDeviceSpeechMeasurementTypeChanged(settings, TheNewValue, Config);
            return settings;
        }
    }
}
