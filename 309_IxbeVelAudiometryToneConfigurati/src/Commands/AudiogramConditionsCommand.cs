/*
 * Command carrying new AudiogramConditions for the tone configuration identified by the inherited
 * AggregateId, under the given transaction id. The payload is a data member with a private setter,
 * so only the constructor sets it.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class AudiogramConditionsCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public AudiogramConditions AudiogramConditions { get; private set; }

        public AudiogramConditionsCommand(TransactionId transactionId, ToneConfigurationId configurationId,
           AudiogramConditions conditions) : base(transactionId, configurationId)
        {
            AudiogramConditions = conditions;
        }
    }
}
