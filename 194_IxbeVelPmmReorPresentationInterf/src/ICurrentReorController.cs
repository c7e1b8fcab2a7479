/*
 * Contract exposing a controller's Guid and its current ReorTest; T must derive from
 * ModelIdWithEarSide and have a parameterless constructor.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReorModel.Interface;

namespace IxbeVel.Pmm.ReorPresentation.Interface
{
    public interface ICurrentReorController<T> : ISingletonInScopeDependency where T : ModelIdWithEarSide, new()
    {
        Guid ControllerId { get; }
        ReorTest CurrentReorData { get; }
    }
}
