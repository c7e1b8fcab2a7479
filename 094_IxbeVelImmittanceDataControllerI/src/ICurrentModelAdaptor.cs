/*
 * Contract for linking a model, given by its typed id, with a sending aggregate.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataController.Interface
{
    public interface ICurrentModelAdaptor<TModelId> where TModelId : AggregateId
    {
        void ConnectModels(TModelId modelId, AggregateId senderId);
    }
}
