/*
 * Deletes one given tone point from the device data and pairs it with a condition built from the
 * device's current measurement condition.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class DeleteEraTonePoint : ChangeMeasurementData<ITonePoint> {

        internal DeleteEraTonePoint(IAudioDevice audiometer, ITonePoint tonePoint) : base(audiometer, tonePoint, null) { }

        /// <inheritdoc />
        protected internal override IMeasurementSettings MeasurementSettings {
            // Asks the device for its settings each time the property is read, so the condition is
            // current as of the Execute call.
            get {
                IMeasurementSettings currentSettings;
                Audiometer.GetMeasurementSettings(out currentSettings);
                return currentSettings;
            }
        }

        /// <inheritdoc />
        protected internal override void Execute() {
            if (CanExecute) {
                MeasCond newMeasCond = new MeasCond(this.MeasurementSettings.MeasCond);
                // Only the MeasCond built here gets this flag cleared before it is sent with the
                // point to DeleteData.
                newMeasCond.StoreSeparateNonMaskingCurves = false;

                Audiometer.DeleteData(new MeasurementSettings(newMeasCond, new TonePoint(this.TheNewValue)));
            }
        }
    }
}
