/*
 * Immutable command that carries a new SPL axis range and gain offset for the configuration
 * aggregate T. RemBaseCommand holds the transaction and aggregate ids.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Commands
{
    public class FrequencyResponseConfigurationCommand<T> : RemBaseCommand<T>, IDomainCommand
        where T : AggregateId
    {
        public Range SplAxisRange { get; private set; }
        /// <summary>
        /// The gain here is a plain double, whereas the updated event and
        /// IStandardTestConfiguration hold it as nullable.
        /// </summary>
        public double GainOffset { get; private set; }

        public FrequencyResponseConfigurationCommand(TransactionId transactionId, T aggregateId, Range splAxisRange, double gainOffset) : base(transactionId, aggregateId)
        {
            SplAxisRange = splAxisRange;
            GainOffset = gainOffset;
        }
    }
}
