/*
 * Pairs an existing tube opening with its replacement; the ETFP tube-opening command and event
 * both carry lists of these. Both sides stay settable after construction.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class UpdateTubeOpeningPairs
    {
        public ETFPTubeOpening OldTubeOpening { get; set; }
        public ETFPTubeOpening NewTubeOpening { get; set; }

        public UpdateTubeOpeningPairs(ETFPTubeOpening oldTubeOpening, ETFPTubeOpening newTubeOpening)
        {
            OldTubeOpening = oldTubeOpening;
            NewTubeOpening = newTubeOpening;
        }
    }
}
