/*
 * Builds settings that change the DLI modulation size, using the TM value fixed when the command
 * was created.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Performs the Command
    /// </summary>
    internal class DLIModSizeCommand : CPCommandBase<DLIModSize>
    {
        private TM activeTM;

        internal DLIModSizeCommand(IAudioDevice audiometer, DLIModSize modSize, VirtualChannel? channel, IConfiguration config, TM activeTM)
            : base(audiometer, modSize, channel, config)
        {
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            // The helper receives the stored TM value, not Config.RuntimeState.CurrentTM, so a
            // later change to the running TM does not reach this command.
            MeasurementSettingsHelper.SetDeviceDLIModSizeChanged(settings, activeTM, TheNewValue);
            return settings;
        }
    }
}
