/*
 * Defines a command addressed to a ReorConfigurationId aggregate, tagged with a TransactionId. It
 * is a data contract, so both identifiers travel as serialized data members.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Pmm.ReorConfigurationModel.Interface.Commands
{
    [DataContract]
    public class ReorConfigurationCommand : IDomainCommand<ReorConfigurationId>, IDomainCommand
    {
        [DataMember]
        public ReorConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// The private setters still let the data contract serializer fill these values on
        /// deserialization.
        /// </summary>
        [DataMember]
        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The transaction comes first and the aggregate second, the reverse of the property order
        /// above.
        /// </summary>
        public ReorConfigurationCommand( TransactionId transactionId, ReorConfigurationId aggregateId )
        {
            AggregateId = aggregateId;

            TransactionId = transactionId;
        }
    }
}
