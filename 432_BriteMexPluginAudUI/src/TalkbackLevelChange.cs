/*
 * Moves the talkback level by a signed count of configured steps. It reads the current level from
 * the device and clamps the result to the configured talkback range.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    internal class TalkbackLevelChange : CPCommandBase<int>
    {
        #region constructors

        internal TalkbackLevelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            // The device value is converted with FromdB10_toInt before stepping, while the minimum
            // and maximum are taken from configuration as they are.
            var curValue = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.TalkbackLevel);

            var step = this.Config.PluginConfiguration.MonitoringAndLevels.Talkback.StepSize;

            var minValue = this.Config.PluginConfiguration.MonitoringAndLevels.Talkback.MinValue;

            var maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.Talkback.MaxValue;


            // With current 20, step 5 and count 3 the sum is 35, which a configured maximum of 30
            // clamps to 30.
            var newValue = curValue + (this.TheNewValue * step);

            if (newValue < minValue)
            {
                newValue = minValue;
            }

            if (newValue > maxValue)
            {
                newValue = maxValue;
            }

            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceTalkbackChanged(ms, newValue);

            return ms;
        }

        #endregion
    }
}
