using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TePresentation.Interface
{
    /// <summary>
    /// Keeps track of the current TE or SE session of one ear (by the id type T); 348 CurrentTeController implements it.
    /// </summary>
    public interface ICurrentTeController<T> : IModelController<T>, ISingletonInScopeDependency where T : AggregateId
    {
        Guid ControllerId { get; }
        TeSe<T> CurrentTeSeData { get; }
    }
}
