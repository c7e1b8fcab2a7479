/*
 * Declares a contract, generic over an AggregateId type, for a model controller that exposes its
 * own Guid identifier and the current standard test read model, and is marked
 * ISingletonInScopeDependency.
 */
using System;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.DataModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Hit.HitPresentation.Interface
{
    public interface ICurrentStandardTestController<T> : IModelController<T>, ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        IStandardTestReadModel<T> CurrentStandardTestData { get; }
    }
}
