/*
 * Builds settings that change the special-test step size, using the TM value fixed when the
 * command was created.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class StepSizeSpecialTestCommand : CPCommandBase<StepSize>
    {
        private TM activeTM;

        internal StepSizeSpecialTestCommand(IAudioDevice audiometer, StepSize stepSize, VirtualChannel? channel, IConfiguration config, TM activeTM)
            : base(audiometer, stepSize, channel, config)
        {
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            // The stored TM value, not the configuration's running TM, picks which special test
            // the step size applies to.
            MeasurementSettingsHelper.SetDeviceStepSizeSpecialTestChanged(settings, activeTM, TheNewValue);
            return settings;
        }
    }
}
