/*
 * Supplies the read side for selection data versioned by DateTime, adding nothing to the generic
 * ReadModel base beyond the type binding.
 */
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.HiSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.OTObaseElements.HiSelectionModel
{
    public class HiSelectionReadModel<TModelId> : ReadModel<TModelId, DateTime, HiSelectionData>, IHiSelectionReadModel<TModelId>
        where TModelId : AggregateId
    {
        public HiSelectionReadModel(TModelId id) : base(id)
        {
        }
    }
}
