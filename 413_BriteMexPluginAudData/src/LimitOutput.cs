namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Keeps the channel maxima the device reports within the hearing levels the selected
    /// transducers are rated for.
    /// </summary>
    public static class LimitOutput
    {
        /// <summary>Whether the limiting is done; the audio device switches it on.</summary>
        public static bool LimitOutputActive { get; set; }

        /// <summary>
        /// Lowers a channel's maximum to its transducer's rated maximum (MeasurementSettingsCorrector);
        /// a lower maximum from the device is kept. Nothing is changed while LimitOutputActive is off.
        /// </summary>
        public static void LimitTransducerHL(MeasurementSettings measurementSettings)
        {
            if (!LimitOutputActive)
            {
                return;
            }
            var rated = new MeasurementSettings(measurementSettings);
            MeasurementSettingsCorrector.CorrectMaxLevels(rated);
            if (measurementSettings.Channel1MaxLevel > rated.Channel1MaxLevel)
            {
                measurementSettings.Channel1MaxLevel = rated.Channel1MaxLevel;
            }
            if (measurementSettings.Channel2MaxLevel > rated.Channel2MaxLevel)
            {
                measurementSettings.Channel2MaxLevel = rated.Channel2MaxLevel;
            }
        }
    }
}
