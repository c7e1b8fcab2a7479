/*
 * Payload-free event for the device-details aggregate, so handlers can act only on its type.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class DeviceDetailsResetEvent : IEvent<DeviceDetailsId>
    {
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;
    }
}
