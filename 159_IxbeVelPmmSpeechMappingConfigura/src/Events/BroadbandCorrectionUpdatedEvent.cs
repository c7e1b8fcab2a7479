/*
 * Reports a changed broadband correction value for the speech mapping configuration; RemBaseEvent
 * gets only the configuration id, with no transaction id.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events
{
    [DataContract]
    public class BroadbandCorrectionUpdatedEvent : RemBaseEvent<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Nullable, so the event can report an unset value; the private setter fixes it at
        /// construction.
        /// </summary>
        [DataMember] public bool? BroadbandCorrection { get; private set; }

        public BroadbandCorrectionUpdatedEvent(SpeechMappingConfigurationId configurationId, bool? broadbandCorrection) : base(configurationId)
        {
            BroadbandCorrection = broadbandCorrection;
        }
    }
}
