/*
 * Event carrying updated air- and bone-conduction frequency multiplier sequences, AC and BC, for a
 * tone configuration, serialized together with the configuration id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event
{
    [DataContract]
    public class PtaConfigurationDataUpdatedEvent : IEvent<ToneConfigurationId>
    {
        [DataMember]
        public ToneConfigurationId AggregateId { get; private set; }

        [DataMember]
        public IEnumerable<FrequencyMultiplier> AC { get; set; }
        [DataMember]
        public IEnumerable<FrequencyMultiplier> BC { get; set; }

        public PtaConfigurationDataUpdatedEvent(ToneConfigurationId ptaConfigurationId,
            IEnumerable<FrequencyMultiplier> airConduction, IEnumerable<FrequencyMultiplier> boneConduction)
        {
            // AC and BC keep the sequences passed in without copying. A lazily built sequence is
            // evaluated only when a reader enumerates it, and later changes to a source list show
            // through.
            AggregateId = ptaConfigurationId;
            AC = airConduction;
            BC = boneConduction;

        }
    }
}
