/*
 * Defines the command side of the RcSelection model: a CommandModel keyed by RcSelectionId over
 * RcSelectionData that accepts generic domain commands, open-for-edit commands and
 * data-updated-in-storage commands. It adds no behaviour of its own, so all command handling comes
 * from the base class.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.OTObaseElements.RcSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.RcSelectionModel
{
    public class RcSelectionCmdModel : CommandModel<RcSelectionId, DateTime, IRcSelectionReadModel, RcSelectionData>, 
        IRcSelectionCmdModel,
        ICommandModel<RcSelectionId, IDomainCommand<RcSelectionId>>,
        ICommandModel<RcSelectionId, OpenForEditCommand<RcSelectionId>>,
        ICommandModel<RcSelectionId, DataUpdatedInDataStorageCommand<RcSelectionId, DateTime, RcSelectionData>>
    {
        /// <summary>
        /// Builds its own new read model for the same id, rather than receiving one, and hands it
        /// to the base with the event stream and logger.
        /// </summary>
        public RcSelectionCmdModel(RcSelectionId id, IEventStream<RcSelectionId> eventStream, ILogger logger) : base(id, new RcSelectionReadModel(id), eventStream, logger)
        {

        }
    }
}
