/*
 * Commands for the intercom part of the settings: stepping the source A and source B line-in
 * levels, choosing or toggling the microphone, and setting the talk forward output level. Each
 * builds a fresh settings object holding only the field it changes. The stepping commands first
 * read the device's current settings and clamp the result to limits chosen from configuration by
 * the selected sound source. The toggle reads the current settings handed to it, and the talk
 * forward command returns null when the requested level already matches the device.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    internal class SourceALevelChange : CPCommandBase<int>
    {
        #region constructors

        internal SourceALevelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            int step = 0;
            int minValue = 0;
            int maxValue = 0;
            // Unlike the microphone commands, the line-in level is used as read, with no
            // FromdB10_toInt conversion.
            var curValue = measSet.InterCom.LineInLevelA;

            // Step, minimum and maximum come from the source A entry of the configured sound
            // source; any other source leaves all three at 0, so the step is ignored and the
            // result always clamps to 0.
            switch (this.Config.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.CD:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceA.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceA.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceA.MaxValue;
                    break;

                case SoundSource.FILE:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceA.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceA.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceA.MaxValue;
                    break;

                case SoundSource.LINEIN:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceA.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceA.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceA.MaxValue;
                    break;
            }

            // A signed step count: with a CD step of 2, current 10 and count -2, the new value is
            // 6 before clamping to the CD range.
            var newValue = curValue + (this.TheNewValue * step);

            // Minimum is tested before maximum, so the maximum wins if a configuration has its
            // minimum above its maximum.
            if (newValue < minValue)
            {
                newValue = minValue;
            }

            if (newValue > maxValue)
            {
                newValue = maxValue;
            }

            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceSourceAChanged(ms, newValue);

            return ms;
        }

        #endregion
    }

    internal class SourceBLevelChange : CPCommandBase<int>
    {
        #region constructors

        internal SourceBLevelChange(Logic.IAudioDevice audiometer, int steps, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, steps, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            this.Audiometer.GetMeasurementSettings(out measSet);

            int step = 0;
            int minValue = 0;
            int maxValue = 0;
            // Same flow as source A, but it reads LineInLevelB and the SourceB entries and records
            // the change with the source B helper.
            var curValue = measSet.InterCom.LineInLevelB;

            switch (this.Config.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.CD:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceB.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceB.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceB.MaxValue;
                    break;

                case SoundSource.FILE:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceB.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceB.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceB.MaxValue;
                    break;

                case SoundSource.LINEIN:
                    step = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceB.StepSize;
                    minValue = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceB.MinValue;
                    maxValue = this.Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceB.MaxValue;
                    break;
            }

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

            Logic.MeasurementSettingsHelper.SetDeviceSourceBChanged(ms, newValue);

            return ms;
        }

        #endregion
    }

    internal class MicrophoneSelectionChange : CPCommandBase<MicrophoneSelection>
    {
        #region constructors

        /// <summary>
        /// Passes only the device and selection to the base command; no channel or configuration is
        /// given.
        /// </summary>
        internal MicrophoneSelectionChange(Logic.IAudioDevice audiometer, MicrophoneSelection microphoneSelection)
            : base(audiometer, microphoneSelection)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings()
        {
            // Only the intercom microphone selection is filled in on the new settings object.
            return new MeasurementSettings(false)
            {
                InterCom =
                {
                    MicrophoneSelection = this.TheNewValue,
                }
            };
        }
    }

    /// <summary>
    /// Flips between the Headset and Table microphone selections based on the settings passed in by
    /// the toggle base.
    /// </summary>
    internal class ToggleMicTypesCommand : ToggleCommandBase
    {
        #region constructors

        internal ToggleMicTypesCommand(Logic.IAudioDevice audiometer)
            : base(audiometer)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            var result = new MeasurementSettings(false);

            // Headset becomes Table; any other current selection, Table included, becomes Headset.
            var newMicType = currentMeasSettings.InterCom.MicrophoneSelection == MicrophoneSelection.Headset
                ? MicrophoneSelection.Table
                : MicrophoneSelection.Headset;

            result.InterCom.MicrophoneSelection = newMicType;
            return result;
        }
    }

    internal class TalkForwardSetOutputLevel : CPCommandBase<int>
    {
        #region constructors

        /// <summary>
        /// Unlike the stepping commands, the integer here is an absolute level, not a step count.
        /// </summary>
        internal TalkForwardSetOutputLevel(Logic.IAudioDevice audiometer, int newLevel, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, newLevel, channel, config)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings measSet;
            Audiometer.GetMeasurementSettings(out measSet);

            // The device level is converted with FromdB10_toInt for the comparison, and the
            // requested value goes through TdB10 before it is stored.
            var currentVolume = Logic.MeasurementSettingsHelper.FromdB10_toInt(measSet.InterCom.TalkForwardLevel);
            if (currentVolume != TheNewValue)
            {
                return new MeasurementSettings(false)
                {
                    InterCom =
                    {
                        TalkForwardLevel = Logic.MeasurementSettingsHelper.TdB10(TheNewValue)
                    }
                };
            }

            // Null means no change because the device already has the requested level; e.g.
            // current 12 and request 12 return null.
            return null;
        }
    }
}
