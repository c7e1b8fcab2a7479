/*
 * Read-only contract exposing a controller's id and its current TubeCalibrationTest data for an
 * aggregate type T. It extends ISingletonInScopeDependency, so every implementation also carries
 * that marker.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.TubeCalibrationPresentation.Interface
{
    public interface ICurrentTubeCalibrationController<T> : ISingletonInScopeDependency
        where T : AggregateId
    {
        Guid ControllerId { get; }

        TubeCalibrationTest CurrenTubeCalibrationData { get; }
    }
}
