/*
 * Controller interface for aggregate id type T. It exposes the controller's id and its current
 * noise reduction test data, and it is marked for registration as a singleton within a scope.
 */
namespace IxbeVel.Pmm.NoiseReductionPresentation.Interface
{
    using System;

    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.NoiseReductionModel.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public interface ICurrentNoiseReductionController<T> : ISingletonInScopeDependency
        where T : AggregateId
    {
        Guid ControllerId { get; }
        NoiseReductionTest CurrentNoiseReductionData { get; }
    }
}
