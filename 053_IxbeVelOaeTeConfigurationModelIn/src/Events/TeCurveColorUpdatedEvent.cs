/*
 * Records that the curve colors of the Te configuration were updated, holding the aggregate id and
 * the new colors; unlike the matching command it carries no transaction id.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Events {

    [DataContract]
    public class TeCurveColorUpdatedEvent : IEvent<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TeCurveColors CurveColors { get; private set; }


        public TeCurveColorUpdatedEvent(TeConfigurationId configurationId, TeCurveColors curveColors) {
            AggregateId = configurationId;
            CurveColors = curveColors;
        } // constructor


    } // TeCurveColorUpdatedEvent

} // namespace
