/*
 * Reports a changed MeasurementType for the speech mapping configuration; the serializable event
 * is keyed by the configuration id given to RemBaseEvent.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events
{
    [DataContract]
    public class MeasurementTypeUpdatedEvent : RemBaseEvent<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Nullable, whereas MeasurementTypeCommand never carries null.
        /// </summary>
        [DataMember]
        public MeasurementType? MeasurementType { get; private set; }

        public MeasurementTypeUpdatedEvent(SpeechMappingConfigurationId configurationId, MeasurementType? measurementType) : base(configurationId)
        {
            this.MeasurementType = measurementType;
        }
    }
}
