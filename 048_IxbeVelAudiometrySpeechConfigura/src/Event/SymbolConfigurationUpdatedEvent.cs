/*
 * Records that the speech symbol definitions of a configuration changed and where the new
 * definitions came from. The two-argument constructor forwards to the three-argument one with
 * SymbolSource.FileSystem, so callers that name no source get FileSystem.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event
{
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    [DataContract]
    public class SymbolConfigurationUpdatedEvent : IEvent<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public SpeechSymbolDefinitions SpeechSymbolsDefinitions { get; private set; }

        [DataMember]
        public SymbolSource SymbolSource { get; private set; }

        public SymbolConfigurationUpdatedEvent(SpeechConfigurationId speechConfigurationId, SpeechSymbolDefinitions speechSymbolDefinitions)
            : this(speechConfigurationId, speechSymbolDefinitions, SymbolSource.FileSystem)
        {
        }

        public SymbolConfigurationUpdatedEvent(SpeechConfigurationId speechConfigurationId, SpeechSymbolDefinitions speechSymbolDefinitions, SymbolSource symbolSource)
        {
            AggregateId = speechConfigurationId;
            SpeechSymbolsDefinitions = speechSymbolDefinitions;
            SymbolSource = symbolSource;
        }

        /// <summary>
        /// Leaves every property at its default: a null id and null definitions, and
        /// SymbolSource.FileSystem because that member has value 0.
        /// </summary>
        public SymbolConfigurationUpdatedEvent()
        {

        }
    }
}
