using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    /// <summary>
    /// Read side of one ear's HIT free style test set; the properties read the current data set.
    /// </summary>
    public interface IFreeStyleReadModel<TModelId> : IReadModel<TModelId, DateTime, FreeStyleTestSet>
        where TModelId : AggregateId
    {
        IEnumerable<FreeStyleTest> Measurements { get; }
        HearingInstrumentData HearingInstrumentData { get; }
        string HitBoxCouplerMicSerialNumber { get; }
        string HitBoxSerialNumber { get; }
        Battery Battery { get; }
        CouplerType CouplerType { get; }
    }

    /// <summary>
    /// Command side of one ear's HIT free style test set.
    /// </summary>
    public interface IFreeStyleCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IFreeStyleReadModel<TModelId>, FreeStyleTestSet>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// The free style test sets of one ear, one read and command model per set.
    /// </summary>
    public interface IFreeStyleRepository<TModelId> : IModelRepository<TModelId, DateTime, IFreeStyleCmdModel<TModelId>, IFreeStyleReadModel<TModelId>>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }
}
