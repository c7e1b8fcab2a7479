/*
 * Event that reports a change to the current noise reduction. It carries only the id of the
 * controller concerned, and T names the aggregate id type.
 */
namespace IxbeVel.Pmm.NoiseReductionPresentation.Interface
{
    using System;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class CurrentNoiseReductionChangedEvent<T> where T : AggregateId
    {
        /// <summary>
        /// The private setter means the constructor is the only place this id is set.
        /// </summary>
        public Guid ControllerId { get; private set; }

        public CurrentNoiseReductionChangedEvent(Guid controllerId)
        {
            this.ControllerId = controllerId;
        }
    }
}
