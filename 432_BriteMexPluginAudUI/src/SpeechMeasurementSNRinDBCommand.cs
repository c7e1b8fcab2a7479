namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Sets the speech signal-to-noise ratio in dB; the value is passed through unchanged.
    /// </summary>
    internal class SpeechMeasurementSNRinDBCommand : SpeechMeasurementTypeBase<short>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechMeasurementSNRinDBCommand"/> class.
        /// </summary>
        /// <param name="audiometer">The <see cref="Logic.IAudioDevice"/> instance for which this command operates.</param>
        /// <param name="measurementSNRinDB">New measurement SNR in dB value.</param>
        /// <param name="channel">The <see cref="Channel"/> for which this command operates ( <see langword="null"/> for both channels).</param>
        /// <param name="config">The Configuration to read min max values and step size from.</param>
        internal SpeechMeasurementSNRinDBCommand(Logic.IAudioDevice audiometer, short measurementSNRinDB, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, measurementSNRinDB, channel, config)
        {
        }

        #endregion

        /// <summary>
        /// Only the SNR field is filled in; the rest of the settings are left unset, so they stay as they are.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings()
        {
            var result = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceSpeechMeasurementSNRinDBChanged(result, this.TheNewValue);

            return result;
        }
    }
}
