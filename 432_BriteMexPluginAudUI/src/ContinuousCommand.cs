/*
 * Switches continuous measurement on or off for the command's channel by handing the flag and
 * channel to a settings calculator built from the configuration and the TM value.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Continuous measurement on/off
    /// </summary>
    internal class ContinuousCommand : CPCommandBase<bool>
    {
        private readonly TM activeTM;

        internal ContinuousCommand(IAudioDevice audiometer, bool on, VirtualChannel channel, IConfiguration config, TM activeTM)
            : base(audiometer, on, channel, config)
        {
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            // No audiometer is given to the calculator, so its result depends only on
            // configuration, TM, flag and channel.
            var cal = new MeasurementSettingsCalculator(Config, activeTM, (IAudioDevice)null);
            return cal.GetContinuousMeasurementSettings(TheNewValue, Channel);
        }
    }
}
