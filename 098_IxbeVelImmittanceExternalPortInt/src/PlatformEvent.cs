/*
 * Event that names the platform change it reports with a PlatformEventId, sent on behalf of an
 * aggregate.
 */
using System;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public sealed class PlatformEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// PlatformEventId aliases share numeric values, so Description cannot tell, for example,
        /// Wakeup apart from TympScreeningActivated.
        /// </summary>
        public PlatformEvent(AggregateId senderId, PlatformEventId description, Guid id = default(Guid))
            :base(senderId, id)
        {
            Description = description;
        }
        public PlatformEventId Description { get; private set; }
    }
}
