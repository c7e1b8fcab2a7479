/*
 * Carries the id of a controller whose current free-style data changed, with T naming an
 * aggregate-id type.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.FreeStylePresentation.Interface
{
    public class CurrentFreeStyleChangedEvent<T> where T : AggregateId
    {
        /// <summary>
        /// Assigned only by the constructor, so it cannot change afterwards.
        /// </summary>
        public Guid ControllerId { get; private set; }
        public CurrentFreeStyleChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }
}
