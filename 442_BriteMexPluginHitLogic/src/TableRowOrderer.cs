/*
 * Ranks hit test types in a fixed table order so that rows can be sorted. Listed types get their
 * table number, and the comparer subtracts the ranks of two types.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic{
    internal class TableRowOrderer {
        private readonly Dictionary<HiTestTypes, int> theOrder;

        internal TableRowOrderer() {
            theOrder = new Dictionary<HiTestTypes, int>();
            theOrder.Add(HiTestTypes.FullOnSPLFreqResp, 1);
            theOrder.Add(HiTestTypes.SpaOfOspl90ForRts, 2);
            theOrder.Add(HiTestTypes.FullOnGainFreqResp, 3);
            theOrder.Add(HiTestTypes.TelecoilForMaslAvg, 4);
            theOrder.Add(HiTestTypes.Spa60FreqMeter, 5);
            theOrder.Add(HiTestTypes.RtsFreqResp, 6);
            theOrder.Add(HiTestTypes.TotalHarmonicDistortion, 7);
            theOrder.Add(HiTestTypes.EquivInputNoise, 8);
            theOrder.Add(HiTestTypes.BatteryCurrent, 9);
            theOrder.Add(HiTestTypes.TelecoilFreqResp, 10);
            theOrder.Add(HiTestTypes.AttackRelease, 11);
            theOrder.Add(HiTestTypes.InputOutput, 12);
            theOrder.Add(HiTestTypes.FrontFreqResp, 13);
            theOrder.Add(HiTestTypes.BackFreqResp, 14);
        }

        private int hiTestType2orderInt(HiTestTypes htt) {
            if (!theOrder.TryGetValue(htt, out int orderInt)){
                // Any type not in the table gets 238, which is above every listed rank, so it
                // sorts after them; unlisted types compare equal to each other.
                orderInt = 238;
            }
            return orderInt;
        }

        internal int HiTestTypeComparer(HiTestTypes htt1, HiTestTypes htt2) {
            // Negative when htt1 ranks first, zero when the ranks are equal; for example
            // FullOnSPLFreqResp against RtsFreqResp gives 1 - 6 = -5. Its signature fits
            // Comparison<HiTestTypes>.
            return hiTestType2orderInt(htt1) - hiTestType2orderInt(htt2);
        }
    }
}
