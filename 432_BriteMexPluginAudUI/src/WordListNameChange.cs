namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;
    /// <summary>
    /// The class <c>WordListNameChange</c> is used to replace list for speech recognition using hearing aid.
    /// </summary>
    internal class WordListNameChange : CPCommandBase<string> {

        /// <summary>
        /// Initializes a new instance of the <see cref="WordListNameChange"/> class.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="wordListName">New word list.</param>
        internal WordListNameChange(IAudioDevice audiometer, string wordListName) : base(audiometer, wordListName, null, null) { }

        /// <summary>
        /// Replaces only the word list name and does no comparison, so the same name is sent again.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            return new MeasurementSettings(false) {
                MeasCond = {
                    WordListName = this.TheNewValue
                }
            };
        }
    }
}
