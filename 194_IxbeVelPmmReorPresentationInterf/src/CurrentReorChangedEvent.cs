/*
 * Event carrying the Guid of a controller whose current reor changed; T, an AggregateId, only tags
 * the event type.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorPresentation.Interface
{
    public class CurrentReorChangedEvent<T> where T : AggregateId
    {
        public Guid ControllerId { get; private set; }

        public CurrentReorChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }

}
