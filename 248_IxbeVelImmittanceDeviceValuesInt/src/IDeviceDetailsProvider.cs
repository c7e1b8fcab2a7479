using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Device Details Command Model
    /// </summary>
    public interface IDeviceDetailsProvider: ICommandModel<DeviceDetailsId, IDomainCommand<DeviceDetailsId>>, IGlobalSingletonDependency
    {
        /// <summary>
        /// The id of the device details model
        /// </summary>
        DeviceDetailsId DeviceDetailsId { get; }

        /// <summary>
        /// Read only Device Details
        /// </summary>
        IDeviceDetails DeviceDetails { get; }
    }
}
