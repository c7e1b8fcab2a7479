/*
 * Event that carries a HardwareInfo value addressed to the device-details aggregate, while
 * UpdateHardwareInfoCommand targets the separate HardwareInfoId.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class HardwareInfoUpdatedEvent : IEvent<DeviceDetailsId>
    {
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;
        
        public HardwareInfo HardwareInfo { get; private set; }

        /// <summary>
        /// Create an instance of the <see cref="HardwareInfoUpdatedEvent"/> class.
        /// </summary>
        public HardwareInfoUpdatedEvent(HardwareInfo hardwareInfo)
        {
            // Stored as given, without a null check.
            HardwareInfo = hardwareInfo;
        }
    }
}
