/*
 * Carries a request to set which curves are shown on the left and right sides, naming the target
 * aggregate and its transaction; the properties are set once by the constructor and serialized as
 * data members.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Commands {

    [DataContract]
    public class TeCurveVisibilityCommand : IDomainCommand<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TransactionId TransactionId { get; private set; }
        [DataMember]
        public TeCurveVisibility CurveVisibilityLeft { get; private set; }
        [DataMember]
        public TeCurveVisibility CurveVisibilityRight { get; private set; }


        /// <summary>
        /// Left precedes right, and both maps are stored as passed, not cloned.
        /// </summary>
        public TeCurveVisibilityCommand(TeConfigurationId configurationId, TransactionId transactionId, TeCurveVisibility curveVisibilityLeft, TeCurveVisibility curveVisibilityRight) {
            AggregateId = configurationId;
            TransactionId = transactionId;
            CurveVisibilityLeft = curveVisibilityLeft;
            CurveVisibilityRight = curveVisibilityRight;
        } // constructor


    } // TeCurveVisibilityCommand

} // namespace
