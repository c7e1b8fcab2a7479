/*
 * Commands for tracking: one sets a given tracking flag, the other toggles it based on the current
 * settings. Both go through the same helper on a fresh settings object.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class TrackingCommand : CPCommandBase<bool>
    {
        #region constructors

        internal TrackingCommand(Logic.IAudioDevice audiometer, bool tracking, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, tracking, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceTrackingChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion
    }

    internal class ToggleTrackingCommand : ToggleCommandBase
    {
        #region constructors

        internal ToggleTrackingCommand(Logic.IAudioDevice audiometer)
            : base(audiometer)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            var ms = new MeasurementSettings(false);

            // The toggle reads LevelLock as the current tracking state and requests its opposite,
            // so a true LevelLock sends false.
            Logic.MeasurementSettingsHelper.SetDeviceTrackingChanged(ms, currentMeasSettings.LevelLock == false);

            return ms;
        }
    }
}
