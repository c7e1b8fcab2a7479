/*
 * Carries a request to replace the curve colors of the Te configuration, naming the target
 * aggregate and its transaction; every property is set once by the constructor and serialized
 * through the data contract.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Commands {

    [DataContract]
    public class TeCurveColorCommand : IDomainCommand<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TransactionId TransactionId { get; private set; }
        [DataMember]
        public TeCurveColors CurveColors { get; private set; }


        /// <summary>
        /// Keeps the given dictionary reference without cloning it.
        /// </summary>
        public TeCurveColorCommand(TeConfigurationId configurationId, TransactionId transactionId, TeCurveColors curveColors) {
            AggregateId = configurationId;
            TransactionId = transactionId;
            CurveColors = curveColors;
        } // constructor


    } // TeCurveColorCommand

} // namespace
