namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Sets a SPARC speech signal using the configured speech sound source and the current test
    /// mode.
    /// </summary>
    internal class SparcSignalSelection : CPCommandBase<SparcSpeechSignal> {

        /// <summary>
        /// Initializes a new instance of the <see cref="SparcSignalSelection"/> class. 
        /// Create speech command that sets a SPARC signal.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="sparcSignal">Signal.</param>
        /// <param name="config">Configuration.</param>
        internal SparcSignalSelection(IAudioDevice audiometer, SparcSpeechSignal sparcSignal, IConfiguration config) : base(audiometer, sparcSignal, null, config) { }

        protected override MeasurementSettings GetMeasurementSettings() {
            var lMeasurementSettings = new MeasurementSettings(false);
            MeasurementSettingsHelper.SetDeviceSparcSignalChanged(lMeasurementSettings, this.TheNewValue, this.Config.SpeechMeasurementSettings.SoundSourceSelection, this.Config.RuntimeState.CurrentTM, Config, Audiometer);
            return lMeasurementSettings;
        }
    }
}
