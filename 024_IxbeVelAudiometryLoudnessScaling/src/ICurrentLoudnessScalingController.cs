/*
 * Read-only contract exposing a controller identifier and the current LoudnessScalingTest data.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.Interface
{
    /// <summary>
    /// T must derive from AggregateId; implementations also take on the ISingletonInScopeDependency
    /// registration marker.
    /// </summary>
    public interface ICurrentLoudnessScalingController<T> : ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        LoudnessScalingTest CurrentLoudnessScalingData { get;}
    }
}
