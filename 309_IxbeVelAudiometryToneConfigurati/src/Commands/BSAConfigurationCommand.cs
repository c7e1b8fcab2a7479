/*
 * Command carrying a BSAConfiguration for a tone configuration within a transaction, with the base
 * class holding both ids.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class BSAConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public BSAConfiguration Configuration { get; private set; }

        public BSAConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId, BSAConfiguration configuration)
            : base(transactionId, configurationId)
        {
            // Stores the reference as given. BSAConfiguration's properties are get-only, so its
            // values cannot change afterwards.
            Configuration = configuration;
        }
    }
}
