/*
 * Exposes, beside the model-controller contract keyed by ToneId, an identifier for the controller
 * and the tone read model it currently holds.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using System;

namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    public interface ICurrentToneController : IModelController<ToneId>, IGlobalSingletonDependency
    {
        Guid ControllerId { get; }

        IToneReadModel CurrentAudiogram { get; }
    }
}
