/*
 * An event that records which controller's current item changed, identified only by its Guid; the
 * type parameter T, limited to AggregateId types, carries no data.
 */
using System;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurPresentation.Interface
{
    public class CurrentReurChangedEvent<T> where T : AggregateId
    {
        public Guid ControllerId { get; private set; }

        public CurrentReurChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }
}
