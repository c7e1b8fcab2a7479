/*
 * Payload-free event for the device-details aggregate; it carries no limit values, only its type.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class MaxStimulusLevelsChangedEvent : IEvent<DeviceDetailsId>
    {
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;
    }
}
