/*
 * Immutable command that carries a new SPL output range for the configuration aggregate T.
 * RemBaseCommand holds the ids, and the private setter fixes the range once it is constructed.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Commands
{
    public class InputOutputConfigurationCommand<T> : RemBaseCommand<T>, IDomainCommand
        where T : AggregateId
    {
        public Range SplOutputRange { get; private set; }

        public InputOutputConfigurationCommand(TransactionId transactionId, T aggregateId, Range splOutputRange)
            : base(transactionId, aggregateId)
        {
            SplOutputRange = splOutputRange;
        }
    }
}
