using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.TubeCalibrationModel.Interface
{
    /// <summary>
    /// The TubeCalibration tests of one ear, a global singleton; versions are keyed by DateTime.
    /// </summary>
    public interface ITubeCalibrationRepository<TModelId> : IGlobalSingletonDependency,
        IModelRepository<TModelId, DateTime, ITubeCalibrationCmdModel<TModelId>, ITubeCalibrationReadModel<TModelId>>,
        IModelRepository<TModelId, DateTime, ITubeCalibrationReadModel<TModelId>>
        where TModelId : AggregateId
    
    {
    }
}
