/*
 * Switches monitoring on or off for one channel by recording the flag and channel in an otherwise
 * empty settings object through the shared helper; unlike its siblings, the channel here is
 * required rather than nullable.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class MonitorChannelOnChange : CPCommandBase<bool>
    {
        #region constructors

        internal MonitorChannelOnChange(Logic.IAudioDevice audiometer, bool on, VirtualChannel channel, Data.Configuration.IConfiguration config)
            : base(audiometer, on, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceMonitorChannelOnChanged(ms, this.TheNewValue, this.Channel);

            return ms;
        }

        #endregion
    }
}
