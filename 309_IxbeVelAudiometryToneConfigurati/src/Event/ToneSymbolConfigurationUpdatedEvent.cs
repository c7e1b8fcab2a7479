/*
 * Event announcing a new tone symbol definition for a configuration. It also records the
 * SymbolSource the symbols came from.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event
{
    [DataContract]
    public class ToneSymbolConfigurationUpdatedEvent : IEvent<ToneConfigurationId>
    {
        [DataMember]
        public ToneConfigurationId AggregateId { get; private set; }
        [DataMember]
        public ToneSymbolDefinition SymbolDictionary { get; private set; }
        [DataMember]
        public SymbolSource SymbolSource { get; private set; }

        /// <summary>
        /// Without an explicit source, this constructor records SymbolSource.FileSystem.
        /// </summary>
        public ToneSymbolConfigurationUpdatedEvent(ToneConfigurationId configurationId,
            ToneSymbolDefinition symbolDictionary) : this(configurationId, symbolDictionary, SymbolSource.FileSystem)
        {
        }

        public ToneSymbolConfigurationUpdatedEvent(ToneConfigurationId configurationId,
            ToneSymbolDefinition symbolDictionary, SymbolSource source)
        {
            AggregateId = configurationId;
            SymbolDictionary = symbolDictionary;
            SymbolSource = source;
        }

        /// <summary>
        /// Leaves every property at its default: a null id and definition, and the enum's default
        /// source.
        /// </summary>
        public ToneSymbolConfigurationUpdatedEvent()
        {
        }
    }
}
