/*
 * Event carrying only an aggregate id of type TId, passed unchanged to EventBase.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    public class ReurStorageResetEvent<TId> : EventBase<TId> where TId : AggregateId
    {
        public ReurStorageResetEvent(TId id) : base(id)
        {
        }
    }
}
