/*
 * Carries the Guid of the controller whose current speech mapping changed, as an event typed by
 * the aggregate identifier type T.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Pmm.SpeechMappingPresentation.Interface
{
    public class CurrentSpeechMappingChangedEvent<T> where T : AggregateId
    {

        public Guid ControllerId { get; private set; }
        public CurrentSpeechMappingChangedEvent(Guid controllerId)
        {
            this.ControllerId = controllerId;
        }
    }
}
