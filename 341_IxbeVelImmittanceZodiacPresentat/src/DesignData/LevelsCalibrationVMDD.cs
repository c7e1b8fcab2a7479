/*
 * Design-time levels calibration view model. It wires three level adjustment view models (probe
 * tone, ipsi reflex and contra reflex) from ProbeToneTable, IpsiReflexTable and ContraReflexTable,
 * and adds two sample microphone correction tables.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class LevelsCalibrationVMDD : LevelsCalibrationVM
    {
        public LevelsCalibrationVMDD()
        {
            this.ProbeToneAdjustVM = new LevelAdjustVM<LevelEntryProbeToneVM>(ProbeToneTable, false, false)
            {
                TargetLevel = "80 dB SPL"
            };

            this.IpsiReflexAdjustVM = new LevelAdjustVM<LevelEntryReflexVM>(IpsiReflexTable, true, false)
            {
                TargetLevel = "100 dB SPL",
                SelectedIndex = 2,
                ShowFrequencyReading = true,
                ShowFinalReading = false
            };
            // HL calibration is switched on for the ipsi reflex adjuster through a method call
            // after construction, not through the initializer.
            this.IpsiReflexAdjustVM.SetHLCalibration(true);

            this.ContraReflexAdjustVM = new LevelAdjustVM<LevelEntryReflexVM>(
                ContraReflexTable, true, true)
            {
                TargetLevel = "100 dB SPL",
                ShowMicCorr = false,
            };

            // Insert and supra corrections get separate instances, so changing one sample table
            // leaves the other alone.
            this.MicrophoneCorrectionsInsertVM = new LevelMicrophoneCorrectionsVMDD();
            this.MicrophoneCorrectionsSupraVM = new LevelMicrophoneCorrectionsVMDD();

            // The page-level final reading is shown, while the ipsi adjuster's own final reading
            // stays off, repeating the false already set in its initializer.
            this.ShowFinalReading = true;
            this.IpsiReflexAdjustVM.ShowFinalReading = false;
        }
    }
}
