/*
 * Command carrying a masking ear placement for a tone configuration within a transaction. The
 * value is non-nullable here, unlike the nullable placement in ToneConfigurationDataUpdatedEvent.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class MaskingEarPlacementCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        /// <summary>
        /// The aggregateId parameter becomes the inherited AggregateId.
        /// </summary>
        public MaskingEarPlacementCommand(TransactionId transactionId, ToneConfigurationId aggregateId,
            MaskingEarPlacement maskingEarPlacement) : base(transactionId, aggregateId)
        {
            MaskingEarPlacement = maskingEarPlacement;
        }

        [DataMember]
        public MaskingEarPlacement MaskingEarPlacement { get; private set; }
    }
}
