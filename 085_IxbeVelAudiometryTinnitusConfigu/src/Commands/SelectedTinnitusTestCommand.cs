/*
 * Carries a request to set the selected tinnitus test timestamp on one tinnitus configuration
 * aggregate, tagged with a transaction id. Data-contract attributes make it serializable, and only
 * the constructor assigns its values.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Commands
{
    [DataContract]
    public class SelectedTinnitusTestCommand : IDomainCommand<TinnitusConfigurationId>
    {
        [DataMember]
        public TinnitusConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TransactionId TransactionId { get; private set; }
        [DataMember]
        public DateTime? SelectedTinnitusTestTimeStamp { get; private set; }

        /// <summary>
        /// Arguments are stored unchecked, so a null timestamp passes through as given.
        /// </summary>
        public SelectedTinnitusTestCommand(TransactionId transactionId, TinnitusConfigurationId configurationId, DateTime? selectedTinnitusTestTimeStamp)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
            SelectedTinnitusTestTimeStamp = selectedTinnitusTestTimeStamp;
        }
    }
}
