/*
 * Command carrying the selected audiograms, as a sequence of integers, for a tone configuration
 * within a transaction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class AudiogramSelectionCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public IEnumerable<int> SelectedAudiograms { get; private set; }

        public AudiogramSelectionCommand(TransactionId transactionId, ToneConfigurationId configurationId,
            IEnumerable<int> selectedAudiograms) : base(transactionId, configurationId)
        {
            // The sequence is stored without copying or checking, so null, empty or duplicate
            // values pass through unchanged.
            SelectedAudiograms = selectedAudiograms;
        }
    }
}
