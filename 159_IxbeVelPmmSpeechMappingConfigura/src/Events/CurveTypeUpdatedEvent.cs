/*
 * Reports a changed CurveType for the speech mapping configuration, as a serializable event keyed
 * by the configuration id given to RemBaseEvent.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events
{
    [DataContract]
    public class CurveTypeUpdatedEvent : RemBaseEvent<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Null is allowed and is stored as given.
        /// </summary>
        [DataMember]
        public CurveType? CurveType { get; private set; }

        public CurveTypeUpdatedEvent(SpeechMappingConfigurationId configurationId, CurveType? curveType) : base(configurationId)
        {
            this.CurveType = curveType;
        }
    }
}
