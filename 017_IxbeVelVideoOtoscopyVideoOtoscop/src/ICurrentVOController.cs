/*
 * Contract for a controller over a video otoscopy test, combining IModelController duties with
 * registration as a global singleton dependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface
{
    public interface ICurrentVOController<T> : IModelController<T>, IGlobalSingletonDependency where T: AggregateId
    {
        /// <summary>
        /// A Guid of the same kind that CurrentVOChangedEvent carries as ControllerId.
        /// </summary>
        Guid ControllerId { get; }
        /// <summary>
        /// Getter only, so callers can read the current test but cannot replace it.
        /// </summary>
        VideoOtoscopyTest CurrentVideoOtoscopyData { get; }
    }
}
