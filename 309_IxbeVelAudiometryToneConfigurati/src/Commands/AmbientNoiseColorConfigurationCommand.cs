/*
 * Command carrying an AmbientNoiseConfiguration for the tone configuration named by the inherited
 * AggregateId, within the given transaction. The base constructor stores both ids.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class AmbientNoiseColorConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public AmbientNoiseConfiguration Configuration { get; private set; }

        public AmbientNoiseColorConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId,
            AmbientNoiseConfiguration configuration)
            : base(transactionId, configurationId)
        {
            // The configuration reference is stored as given, without cloning.
            Configuration = configuration;
        }
    }
}
