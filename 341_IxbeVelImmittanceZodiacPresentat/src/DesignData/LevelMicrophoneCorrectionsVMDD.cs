/*
 * Design-time microphone correction table with five frequency and correction pairs, plus sample
 * microphone details marked as in use.
 */
using System.Collections.ObjectModel;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class LevelMicrophoneCorrectionsVMDD : LevelMicrophoneCorrectionsVM
    {
        public LevelMicrophoneCorrectionsVMDD()
        {
            // MyOwnUpdate is set before the entries are created, and each entry receives this view
            // model as its owner.
            this.MyOwnUpdate = true;
            // The post-increment counter gives each entry its position in order: 0 for the 100
            // entry up to 4 for the 10000 entry.
            int i = 0;
            this.Table = new ObservableCollection<CorrectionEntryVM>
            {
                new CorrectionEntryVM(100, 0, this, i++),
                new CorrectionEntryVM(1000, 0.1, this, i++),
                new CorrectionEntryVM(2000, 0.2, this, i++),
                new CorrectionEntryVM(6000, 0.78, this, i++),
                new CorrectionEntryVM(10000, 1.0, this, i++),
            };

            this.Brand = "G.R.I.S";
            this.Model = "Trunte modellen";
            this.Serial = "23466264";
            this.Description = "fsæfkl æsdjgldhfgh dgjh kdgfhbnixhiufckdsh ihvcd ,kfgnk,fhgbv cvhnbvhxc nbcb nkcjmn bchn cbhk,fbn.bnv.lihcjn c";
            this.InUse = true;
        }
    }
}
