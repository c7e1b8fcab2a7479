/*
 * Declares a controller, typed by aggregate-id type T and marked as ISingletonInScopeDependency,
 * that exposes its own id and the current FreeStyleTest data.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStylePresentation.Interface
{
    public interface ICurrentFreeStyleController<T> : ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        FreeStyleTest CurrentFreeStyleData { get; }
    }
}
