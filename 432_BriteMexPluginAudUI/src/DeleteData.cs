namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Deletes the point at the current measurement position; the integer value is never used and
    /// is always 0.
    /// </summary>
    internal class DeleteData : ChangeMeasurementDataCurrrent<int> {
        private readonly bool useChannel2AsStimulus;

        internal DeleteData(IAudioDevice audiometer, bool useChannel2AsStimulus) : base(audiometer, 0, null) {
            this.useChannel2AsStimulus = useChannel2AsStimulus;
        }

        protected internal override void Execute() {
            if (CanExecute) {
                IMeasurementSettings currentSettings;
                Audiometer.GetMeasurementSettings(out currentSettings);

                // These copies are not used further down; the deletion is built from the device's
                // current settings.
                var newMeasCond = new MeasCond(this.MeasurementSettings.MeasCond);
                var newTonePoint = new TonePoint(this.MeasurementSettings.TonePoint);

                var newMeasSettings = new MeasurementSettings(currentSettings);

                // If the mode has been marked as contralateral (channel 1 stimulus), it should not be
                // contra anymore when it's NOT masking. Hence, simply swap it and reuse the logic
                // for masking off in below.

                if (this.useChannel2AsStimulus && currentSettings.MeasCond.IsTone &&
                    MeasCondHelper.IsChannel1StimulusSignal(currentSettings.MeasCond, currentSettings.TonePoint.Intensity1) &&
                    MeasCondHelper.IsChannel2StimulusSignal(currentSettings.MeasCond, currentSettings.TonePoint.Intensity2) &&
                    MeasCondHelper.IsContralateralRouting(currentSettings.MeasCond)) {
                    // MeasCond and TonePoint are swapped together so channel roles and intensities
                    // stay paired, and the point is then handled like one without masking.
                    newMeasSettings.MeasCond.Swap();
                    newMeasSettings.TonePoint.Swap();
                }

                // Checked after the swap, so a swapped contralateral setting falls into this case
                // too.
                if (!MeasCondHelper.IsMaskingOn(newMeasSettings)) {
                    // Reset the masking intensity, in case it has been modified.
                    // (implicitly removing the masking point)
                    newMeasSettings.TonePoint.Intensity2 = (short)-32767;
                }

                // Intensity2 is -32767 here whenever masking is off, so no masking point is kept
                // with the deletion.
                Audiometer.DeleteData(newMeasSettings);
            }
        }
    }
}
