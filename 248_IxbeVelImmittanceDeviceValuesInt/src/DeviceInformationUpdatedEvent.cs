/*
 * Event that carries a DeviceInfo for the device-details aggregate, the same payload type that
 * UpdateDeviceInformationCommand holds.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class DeviceInformationUpdatedEvent : IEvent<DeviceDetailsId>
    {
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;

        public DeviceInfo DeviceInformation { get; private set; }

        /// <summary>
        /// Create an instance of the <see cref="DeviceInformationUpdatedEvent"/> class.
        /// </summary>
        public DeviceInformationUpdatedEvent(DeviceInfo deviceInfo)
        {
            // The reference is stored as given without a null check, so a null argument yields a
            // null DeviceInformation.
            DeviceInformation = deviceInfo;
        }
    }
}
