/*
 * Event holding a snapshot of the tone configuration's display settings under the configuration
 * id: overlay, ambient noise, BSA, masking table, masking ear placement, historic audiogram
 * styles, selected audiograms and audiogram conditions. Every property has a private setter and is
 * filled once by the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event
{
    [DataContract]
    public class ToneConfigurationDataUpdatedEvent : IEvent<ToneConfigurationId>
    {
        [DataMember]
        public ToneConfigurationId AggregateId { get; private set; }

        [DataMember]
        public OverlayConfiguration Overlay { get; private set; }
        [DataMember]
        public AmbientNoiseConfiguration AmbientNoiseConfiguration { get; private set; }
        [DataMember]
        public BSAConfiguration BsaConfiguration { get; private set; }
        [DataMember]
        public MaskingTableConfiguration MaskingTableConfiguration { get; private set; }
        /// <summary>
        /// Nullable here, unlike the value in MaskingEarPlacementCommand, so a snapshot may carry
        /// no placement.
        /// </summary>
        [DataMember]
        public MaskingEarPlacement? MaskingEarPlacement { get; private set; }
        [DataMember]
        public HistoricAudiogramColors HistoricAudiogramColors { get; private set; }
        [DataMember]
        public IEnumerable<int> SelectedAudiograms { get; private set; }
        [DataMember]
        public AudiogramConditions AudiogramConditions { get; private set; }

        /// <summary>
        /// maskingEarPlacement is the last parameter even though its property is declared earlier.
        /// Positional callers must follow the parameter order, not the property order.
        /// </summary>
        public ToneConfigurationDataUpdatedEvent(ToneConfigurationId toneConfigurationId, OverlayConfiguration overlay,
            AmbientNoiseConfiguration ambientNoiseConfiguration, BSAConfiguration bsaConfiguration,
            MaskingTableConfiguration maskingTableConfiguration, HistoricAudiogramColors historicAudiogramColors,
            IEnumerable<int> selectedAudiograms, AudiogramConditions audiogramConditions, MaskingEarPlacement? maskingEarPlacement)
        {
            // References are stored as passed, so the event shares its configuration objects and
            // audiogram sequence with the caller.
            AggregateId = toneConfigurationId;
            Overlay = overlay;
            AmbientNoiseConfiguration = ambientNoiseConfiguration;
            BsaConfiguration = bsaConfiguration;
            MaskingTableConfiguration = maskingTableConfiguration;
            MaskingEarPlacement = maskingEarPlacement;
            HistoricAudiogramColors = historicAudiogramColors;
            SelectedAudiograms = selectedAudiograms;
            AudiogramConditions = audiogramConditions;
        }
    }
}
