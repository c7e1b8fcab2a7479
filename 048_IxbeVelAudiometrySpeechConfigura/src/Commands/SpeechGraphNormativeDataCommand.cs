/*
 * Requests an update of the graph settings of a speech configuration: whether graph axes show
 * normalized values and which two normative data sets are drawn as curves.
 * SpeechGraphNormativeDataUpdatedEvent carries the same three values.
 */
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands
{
    [DataContract]
    public class SpeechGraphNormativeDataCommand : IDomainCommand<SpeechConfigurationId>
    {
        public SpeechGraphNormativeDataCommand(TransactionId transactionId,
                                               SpeechConfigurationId configurationId,
                                               bool? showNormalizedGraphAxis,
                                               SpeechNormativeData normDataCurve1,
                                               SpeechNormativeData normDataCurve2)
        {
            AggregateId = configurationId;
            TransactionId = transactionId;

            // ShowNormalizedGraphAxis is nullable and null is stored as passed. Unlike the other
            // properties it has a public setter, so it can still be changed after construction.
            ShowNormalizedGraphAxis = showNormalizedGraphAxis;
            // Either curve may be null, since no check is made here.
            NormDataCurve1 = normDataCurve1;
            NormDataCurve2 = normDataCurve2;
        }

        [DataMember]
        public TransactionId TransactionId { get; private set; }

        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Gets or sets whether or not to display normalized values on graph axes for this configuration.
        /// </summary>
        [DataMember]
        public bool? ShowNormalizedGraphAxis { get; set; }

        [DataMember]
        public SpeechNormativeData NormDataCurve1 { get; private set; }

        [DataMember]
        public SpeechNormativeData NormDataCurve2 { get; private set; }
    }
}
