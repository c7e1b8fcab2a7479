/*
 * Defines the query side of the RcSelection model: a ReadModel over RcSelectionData keyed by
 * RcSelectionId that receives any event, open-for-edit updates and data-model updates, with all
 * handling inherited.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.OTObaseElements.RcSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.RcSelectionModel
{
    public class RcSelectionReadModel : ReadModel<RcSelectionId, DateTime, RcSelectionData>, IRcSelectionReadModel,
        IQueryModel<IEvent<RcSelectionId>>,
        IQueryModel<OpenForEditUpdatedEvent<RcSelectionId>>,
        IQueryModel<DataModelUpdatedEvent<RcSelectionId, DateTime, RcSelectionData>>
    {

        /// <summary>
        /// Only the id is needed, which lets both the command model and the repository create
        /// instances directly.
        /// </summary>
        public RcSelectionReadModel( RcSelectionId id) : base(id)
        {
        }
    }
}
