/*
 * Event carrying only a model id of any AggregateId subtype, signalling that a repository's
 * content changed.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public class RepositoryContentChangedEvent<TId> : IxbeVel.Immittance.Interface.EventBase<TId> where TId : AggregateId
    {
        public RepositoryContentChangedEvent(TId modelId)
            : base(modelId)
        {
        }
    }
}
