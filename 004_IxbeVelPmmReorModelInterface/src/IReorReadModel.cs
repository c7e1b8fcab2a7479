using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    /// <summary>
    /// Read side of one ear's Reor tests.
    /// </summary>
    public interface IReorReadModel<TModelId> : IReadModel<TModelId, DateTime, ReorTest>
        where TModelId : AggregateId
    {    }
}
