/*
 * Records that curve visibility changed, holding the aggregate id and separate maps for the left
 * and right sides; it has no transaction id, and its values are set by the constructor.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Events {

    [DataContract]
    public class TeCurveVisibilityChangedEvent : IEvent<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TeCurveVisibility CurveVisibilityLeft { get; private set; }
        [DataMember]
        public TeCurveVisibility CurveVisibilityRight { get; private set; }


        /// <summary>
        /// Arguments follow the same left-then-right order as the matching command.
        /// </summary>
        public TeCurveVisibilityChangedEvent(TeConfigurationId configurationId, TeCurveVisibility curveVisibilityLeft, TeCurveVisibility curveVisibilityRight) {
            AggregateId = configurationId;
            CurveVisibilityLeft = curveVisibilityLeft;
            CurveVisibilityRight = curveVisibilityRight;
        } // constructor

    } // TeCurveVisibilityChangedEvent

} // namespace
