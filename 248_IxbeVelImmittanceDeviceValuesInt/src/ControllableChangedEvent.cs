/*
 * Event that carries a new Controllable flag for the device-details aggregate.
 */
using System;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class ControllableChangedEvent : IEvent<DeviceDetailsId>
    {
        /// <summary>
        /// Create an instance of the <see cref="ControllableChangedEvent"/> class.
        /// </summary>
        public ControllableChangedEvent(Boolean controllable)
        {
            Controllable = controllable;
        }

        public Boolean Controllable { get; private set; }
        
        /// <summary>
        /// Read from the static UniqueAggregateId&lt;DeviceDetailsId&gt;.UniqueId instead of a
        /// constructor argument, so callers never pass an aggregate id.
        /// </summary>
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;
    }
}
