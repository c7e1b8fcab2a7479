using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Speech SRT method, the A/B levels of the speech sound source and the BSA mode: configuration
    /// to device (SetDevice...) and the device's own changes back into the configuration
    /// (SetConfig...). The A/B levels are kept per source (file, CD, line in); the speech test's
    /// selected source decides which pair is meant.
    /// </summary>
    internal partial class Config2Device
    {
        private static ISourceABLevel GetSourceLevels(SoundSource soundSource, IConfiguration config)
        {
            switch (soundSource)
            {
                case SoundSource.AudioCD:
                    return config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels;
                case SoundSource.File:
                    return config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels;
                case SoundSource.LineIn:
                    return config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels;
                default:
                    return null;
            }
        }

        private void SetDeviceSpeechSrtMethod(MeasurementSettings measSettings, IConfiguration configParam, TM activeTM)
        {
            if (activeTM == TM.Speech)
            {
                MeasurementSettingsHelper.SetSpeechSrtMethodChanged(measSettings, configParam.SpeechMeasurementSettings.Method);
            }
        }

        private void SetConfigSpeechSrtMethod(IDeltaMeasurementSettings measSettings, IConfiguration configParam, TM activeTM)
        {
            if (activeTM == TM.Speech && MeasurementSettingsHelper.NewValueSrtMethod(measSettings))
            {
                configParam.SpeechMeasurementSettings.Method = MeasurementSettingsHelper.GetValueSrtMethod(measSettings);
            }
        }

        /// <summary>
        /// An unlisted source sends level 0, as the signal setup does.
        /// </summary>
        private static void SetDeviceSourceALevel(MeasurementSettings measSettings, IConfiguration config, TM activeTM)
        {
            ISourceABLevel levels = GetSourceLevels(config.SpeechMeasurementSettings.SoundSourceSelection, config);
            MeasurementSettingsHelper.SetDeviceSourceAChanged(measSettings, levels == null ? 0 : levels.SourceA.Value);
        }

        private static void SetDeviceSourceBLevel(MeasurementSettings measSettings, IConfiguration config, TM activeTM)
        {
            ISourceABLevel levels = GetSourceLevels(config.SpeechMeasurementSettings.SoundSourceSelection, config);
            MeasurementSettingsHelper.SetDeviceSourceBChanged(measSettings, levels == null ? 0 : levels.SourceB.Value);
        }

        /// <summary>
        /// The level read back belongs to the source the device plays from.
        /// </summary>
        private static void SetConfigSourceALevel(IDeltaMeasurementSettings deltaMeasSettings, IMeasurementSettings measSettings,
                                                  IConfiguration config, TM activeTM)
        {
            ISourceABLevel levels = GetSourceLevels(measSettings.MeasCond.SoundSourceSelection, config);
            if (levels != null && MeasurementSettingsHelper.NewValueSourceA(deltaMeasSettings))
            {
                levels.SourceA.Value = MeasurementSettingsHelper.GetValueSourceA(deltaMeasSettings);
            }
        }

        private static void SetConfigSourceBLevel(IDeltaMeasurementSettings deltaMeasSettings, IMeasurementSettings measSettings,
                                                  IConfiguration config, TM activeTM)
        {
            ISourceABLevel levels = GetSourceLevels(measSettings.MeasCond.SoundSourceSelection, config);
            if (levels != null && MeasurementSettingsHelper.NewValueSourceB(deltaMeasSettings))
            {
                levels.SourceB.Value = MeasurementSettingsHelper.GetValueSourceB(deltaMeasSettings);
            }
        }

        /// <summary>
        /// BSA (instead of BCL) is offered when the localization setup enables it.
        /// </summary>
        private static void SetDeviceBSAMode(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceBSAModeChange(measSettings, config.PluginConfiguration.Localization.EnableBSA);
        }

        private static void SetConfigBSAMode(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValuBSAMode(measSettings))
            {
                config.PluginConfiguration.Localization.EnableBSA = MeasurementSettingsHelper.GetValueBSAMode(measSettings);
            }
        }
    }
}
