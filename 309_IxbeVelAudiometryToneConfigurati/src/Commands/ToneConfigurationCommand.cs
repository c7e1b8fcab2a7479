/*
 * Abstract base shared by the tone configuration command classes. It stores the target
 * configuration id as AggregateId and the transaction id, and serializes both as data members.
 */
using System.Windows;
using IxbeVel.Audiometry.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public abstract class ToneConfigurationCommand
    {
        [DataMember]
        public ToneConfigurationId AggregateId { get; private set; }

        [DataMember]
        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// The constructor is protected, so only derived commands call it. The configurationId
        /// parameter becomes AggregateId.
        /// </summary>
        protected ToneConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
        }
    }
}
