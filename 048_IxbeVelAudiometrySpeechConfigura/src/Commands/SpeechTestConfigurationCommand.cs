/*
 * Requests replacement of the speech test list of a configuration. The list is carried as a
 * SpeechTestConfiguration in the property named SpeechLegends.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands
{
    using System.Runtime.Serialization;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    [DataContract]
    public class SpeechTestConfigurationCommand : IDomainCommand<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public TransactionId TransactionId { get; private set; }

        [DataMember]
        public SpeechTestConfiguration SpeechLegends { get; private set; }

        /// <summary>
        /// Stores all values as given with no null checks; afterwards they change only through
        /// deserialization.
        /// </summary>
        public SpeechTestConfigurationCommand(TransactionId transactionId, SpeechConfigurationId configurationId, SpeechTestConfiguration speechLegends)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
            SpeechLegends = speechLegends;
        }
    }
}
