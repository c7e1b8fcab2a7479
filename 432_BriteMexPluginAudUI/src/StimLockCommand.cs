/*
 * Two commands for the stimulus lock: one sets it to a given value through the shared helper, the
 * other toggles it.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class StimLockCommand : CPCommandBase<bool>
    {
        #region constructors

        internal StimLockCommand(Logic.IAudioDevice audiometer, bool stimlock, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, stimlock, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceStimLockChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion
    }

    internal class ToggleStimLockCommand : ToggleCommandBase
    {
        internal ToggleStimLockCommand(Logic.IAudioDevice audiometer)
            : base(audiometer)
        {
        }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            // A new calculator is built on each call with an undefined test mode, and it derives
            // the toggled stim lock settings from the current settings passed in.
            return new Logic.MeasurementSettingsCalculator(this.Config, TM.Undefined, this.Audiometer).
                   GetStimLockMeasurementSettings(currentMeasSettings);
        }
    }
}
