using System;
using NorsaVel.DataModel;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.ReurModel
{
    /// <summary>
    /// Command side of one ear's REUR test stream, keyed by test time; it makes its own read model
    /// so both share the id.
    /// </summary>
    public sealed class ReurCmdModel<TModelId> : CommandModel<TModelId, DateTime, IReurReadModel<TModelId>, ReurTest>, IReurCmdModel<TModelId>
        where TModelId : AggregateId
    {
        public ReurCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger)
            : base(id, new ReurReadModel<TModelId>(id), eventStream, logger)
        {
        }
    }
}
