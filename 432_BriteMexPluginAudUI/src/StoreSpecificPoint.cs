/*
 * Stores the exact settings handed in by passing each of its point kinds to StoreData. It does not
 * read the current device state.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class StoreSpecificPoint : ChangeMeasurementData<IMeasurementSettings> {
        internal StoreSpecificPoint(IAudioDevice audiometer, IMeasurementSettings measSettings) : base(audiometer, measSettings, null) { }

        protected internal override IMeasurementSettings MeasurementSettings {
            // Returns the given settings, not the device's current ones.
            get { return this.TheNewValue; }
        }

        protected internal override void Execute() {
            if (CanExecute) {
                // All six parts are passed as they are, so any part that is null in the given
                // settings reaches StoreData as null.
                Audiometer.StoreData(TheNewValue.MeasCond, TheNewValue.TonePoint, TheNewValue.SpeechPoint, TheNewValue.SisiPoint, TheNewValue.DLIPoint, TheNewValue.MldPoint);
            }
        }
    }
}
