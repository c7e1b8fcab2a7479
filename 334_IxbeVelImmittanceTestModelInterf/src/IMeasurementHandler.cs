/*
 * Measurement handler command model keyed by MeasurementHandlerId and registered as one global
 * singleton. It takes commands to set settings, start, stop, resume, update pressure, retrieve
 * data and stop the ETFP pump. ConnectModels is its only member beyond those command interfaces.
 */
using System.Numerics;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IMeasurementHandler : ICommandModelRepository<MeasurementHandlerId>, IGlobalSingletonDependency, 
        ICommandModel<MeasurementHandlerId, SetActiveMeasurementSettingsCommand>, 
        ICommandModel<MeasurementHandlerId, StartMeasurementCommand>,
        ICommandModel<MeasurementHandlerId, StopMeasurementCommand>,
        ICommandModel<MeasurementHandlerId, ResumeMeasurementCommand>,
        ICommandModel<MeasurementHandlerId, UpdatePressureCommand>,
        ICommandModel<MeasurementHandlerId, RetrieveDataCommand>,
        ICommandModel<MeasurementHandlerId, ETFPStopPumpCommand>
    {
        void ConnectModels();
    }
}
