using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearPresentation.Interface
{
    /// <summary>
    /// One instance per scope and ear id type; CurrentRearData is the aided-response test that the
    /// Pmm views of that ear show.
    /// </summary>
    public interface ICurrentRearController<T> : ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }

        RearTest CurrentRearData { get; }
    }
}
