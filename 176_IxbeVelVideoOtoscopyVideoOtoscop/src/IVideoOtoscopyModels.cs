/*
 * Generic read, command and repository interfaces for video otoscopy tests. Each is keyed by an
 * AggregateId type with DateTime as its second type argument, and none adds members of its own.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
    /// <summary>
    /// Read side of the video otoscopy test of one ear.
    /// </summary>
    public interface IVideoOtoscopyReadModel<TModelId> : IReadModel<TModelId, DateTime, VideoOtoscopyTest>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// Ties the command side to the read model that has the same key type.
    /// </summary>
    public interface IVideoOtoscopyCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IVideoOtoscopyReadModel<TModelId>, VideoOtoscopyTest>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// Also carries IGlobalSingletonDependency, a marker interface from the DI registration
    /// namespace.
    /// </summary>
    public interface IVideoOtoscopyRepository<TModelId> : IModelRepository<TModelId, DateTime, IVideoOtoscopyCmdModel<TModelId>, IVideoOtoscopyReadModel<TModelId>>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }
}
