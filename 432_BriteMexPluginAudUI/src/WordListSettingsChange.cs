namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Used to changed the word list settings, i.e., which method to use when presenting readings. Present SNR, fixed SNR
    /// etc.
    /// </summary>
    internal class WordListSettingsChange: CPCommandBase<WordListSettings> {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordListSettingsChange"/> class. 
        /// Create speech command that sets new speech settings.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="change">The input that will change the settings.</param>
        /// <param name="config">Configurations.</param>
        internal WordListSettingsChange(IAudioDevice audiometer, WordListSettings change, IConfiguration config) : base(audiometer, change, null, config) { }

        /// <summary>
        /// Builds a change only when the word list name, the SNR or the SNR mode differs from what
        /// the device already holds.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            IMeasurementSettings currentSettings;
            Audiometer.GetMeasurementSettings(out currentSettings);

            if (currentSettings.MeasCond.WordListName != this.TheNewValue.WordListName || 
                currentSettings.MeasCond.SpeechMeasurementSNRinDB != this.TheNewValue.SNR ||
                currentSettings.MeasCond.SpeechMeasurementSnrMode != this.TheNewValue.SnrMode) {
                // Only the three word list fields are set here; the false argument presumably
                // leaves every other field unset, so they are not changed.
                return new MeasurementSettings(false) {
                    MeasCond = { 
                        WordListName = this.TheNewValue.WordListName,
                        SpeechMeasurementSNRinDB = this.TheNewValue.SNR,
                        SpeechMeasurementSnrMode = this.TheNewValue.SnrMode
                    }
                };
            }
            // Null means nothing to change, so an unchanged selection sends nothing to the device.
            return null;
        }
    }
}
