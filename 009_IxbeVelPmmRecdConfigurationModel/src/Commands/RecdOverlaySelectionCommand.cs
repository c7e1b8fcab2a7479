/*
 * Carries a request to change the overlay settings of a configuration aggregate, tagged with the
 * transaction it belongs to and the aggregate it targets, and can be serialized as a data
 * contract.
 */
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdConfigurationModel.Interface.Commands
{
    [DataContract]
    public class RecdOverlaySelectionCommand : RemBaseCommand<RecdConfigurationId>
    {
        /// <summary>
        /// The private setter fixes the value after construction, but the data-contract serializer
        /// can still assign it when deserializing.
        /// </summary>
        [DataMember]
        public RecdOverlayConfiguration OverlayConfiguration { get; private set; }

        public RecdOverlaySelectionCommand(TransactionId transactionId, RecdConfigurationId recdConfigurationId, RecdOverlayConfiguration overlayConfiguration) : base(transactionId, recdConfigurationId)
        {
            TransactionId = transactionId;
            AggregateId = recdConfigurationId;
            OverlayConfiguration = overlayConfiguration;
        }
    }
}
