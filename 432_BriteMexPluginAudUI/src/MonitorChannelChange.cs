/*
 * Steps a monitor channel's level up or down by a count of configured steps and clamps it to
 * limits from configuration. The step and limits come from one of four level entries, chosen by
 * channel and by whether the active test mode is a speech test. The current level is read from the
 * device for channel 1 or 2.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    internal class MonitorChannelChange : CPCommandBase<int>
    {
        #region constructors

        internal MonitorChannelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, TM activeTm, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
            this.activeTm = activeTm;
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            // The configured level is picked before the channel switch, so here the limits come
            // from configuration rather than from the device.
            var level = this.GetConfigLevel();

            var step = level.StepSize;

            var minValue = level.MinValue;

            var maxValue = level.MaxValue;

            int oldValue;

            switch (this.Channel)
            {
                case Channel.Ch1:

                    oldValue = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.MonitorLevel1);
                    break;

                case Channel.Ch2:

                    oldValue = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.MonitorLevel2);
                    break;

                // Only Ch1 and Ch2 have a monitor level; any other channel throws.
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Invalid argument: Channel.{0}", this.Channel));
            }

            var newValue = oldValue + (this.TheNewValue * step);

            if (newValue < minValue)
            {
                newValue = minValue;
            }

            if (newValue > maxValue)
            {
                newValue = maxValue;
            }

            Logic.MeasurementSettingsHelper.SetDeviceMonitorChannelChanged(ms, newValue, this.Channel);

            return ms;
        }

        private ILevel GetConfigLevel()
        {
            var isSpeechTest = activeTm.IsSpeechTest();

            if (Channel == Channel.Ch1 & isSpeechTest)
            {
                return this.Config.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Speech;
            }

            if (Channel == Channel.Ch2 & isSpeechTest)
            {
                return this.Config.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Speech;
            }

            // The operators are a non-short-circuit & with a negated flag; every case left after
            // this test, including a channel other than Ch1 or Ch2, returns the channel 2 tone
            // entry.
            if(Channel==Channel.Ch1 &! isSpeechTest)
            {
                return this.Config.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Tone;
            }
            else
            {
                return this.Config.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Tone;             
            }
        }

        #endregion

        #region private fields

        private TM activeTm;

        #endregion
    }
}
