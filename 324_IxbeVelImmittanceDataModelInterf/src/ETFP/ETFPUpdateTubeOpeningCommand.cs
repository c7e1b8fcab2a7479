/*
 * A command, within a transaction, to replace tube openings of one test on an ETFP aggregate,
 * given as old and new pairs. The single-pair constructor wraps its pair in a one-element list.
 * The other constructor copies the given pairs into a new list, so later changes to the caller's
 * collection do not reach the command.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class ETFPUpdateTubeOpeningCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
    {
        public List<UpdateTubeOpeningPairs> Updates { get; private set; }

        public ETFPUpdateTubeOpeningCommand(TransactionId transId, ETFPId id, int testId, ETFPTubeOpening oldTubeOpening, ETFPTubeOpening newTubeOpening) : base(transId, id)
        {
            Updates = new List<UpdateTubeOpeningPairs> { new UpdateTubeOpeningPairs(oldTubeOpening, newTubeOpening) };
            TestId = testId;
        }

        public ETFPUpdateTubeOpeningCommand(TransactionId transId, ETFPId id, int testId,
            IEnumerable<UpdateTubeOpeningPairs> updates) : base(transId, id)
        {
            Updates = new List<UpdateTubeOpeningPairs>(updates);
            TestId = testId;
        }
        public int TestId { get; private set; }
    }
}
