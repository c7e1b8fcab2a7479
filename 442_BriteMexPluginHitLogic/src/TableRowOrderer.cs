using System.Collections.Generic;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic{
    internal class TableRowOrderer {
        private readonly Dictionary<HiTestTypes, int> theOrder;

        /// <summary>
        /// Ranks fix the table row order; Add throws on a duplicate key, so each type may appear
        /// once.
        /// </summary>
        internal TableRowOrderer() {
            theOrder = new Dictionary<HiTestTypes, int>();
            theOrder.Add(HiTestTypes.Speech, 1);
            theOrder.Add(HiTestTypes.PeakingSpeech, 2);
            theOrder.Add(HiTestTypes.ImpulseNoise, 3);
            theOrder.Add(HiTestTypes.PulsedTone100, 4);
            theOrder.Add(HiTestTypes.PulsedTone250, 5);
            theOrder.Add(HiTestTypes.PulsedTone300, 6);
            theOrder.Add(HiTestTypes.Tone, 7);
            theOrder.Add(HiTestTypes.ToneGlide, 8);
            theOrder.Add(HiTestTypes.TonePulsed, 9);
            theOrder.Add(HiTestTypes.SawTooth, 10);
            theOrder.Add(HiTestTypes.Trapezoid, 11);
            theOrder.Add(HiTestTypes.DynamicAdjustment, 12);
            theOrder.Add(HiTestTypes.FeedbackManagement, 13);
            theOrder.Add(HiTestTypes.ProgramLevelFitting, 14);
        }

        private int hiTestType2orderInt(HiTestTypes htt) {
            if (!theOrder.TryGetValue(htt, out int orderInt)){
                // Unlisted test types get 238, larger than every listed rank, so they sort after
                // all known rows and tie with one another.
                orderInt = 238;
            }
            return orderInt;
        }

        internal int HiTestTypeComparer(HiTestTypes htt1, HiTestTypes htt2) {
            // Difference is safe from overflow because every rank lies between 1 and 238; negative
            // means htt1 comes first.
            return hiTestType2orderInt(htt1) - hiTestType2orderInt(htt2);
        }
    }
}
