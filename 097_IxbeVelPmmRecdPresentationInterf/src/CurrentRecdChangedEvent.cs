/*
 * Event object that carries the Guid of a controller; the Guid is fixed when the event is
 * constructed.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdPresentation.Interface
{
    public class CurrentRecdChangedEvent<T> where T: AggregateId
    {
        /// <summary>
        /// The private setter means the value is only assigned inside the class, here by the
        /// constructor.
        /// </summary>
        public Guid ControllerId { get; private set; }

        public CurrentRecdChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }
}
