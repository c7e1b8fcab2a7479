/*
 * Carries a request to set the symbol definition of the ABLB configuration aggregate, tagged with
 * a transaction id, as serializable data members.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface.Commands
{
    [DataContract]
    public class AblbSymbolConfigurationCommand : IDomainCommand<AblbConfigurationId>
    { 
        [DataMember]
        public TransactionId TransactionId { get; private set; }

        [DataMember]
        public AblbConfigurationId AggregateId { get; private set; }

        [DataMember]
        public AblbSymbolDefinition SymbolDictionary { get; private set; }

        /// <summary>
        /// Stores the arguments as given, without checks or copying, so a null definition passes
        /// through and the command shares the caller's list.
        /// </summary>
        public AblbSymbolConfigurationCommand(TransactionId transactionId, AblbConfigurationId cfgId, AblbSymbolDefinition symbolDefintion)
        {
            TransactionId = transactionId;
            AggregateId = cfgId;
            SymbolDictionary = symbolDefintion;
        }
        

    }
}
