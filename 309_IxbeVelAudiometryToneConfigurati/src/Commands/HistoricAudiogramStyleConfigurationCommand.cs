/*
 * Command carrying the historic audiogram line styles for a tone configuration within a
 * transaction.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class HistoricAudiogramStyleConfigurationCommand : ToneConfigurationCommand,
        IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public HistoricAudiogramColors HistoricAudiogramColors { get; private set; }

        public HistoricAudiogramStyleConfigurationCommand(TransactionId transactionId,
            ToneConfigurationId configurationId, HistoricAudiogramColors historicAudiogram)
            : base(transactionId, configurationId)
        {
            // The list is stored by reference, so later changes to the caller's list show in the
            // command. HistoricAudiogramColors.Clone yields a separate list when that matters.
            HistoricAudiogramColors = historicAudiogram;
        }
    }
}
