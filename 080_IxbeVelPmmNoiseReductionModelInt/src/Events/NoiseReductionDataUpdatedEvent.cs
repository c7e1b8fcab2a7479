/*
 * An event that pairs an aggregate identifier with the NoiseReductionTest holding the updated
 * data. Both values are fixed at construction because their setters are private. Neither argument
 * is checked for null.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface.Events
{
    public class NoiseReductionDataUpdatedEvent<T> : IEvent<T> where T : AggregateId
    {
        
        public NoiseReductionTest NoiseReduction { get; private set; }

        #region IEvent<T> Member
        public T AggregateId { get; private set; }
        #endregion

        public NoiseReductionDataUpdatedEvent(T aggregateLId, NoiseReductionTest noiseReduction)
        {
            NoiseReduction = noiseReduction;
            AggregateId = aggregateLId;
        }
    }
}
