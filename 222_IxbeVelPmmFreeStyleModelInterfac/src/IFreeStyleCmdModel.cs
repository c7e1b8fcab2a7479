using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    /// <summary>
    /// Command side of one ear's FreeStyle tests.
    /// </summary>
    public interface IFreeStyleCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IFreeStyleReadModel<TModelId>, FreeStyleTest>
        where TModelId : AggregateId
    {
    }
}
