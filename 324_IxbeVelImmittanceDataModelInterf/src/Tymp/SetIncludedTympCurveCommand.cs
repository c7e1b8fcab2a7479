/*
 * Command setting whether the tymp curve with the given testId is included;
 * TympCurveIncludedChangedEvent carries the same pair.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class SetIncludedTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public SetIncludedTympCurveCommand(TransactionId transId, TympId id, int testId, bool included) : base(transId, id)
        {
            TestId = testId;
            Included = included;
        }

        public int TestId { get; private set; }

        public bool Included { get; private set; }
    }
}
