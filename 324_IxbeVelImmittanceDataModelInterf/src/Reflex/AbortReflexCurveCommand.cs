/*
 * Command addressed to one reflex aggregate by its ReflexId within a transaction; it carries
 * nothing beyond what the command base holds.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public sealed class AbortReflexCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        public AbortReflexCurveCommand(TransactionId transactionId, ReflexId reflexId)
            : base(transactionId, reflexId)
        {
        }
  }
}
