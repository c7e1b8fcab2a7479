/*
 * Command that pauses the reflex measurement of the reflex aggregate named by its ReflexId, within
 * a transaction; it carries no further data.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public sealed class PauseReflexMeasurementCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        public PauseReflexMeasurementCommand(TransactionId transactionId, ReflexId receiverId)
            : base(transactionId, receiverId)
        {
        }
    }
}
