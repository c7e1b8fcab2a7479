using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearModel.Interface
{
    /// <summary>
    /// Command side of one ear's Rear tests.
    /// </summary>
    public interface IRearCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IRearReadModel<TModelId>, RearTest>
        where TModelId : AggregateId
    {
    }
}
