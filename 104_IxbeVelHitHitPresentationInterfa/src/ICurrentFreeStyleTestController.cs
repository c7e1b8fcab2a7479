/*
 * Declares a contract, generic over an AggregateId type, for a model controller that exposes its
 * own Guid identifier and the current free-style test read model, and is marked
 * ISingletonInScopeDependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Hit.FreeStyleModel.Interface;

namespace IxbeVel.Hit.HitPresentation.Interface
{
    public interface ICurrentFreeStyleTestController<T> : IModelController<T>, ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        IFreeStyleReadModel<T> CurrentFreeStyleTestData { get; }
    }
}
