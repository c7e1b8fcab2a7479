/*
 * Command side of a free-style test aggregate keyed by TModelId, versioned by DateTime and
 * carrying FreeStyleTest data, which ties an event stream to a read model built over the same id.
 */
namespace IxbeVel.Pmm.FreeStyleModel
{
    using IxbeVel.Pmm.FreeStyleModel.Interface;
    using NorsaVel.DataModel;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;
    using NorsaVel.DataModel.Interface;
    using NorsaVel.DataStorage.Interface;
    using IxbeVel.Pmm.Interface;

    public sealed class FreeStyleCmdModel<TModelId> : CommandModel<TModelId, System.DateTime, IFreeStyleReadModel<TModelId>, FreeStyleTest>, IFreeStyleCmdModel<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// Constructs its own FreeStyleReadModel from the given id instead of taking one in, so the
        /// command model and its read model share one identity.
        /// </summary>
        public FreeStyleCmdModel(
            TModelId id,
            IEventStream<TModelId> eventStream,
            ILogger logger)
            : base(
                  id: id,
                  readModel: new FreeStyleReadModel<TModelId>(id),
                  stream: eventStream,
                  log: logger)
        {
        }
    }
}
