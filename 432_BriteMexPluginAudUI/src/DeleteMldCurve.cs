/*
 * Deletes the MLD curve at one frequency. It sends the device's current condition and tone point
 * together with an MLD point that carries only that frequency.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class DeleteMldCurve : ChangeMeasurementDataCurrrent<short> {
        internal DeleteMldCurve(IAudioDevice audiometer, short freq) : base(audiometer, freq, null) { }
 
        protected internal override void Execute() {
            if (CanExecute) {
                IMeasurementSettings currentSettings;
                Audiometer.GetMeasurementSettings(out currentSettings);

                // The zeros and the Hits mode are fixed filler, and only the frequency comes from
                // TheNewValue. The casts throw InvalidCastException if the device returns other
                // implementations of the interfaces.
                var newMeasSettings = new MeasurementSettings((MeasCond)currentSettings.MeasCond, (TonePoint)currentSettings.TonePoint, null, null, null, new MldPoint(TheNewValue, 0, 0, BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.Hits));
                Audiometer.DeleteCurve(newMeasSettings);
            }
        }
    }
}
