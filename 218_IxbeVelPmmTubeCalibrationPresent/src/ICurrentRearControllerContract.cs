/*
 * Internal abstract class that implements ICurrentTubeCalibrationController<T>. Its two get-only
 * auto-properties satisfy the interface members directly, and it also declares the
 * ISingletonInScopeDependency marker.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.TubeCalibrationPresentation.Interface
{
    internal abstract class ICurrentRearControllerContract<T> : ICurrentTubeCalibrationController<T>, ISingletonInScopeDependency
        where T : AggregateId
    {
        public Guid ControllerId { get; }

        public TubeCalibrationTest CurrenTubeCalibrationData { get; }
    }
}
