namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Sets the CD track index, i.e the identifier for the CD track (typically 1 - 10 for speech material).
    /// </summary>
    internal class CdTrackIndex: CPCommandBase<object> {
        /// <summary>
        /// Initializes a new instance of the <see cref="CdTrackIndex"/> class.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="change">CD track.</param>
        /// <param name="config">Configuration.</param>
        internal CdTrackIndex(IAudioDevice audiometer, object change, IConfiguration config) : base(audiometer, change, null, config) { }

        /// <summary>
        /// The value must be a boxed int, otherwise the cast throws InvalidCastException.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            return new MeasurementSettings(false) {
                StreamingCond = {
                    CdTrackIndex = (int)this.TheNewValue
                }
            };
        }
    }
}
