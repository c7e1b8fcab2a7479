/*
 * Records that the symbol definition of the ABLB configuration aggregate was updated, carrying the
 * aggregate id and the new definition.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface.Events
{
    [DataContract]
    public class AblbSymbolConfigurationUpdatedEvent : IEvent<AblbConfigurationId>
    {
        [DataMember]
        public AblbConfigurationId AggregateId { get; private set; }

        [DataMember]
        public AblbSymbolDefinition SymbolDictionary { get; private set; }

        /// <summary>
        /// Both arguments are kept unchecked, and the definition list stays shared with whoever
        /// passed it.
        /// </summary>
        public AblbSymbolConfigurationUpdatedEvent(AblbConfigurationId id, AblbSymbolDefinition defintion)
        {
            AggregateId = id;
            SymbolDictionary = defintion;
        }

    }
}
