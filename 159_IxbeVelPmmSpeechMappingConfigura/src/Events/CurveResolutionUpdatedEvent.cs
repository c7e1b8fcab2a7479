/*
 * Reports a changed curve resolution for the speech mapping configuration as a serializable event
 * keyed only by the configuration id passed to RemBaseEvent.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events
{
    [DataContract]
    public class CurveResolutionUpdatedEvent : RemBaseEvent<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Nullable, unlike the value in CurveResolutionCommand, so null can be published.
        /// </summary>
        [DataMember]
        public CompressionRatioResolution? CurveResolution { get; private set; }

        public CurveResolutionUpdatedEvent(SpeechMappingConfigurationId configurationId, CompressionRatioResolution? curveResolution) : base(configurationId)
        {
            CurveResolution = curveResolution;
        }
    }
}
