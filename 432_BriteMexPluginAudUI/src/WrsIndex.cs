namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Sets only the measurement condition index, with no channel or configuration.
    /// </summary>
    internal class WrsIndex : SpeechMeasurementTypeBase<int>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WrsIndex"/> class.
        /// </summary>
        /// <param name="audiometer">The <see cref="Logic.IAudioDevice"/> instance for which this command operates.</param>
        /// <param name="index">New measurement Index value.</param>
        internal WrsIndex(Logic.IAudioDevice audiometer, int index)
            : base(audiometer, index)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings()
        {
            // The index is written as given, with no range check here.
            return new MeasurementSettings(false)
            {
                MeasCond =
                {
                    Index = TheNewValue,
                }
            };
        }
    }
}
