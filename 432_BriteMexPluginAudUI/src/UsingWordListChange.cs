namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Toggle the Using word list mode.
    /// </summary>
    internal class UsingWordListChange : CPCommandBase<bool> {

        /// <summary>
        /// Initializes a new instance of the <see cref="UsingWordListChange"/> class.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="usingWordList">If true, use word lists.</param>
        internal UsingWordListChange(IAudioDevice audiometer, bool usingWordList) : base(audiometer, usingWordList, null, null) { }

        /// <summary>
        /// Changes only the word list usage flag.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            return new MeasurementSettings(false) {
                UsingWordLists = this.TheNewValue
            };
        }
    }
}
