/*
 * Pairs an aggregate identifier with a ReorTest as an IEvent.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorModel.Interface.Events
{
    public class ReorDataUpdatedEvent<T> : IEvent<T> where T : AggregateId
    {
        public T AggregateId { get; private set; }
        public ReorTest Reor { get; private set; }

        /// <summary>
        /// Unlike the data-updated command, this event takes no TransactionId, so only the
        /// aggregate and the test travel with it.
        /// </summary>
        public ReorDataUpdatedEvent (T reorId, ReorTest reor)
        {
            AggregateId = reorId;
            Reor = reor;
        }
    }
}
