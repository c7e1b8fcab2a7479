/*
 * Command carrying a MaskingTableConfiguration, with its two nullable masking-table visibility
 * flags, for a tone configuration within a transaction. The base constructor stores the
 * transaction and configuration ids.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class MaskingTableConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public MaskingTableConfiguration Configuration { get; private set; }

        public MaskingTableConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId,
            MaskingTableConfiguration configuration)
            : base(transactionId, configurationId)
        {
            Configuration = configuration;
        }
    }
}
