using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    /// <summary>
    /// Read side of one ear's Reur tests.
    /// </summary>
    public interface IReurReadModel<TModelId> : IReadModel<TModelId, DateTime, ReurTest>
        where TModelId : AggregateId
    {    }
}
