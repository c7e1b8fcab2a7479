/*
 * An event that carries only the identifier of the aggregate whose noise reduction data was reset.
 * The identifier is set once in the constructor and is read-only to outside code after that.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface.Events
{
    public class NoiseReductionDataResetEvent<T> : IEvent<T> where T : AggregateId
    {
        
        public NoiseReductionDataResetEvent(T aggregateLId)
        {
            AggregateId = aggregateLId;
            }

        #region IEvent<T> Member
        public T AggregateId { get; private set; }
        #endregion
    }
}
