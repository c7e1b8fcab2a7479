/*
 * Builds a settings object carrying one change, the continuous-playback flag, and leaves every
 * other setting out.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Performs the Command
    /// </summary>
    internal class ContPlaybackCommand : CPCommandBase<bool>
    {
        /// <summary>
        /// Null goes to the base as the channel, because playback is not set per channel here.
        /// </summary>
        internal ContPlaybackCommand(IAudioDevice audiometer, bool newValue, IConfiguration config)
            : base(audiometer, newValue, null, config)
        {
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            MeasurementSettingsHelper.SetDeviceContPlaybackChanged(settings, TheNewValue);
            return settings;
        }
    }
}
