namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Keeps the channel maxima the device reports within the hearing levels the selected
    /// transducers are rated for.
    /// </summary>
    internal static class LimitOutput
    {
        /// <summary>
        /// Lowers a channel's maximum to its transducer's rated maximum (MeasurementSettingsCorrector);
        /// a lower maximum from the device is kept.
        /// </summary>
        public static void LimitTransducerHL(MeasurementSettings measurementSettings)
        {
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
