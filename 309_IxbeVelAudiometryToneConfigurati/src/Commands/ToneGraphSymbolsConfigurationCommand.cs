/*
 * Command carrying a tone symbol definition, an ordered list of condition and appearance pairs,
 * for a tone configuration within a transaction.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class ToneGraphSymbolsConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        /// <summary>
        /// The value is a list of pairs, so it may hold the same condition more than once.
        /// </summary>
        [DataMember]
        public ToneSymbolDefinition SymbolDictionary { get; private set; }

        public ToneGraphSymbolsConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId,
        ToneSymbolDefinition toneSymbols)
        : base(transactionId, configurationId)
        {
            SymbolDictionary = toneSymbols;
        }
    }
}
