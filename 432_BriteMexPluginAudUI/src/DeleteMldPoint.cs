/*
 * Deletes one given MLD point and sends it to the device with the condition and tone point read
 * when Execute runs.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class DeleteMldPoint : ChangeMeasurementDataCurrrent<MldPoint> {
        internal DeleteMldPoint(IAudioDevice audiometer, MldPoint mldPoint) : base(audiometer, mldPoint, null) { }

        protected internal override void Execute() {
            if (CanExecute) {
                IMeasurementSettings currentSettings;
                Audiometer.GetMeasurementSettings(out currentSettings);

                // The three nulls leave the other point kinds out of the request. The casts throw
                // InvalidCastException if the device returns other implementations.
                var newMeasSettings = new MeasurementSettings((MeasCond)currentSettings.MeasCond, (TonePoint)currentSettings.TonePoint, null, null, null, TheNewValue);
                Audiometer.DeleteData(newMeasSettings);
            }
        }
    }
}
