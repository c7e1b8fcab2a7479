namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Sets the speech SNR mode; the new mode is passed through unchanged.
    /// </summary>
    internal class SpeechMeasurementSnrModeCommand : SpeechMeasurementTypeBase<SnrMode>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechMeasurementSnrModeCommand"/> class.
        /// </summary>
        /// <param name="audiometer">The <see cref="Logic.IAudioDevice"/> instance for which this command operates.</param>
        /// <param name="measurementSnrMode">New measurement Snr Mode value.</param>
        /// <param name="channel">The <see cref="Channel"/> for which this command operates ( <see langword="null"/> for both channels).</param>
        /// <param name="config">The Configuration to read min max values and step size from.</param>
        internal SpeechMeasurementSnrModeCommand(Logic.IAudioDevice audiometer, SnrMode measurementSnrMode, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, measurementSnrMode, channel, config)
        {
        }

        #endregion

        /// <summary>
        /// Only the SNR mode is filled in; the rest of the settings are left unset, so they stay as they are.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings()
        {
            var result = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceSpeechMeasurementSnrModeChanged(result, this.TheNewValue);

            return result;
        }
    }
}
