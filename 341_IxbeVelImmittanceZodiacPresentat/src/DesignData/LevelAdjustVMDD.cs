/*
 * Design-time level adjustment view model for reflex signals. It turns on the final reading,
 * frequency reading, microphone correction, HL option and saving-progress displays, so those parts
 * of the view appear. GetTable is static because its rows must exist before the base constructor
 * runs through base(...).
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class LevelAdjustVMDD : LevelAdjustVM<LevelEntryReflexVM>
    {
        public LevelAdjustVMDD()
            : base(GetTable(), true, false)
        {
            this.TargetLevel = "80 dB SPL";
            this.Coupler = "2cc HA-1";
            this.CouplerChangeText = "2cc HA-2";
            this.CorrectionVM = new MultiUpdownVM { Value = 0.0 };

            // Index 2 selects the third row, which is the Tone3000 entry in the order GetTable
            // builds.
            this.SelectedIndex = 2;
            this.ShowFinalReading = true;

            this.ShowFrequencyReading = true;
            this.ShowMicCorr = true;
            this.MicCorrInfo = "B&K fidus (26125353123)";
            this.ShowHLOption = true;

            this.ShowSavingProgress = true;
            // A saving progress of 75 shows the saving bar partly filled.
            this.SavingProgress = 75;
        }

        private static IEnumerable<LevelEntryReflexVM> GetTable()
        {
            var signals = new List<ReflexSignalType>
            {
                ReflexSignalType.Tone1000,
                ReflexSignalType.Tone2000,
                ReflexSignalType.Tone3000,
                ReflexSignalType.Tone4000,
                ReflexSignalType.Tone6000,
                ReflexSignalType.Sweep1000to2000,
                ReflexSignalType.Sweep2000to3000,
                ReflexSignalType.Sweep3000to4000
            };
            // Builds one entry per signal in list order, eight in all, each created with false as
            // its second argument.
            var table = signals.Select(s => new LevelEntryReflexVM(s, false)).ToList();

            // Only the second row (Tone2000) gets sample numbers and a previously saved played
            // status, so a filled row appears beside empty ones.
            table[1].RETSPL = 23.5;
            table[1].Sensitivity_dB1V = 113.4767324672364;
            table[1].Correction = 1.2;
            table[1].PlayedVM.Status = CalStatusEnum.PreviousSaved;

            return table;
        }
    }
}
