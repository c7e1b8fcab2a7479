/*
 * A generic controller contract that exposes its Guid and its current ReurTest data; T must be a
 * ModelIdWithEarSide with a parameterless constructor.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;

namespace IxbeVel.Pmm.ReurPresentation.Interface
{
    public interface ICurrentReurController<T> : ISingletonInScopeDependency where T : ModelIdWithEarSide, new()
    {
        Guid ControllerId { get; }
        ReurTest CurrentReurData { get; }
    }
}
