/*
 * Event that announces which RequestId a sending aggregate raised.
 */
using System;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public sealed class RequestRaisedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId> 
    {
        public RequestRaisedEvent(AggregateId senderId, RequestId requestId, Guid id = default(Guid))
            : base(senderId,id)
        {
            // RequestId aliases such as SelectDevice share their base member's value, so handlers
            // comparing values treat both names alike.
            RequestId = requestId;
        }
        public RequestId RequestId { get; private set; }
    }
}
