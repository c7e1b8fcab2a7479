/*
 * Deletes exactly the settings handed in, without reading any current device state.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class DeleteSpecificPoint : ChangeMeasurementData<IMeasurementSettings> {
        internal DeleteSpecificPoint(IAudioDevice audiometer, IMeasurementSettings measSettings) : base(audiometer, measSettings, null) { }

        /// <summary>
        /// Reading this property gives the same settings that DeleteData later receives.
        /// </summary>
        protected internal override IMeasurementSettings MeasurementSettings {
            get { return this.TheNewValue; }
        }

        protected internal override void Execute() {
            if (CanExecute) {
                Audiometer.DeleteData(TheNewValue);
            }
        }
    }
}
