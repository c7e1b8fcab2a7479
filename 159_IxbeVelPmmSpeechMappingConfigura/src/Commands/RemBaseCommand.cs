/*
 * Shared serializable base for the configuration commands: it implements IDomainCommand<T> by
 * storing the transaction id and the id of the target aggregate, with T limited to AggregateId
 * types.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]
    public abstract class RemBaseCommand<T> : IDomainCommand<T>
        where T : AggregateId
    {
        [DataMember] public TransactionId TransactionId { get; protected set; }

        [DataMember] public T AggregateId { get; protected set; }

        #region Constructor

        /// <summary>
        /// Stores both arguments as given, with no null check.
        /// </summary>
        protected RemBaseCommand(TransactionId transactionId, T aggregateId)
        {
            this.TransactionId = transactionId;
            AggregateId = aggregateId;
        }

        #endregion
    }
}
