using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    /// <summary>
    /// Command side of one ear's Reur tests.
    /// </summary>
    public interface IReurCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IReurReadModel<TModelId>, ReurTest>
        where TModelId : AggregateId
    {
    }
}
