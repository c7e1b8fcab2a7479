/*
 * Carries a request to change the row sorting of the speech configuration aggregate, identified by
 * AggregateId and tagged with a TransactionId. All three values are DataContract members with
 * private setters, so they are set only by the constructor or by deserialization.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands
{
    using System.Runtime.Serialization;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    using Common;

    [DataContract]
    public class RowSortingCommand : IDomainCommand<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The requested row sorting, carried along when this command is
        /// serialized with DataContractSerializer.
        /// </summary>
        [DataMember]
        public RowSortingType Sorting { get; private set; }

        /// <summary>
        /// Takes the transaction first and the configuration id second, and stores the sorting
        /// value as given.
        /// </summary>
        public RowSortingCommand(TransactionId transactionId, SpeechConfigurationId configurationId, RowSortingType sorting)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
            Sorting = sorting;
        }
    }
}
