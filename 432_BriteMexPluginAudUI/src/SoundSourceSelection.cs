namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Change sound source for therapy (LineIn, Wavefile or CD)
    /// </summary>
    internal class SoundSourceSelection : CPCommandBase<SoundSource>  {
        /// <summary>
        /// Set only when the channel is 1 or 2; otherwise the value from an earlier call is kept.
        /// </summary>
        private Signal signal;
        private TM activeModality;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceSelection"/> class. 
        /// Therapy command that sets new sound source settings.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="soundSelection">Which sound source is going to be used in therapy input or played from file or played from CD.</param>
        /// <param name="activeTM">Active Test Mode.</param>
        /// <param name="channel">Channel is used to determine what to return base in hearing aid test or speech audiometry mode.</param>
        /// <param name="config">Configuration</param>
        internal SoundSourceSelection(IAudioDevice audiometer, SoundSource soundSelection, VirtualChannel? channel, TM activeTM, IConfiguration config)
            : base(audiometer, soundSelection, channel, config) {
                this.activeModality = activeTM;
        }

        /// <summary>
        /// The source change is applied first, then the A and B levels for the chosen source are
        /// added to the same settings.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            if (this.Channel == Channel.Channel1) {
                this.signal = this.Config.SpeechMeasurementSettings.Channel1.Signal;
            }
            else if (this.Channel == Channel.Channel2) {
                this.signal = this.Config.SpeechMeasurementSettings.Channel2.Signal; 
            }

            var outputSettings = new MeasurementSettings(false);

            MeasurementSettingsHelper.SetDeviceSoundSourceSelectionChanged(outputSettings, this.TheNewValue, this.signal, this.Channel, this.activeModality, this.Audiometer, this.Config);

            // int.MinValue stays for any source without configured levels, so the A and B levels
            // are then set to that value.
            int sourceA = int.MinValue;
            int sourceB = int.MinValue;

            switch (this.TheNewValue) {
                case SoundSource.CD:
                    sourceA = Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceA.Value;
                    sourceB = Config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceB.Value;
                    break;
                case SoundSource.File:
                    sourceA = Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceA.Value;
                    sourceB = Config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceB.Value;
                    break;
                case SoundSource.LineIn:
                    sourceA = Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceA.Value;
                    sourceB = Config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceB.Value;
                    break;
                default:
                    break;
            }

            MeasurementSettingsHelper.SetDeviceSourceAChanged(outputSettings, sourceA);
            MeasurementSettingsHelper.SetDeviceSourceBChanged(outputSettings, sourceB);

            return outputSettings;
        }
    }
}
