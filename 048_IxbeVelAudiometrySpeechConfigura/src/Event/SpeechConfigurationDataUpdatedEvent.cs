/*
 * Records an update to a speech configuration's test list together with its ambient noise
 * settings, carrying both whole in one event.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event
{
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    [DataContract]
    public class SpeechConfigurationDataUpdatedEvent : IEvent<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public SpeechTestConfiguration SpeechTestConfiguration { get; private set; }

        /// <summary>
        /// SpeechAmbientNoiseConfiguration serializes its private status-to-color dictionary, so
        /// the colors travel with the event.
        /// </summary>
        [DataMember]
        public SpeechAmbientNoiseConfiguration AmbientNoiseConfiguration { get; private set; }

        /// <summary>
        /// Stores both values by reference without null checks; either may be null.
        /// </summary>
        public SpeechConfigurationDataUpdatedEvent(SpeechConfigurationId speechConfigurationId, SpeechTestConfiguration speechTestConfiguration, SpeechAmbientNoiseConfiguration ambientNoiseConfiguration)
        {
            AggregateId = speechConfigurationId;
            SpeechTestConfiguration = speechTestConfiguration;
            AmbientNoiseConfiguration = ambientNoiseConfiguration;
        }
    }
}
