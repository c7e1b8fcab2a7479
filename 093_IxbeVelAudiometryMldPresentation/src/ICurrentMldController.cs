/*
 * Declares a controller over Mld models keyed by MldId that exposes the current Mld and its own
 * Guid.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.MldModel.Interface;

namespace IxbeVel.Audiometry.MldPresentation.Interface
{
    public interface ICurrentMldController : IModelController<MldId>, IGlobalSingletonDependency
	{
        Guid ControllerId { get; }
        Mld CurrentMld { get; }
    }
}
