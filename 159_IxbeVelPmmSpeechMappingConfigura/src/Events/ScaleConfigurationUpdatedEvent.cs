/*
 * Reports a changed Scale for the speech mapping configuration, as a serializable event keyed only
 * by the configuration id handed to RemBaseEvent.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events
{
    [DataContract]
    public class ScaleConfigurationUpdatedEvent : RemBaseEvent<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Nullable Scale, set once by the constructor.
        /// </summary>
        [DataMember] public Scale? Scale { get; private set; }

        public ScaleConfigurationUpdatedEvent(SpeechMappingConfigurationId configurationId, Scale? scale) : base(configurationId)
        {
            Scale = scale;
        }
    }
}
