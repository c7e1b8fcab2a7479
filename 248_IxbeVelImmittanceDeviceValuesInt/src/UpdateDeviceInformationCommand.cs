/*
 * Command that carries a DeviceInfo for the device-details aggregate; the transaction id goes to
 * CommandBase and the aggregate id comes from the static unique id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class UpdateDeviceInformationCommand : IxbeVel.Immittance.Interface.CommandBase<DeviceDetailsId>
    {
        public DeviceInfo DeviceInformation { get; private set; }

        /// <summary>
        /// Create an instance of the <see cref="UpdateDeviceInformationCommand"/> class.
        /// </summary>
        public UpdateDeviceInformationCommand(TransactionId transactionId, DeviceInfo deviceInfo)
            : base(transactionId, UniqueAggregateId<DeviceDetailsId>.UniqueId)
        {
            // Stored as given, without a null check.
            DeviceInformation = deviceInfo;
        }
    }
}
