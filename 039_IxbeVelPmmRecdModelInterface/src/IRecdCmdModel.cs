using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    /// <summary>
    /// Command side of one ear's Recd tests.
    /// </summary>
    public interface IRecdCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IRecdReadModel<TModelId>, RecdTest>
        where TModelId : AggregateId
    {
    }
}
