/*
 * Command to rearrange tymp curves according to a RearrangeMode, naming the curve by testId.
 * TympCurveRearrangedEvent carries the same two values.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class RearrangeTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public RearrangeTympCurveCommand(TransactionId transactionId,
                                         TympId tympId,
                                         int testId,
                                         RearrangeMode rearrangeMode) : base(transactionId, tympId)
        {
            RearrangeMode = rearrangeMode;
            TestId = testId;
        }

        public int TestId { get; private set; }

        public RearrangeMode RearrangeMode { get; private set; }
    }
}
