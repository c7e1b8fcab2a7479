/*
 * Contract for a controller that is typed by a model id and exposes its own Guid and its current
 * RecdTest data.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RecdModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.Interface
{
    /// <summary>
    /// TModelId must derive from ModelIdWithEarSide and have a parameterless constructor, so
    /// implementations can create it without arguments.
    /// </summary>
    public interface ICurrentRecdController<TModelId> : 
        ISingletonInScopeDependency
        where TModelId : ModelIdWithEarSide, new()
    {
        Guid ControllerId { get; }
        RecdTest CurrentRecdData { get; }
         
    }
}
