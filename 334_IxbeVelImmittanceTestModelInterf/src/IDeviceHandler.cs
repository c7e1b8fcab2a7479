/*
 * Command model for the device handler, keyed by DeviceHandlerId and registered as a global
 * singleton. It accepts commands for the active probe and probe tone, for taking control, for the
 * calibration, probe check and expiry screens, and for the standalone screendump, config export
 * and config import.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IDeviceHandler: ICommandModelRepository<DeviceHandlerId>, ICommandModel<DeviceHandlerId, SetActiveProbeCommand>,
        ICommandModel<DeviceHandlerId, TakeControlCommand>, ICommandModel<DeviceHandlerId, ShowAnnualCalibrationCommand>,
        ICommandModel<DeviceHandlerId, ShowAdmittanceCalibrationCommand>, ICommandModel<DeviceHandlerId, ShowProbeCheckCommand>,
        ICommandModel<DeviceHandlerId, ShowCalibrationExpiredCommand>, ICommandModel<DeviceHandlerId, SetActiveProbeToneFrequencyCommand>,
        ICommandModel<DeviceHandlerId, StandaloneScreendumpCommand>, ICommandModel<DeviceHandlerId, StandaloneConfigExportCommand>,
        ICommandModel<DeviceHandlerId, StandaloneConfigImportCommand>, IGlobalSingletonDependency {
        /// <summary>
        /// Lets callers test whether a device is held without reading the ImmittanceDevice
        /// property.
        /// </summary>
        bool HoldsImmittanceDevice();
        IImmittanceDevice ImmittanceDevice { get; }
    }
}
