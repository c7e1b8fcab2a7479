using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    /// <summary>
    /// A loudness scaling of one ear (the id type gives the ear), as read.
    /// </summary>
    public interface ILoudnessScalingReadModel<TModelId> : IReadModel<TModelId, DateTime, LoudnessScalingTest>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// The command side of a loudness scaling.
    /// </summary>
    public interface ILoudnessScalingCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, ILoudnessScalingReadModel<TModelId>, LoudnessScalingTest>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// The loudness scalings of one ear in the session.
    /// </summary>
    public interface ILoudnessScalingRepository<TModelId> : IModelRepository<TModelId, DateTime, ILoudnessScalingCmdModel<TModelId>, ILoudnessScalingReadModel<TModelId>>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }
}
