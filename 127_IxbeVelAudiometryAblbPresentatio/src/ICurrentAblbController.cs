/*
 * Declares a controller for models keyed by AblbId that exposes an identifier of its own and the
 * read model of the current test.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.AblbModel.Interface;

namespace IxbeVel.Audiometry.AblbPresentation.Interface
{
    public interface ICurrentAblbController :
        IModelController<AblbId>,
        IGlobalSingletonDependency
    {
        Guid ControllerId { get; }
        IAblbReadModel CurrentAblbTest { get; }
    }
}
