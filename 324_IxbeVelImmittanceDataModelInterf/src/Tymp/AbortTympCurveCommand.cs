/*
 * Command asking for a tymp curve to be aborted, carrying only the transaction id and the curve's
 * TympId.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class AbortTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public AbortTympCurveCommand(TransactionId transactionId, TympId tympId) : base(transactionId, tympId)
        {
        }
    }
}
