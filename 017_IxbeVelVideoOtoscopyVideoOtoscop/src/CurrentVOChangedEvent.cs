/*
 * Holds the Guid of a controller, set in the constructor; T must derive from AggregateId but the
 * class does not use it otherwise.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface
{
    public class CurrentVOChangedEvent<T> where T : AggregateId
    {
        /// <summary>
        /// The private setter keeps this read-only outside the class.
        /// </summary>
        public Guid ControllerId { get; private set; }

        public CurrentVOChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }
}
