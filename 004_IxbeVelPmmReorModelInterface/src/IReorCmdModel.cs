using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    /// <summary>
    /// Command side of one ear's Reor tests.
    /// </summary>
    public interface IReorCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IReorReadModel<TModelId>, ReorTest>
        where TModelId : AggregateId
    {
    }
}
