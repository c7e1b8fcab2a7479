/*
 * Deletes a given tone point under the device's current measurement condition. It leaves the
 * StoreSeparateNonMaskingCurves flag as copied.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    internal class DeleteTonePoint : ChangeMeasurementData<ITonePoint> {
        
        internal DeleteTonePoint(IAudioDevice audiometer, ITonePoint tonePoint) : base(audiometer, tonePoint, null) { }

        /// <summary>
        /// Asks the device anew on each read, so Execute uses the condition in force when it runs,
        /// not when the command was built.
        /// </summary>
        protected internal override IMeasurementSettings MeasurementSettings {
            get {
                IMeasurementSettings currentSettings;
                Audiometer.GetMeasurementSettings(out currentSettings);
                return currentSettings;
            }
        }

        protected internal override void Execute() {
            if (CanExecute) {
                // The condition and the point are both rebuilt as new objects and sent as one
                // settings request.
                Audiometer.DeleteData(new MeasurementSettings(new MeasCond(this.MeasurementSettings.MeasCond), new TonePoint(this.TheNewValue)));
            }
        }
    }
}
