/*
 * Binds the generic command-model base to selection data versioned by DateTime, pairing each
 * command model with its read model and event stream.
 */
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.HiSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.OTObaseElements.HiSelectionModel
{
    public class HiSelectionCmdModel<TModelID> : CommandModel<TModelID, DateTime, IHiSelectionReadModel<TModelID>, HiSelectionData>, IHiSelectionCmdModel<TModelID>
        where TModelID : AggregateId
    {
        /// <summary>
        /// Creates its own read model from the same id, so the pair always shares one identity.
        /// </summary>
        public HiSelectionCmdModel(TModelID id,
            IEventStream<TModelID> eventStream, ILogger logger)
            : base(id, new HiSelectionReadModel<TModelID>(id), eventStream, logger)
        {
        }
    }
}
