/*
 * Two commands that move the headset or desktop microphone level by a number of configured steps.
 * Each reads the device's current settings, steps the matching level, clamps it to the device's
 * microphone range and packs it into a partial settings object. They differ only in which level
 * they read, which sensitivity step size they use and which helper records the change.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    internal class HeadsetMicLevelChange : CPCommandBase<int>
    {
        #region constructors

        internal HeadsetMicLevelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            var curValue = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.MicLevelHeadset);

            var step = ((ILevel)this.Config.PluginConfiguration.MonitoringAndLevels.HeadsetMicrophoneSensitivity).StepSize;

            var minValue = measSet.InterCom.MicLevelMin;

            var maxValue = measSet.InterCom.MicLevelMax;


            // TheNewValue is a signed step count, so negative values lower the level; e.g. current
            // 10, step 2, count -3 gives 4.
            var newValue = curValue + (this.TheNewValue * step);

            // Minimum is checked first, then maximum, so current 10, step 5 and count 4 give 30,
            // which a maximum of 25 clamps to 25.
            if (newValue < minValue)
            {
                newValue = minValue;
            }

            if (newValue > maxValue)
            {
                newValue = maxValue;
            }

            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceHeadsetMicrophoneChanged(ms, newValue);

            return ms;
        }

        #endregion
    }

    internal class DesktopMicLevelChange : CPCommandBase<int>
    {
        #region constructors

        internal DesktopMicLevelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            var curValue = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.MicLevelTable);

            // Uses the desktop sensitivity step but the same MicLevelMin and MicLevelMax range as
            // the headset command.
            var step = ((ILevel)this.Config.PluginConfiguration.MonitoringAndLevels.DesktopMicrophoneSensitivity).StepSize;

            var minValue = measSet.InterCom.MicLevelMin;

            var maxValue = measSet.InterCom.MicLevelMax;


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

            Logic.MeasurementSettingsHelper.SetDeviceDesktopMicrophoneChanged(ms, newValue);

            return ms;
        }

        #endregion
    }
}
