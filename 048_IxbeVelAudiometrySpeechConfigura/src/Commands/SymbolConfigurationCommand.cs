/*
 * Requests a new set of speech symbol definitions for a configuration. The list of
 * condition-to-appearance pairs is passed through unchanged in SpeechSymbols.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands
{
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    [DataContract]
    public class SymbolConfigurationCommand : IDomainCommand<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public TransactionId TransactionId { get; private set; }

        [DataMember]
        public SpeechSymbolDefinitions SpeechSymbols { get; private set; }

        /// <summary>
        /// The definitions list is a reference type and is kept by reference, so later changes to
        /// the passed list show through this command.
        /// </summary>
        public SymbolConfigurationCommand(TransactionId transactionId, SpeechConfigurationId configurationId, SpeechSymbolDefinitions speechSymbols)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
            SpeechSymbols = speechSymbols;
        }
    }
}
