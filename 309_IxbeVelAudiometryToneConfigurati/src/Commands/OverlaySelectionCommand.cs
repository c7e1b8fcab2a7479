/*
 * Command carrying five overlay visibility flags for a tone configuration within a transaction.
 * Unlike OverlayConfiguration, whose four flags are nullable and get-only, these flags are plain
 * booleans with public setters, and they include an unusable-area flag.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class OverlaySelectionCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        [DataMember]
        public bool SpeechBananaVisibility { get; set; }
        [DataMember]
        public bool PicturesVisibility { get; set; }
        [DataMember]
        public bool SeverityVisibility { get; set; }
        [DataMember]
        public bool SpeechLettersVisibility { get; set; }
        [DataMember]
        public bool UnusableAreaVisibility { get; set; }

        /// <summary>
        /// The flags follow the parameter order: speech banana, pictures, severity, speech letters,
        /// unusable area. Swapping two booleans still compiles, so named arguments guard the order.
        /// </summary>
        public OverlaySelectionCommand(TransactionId transactionId, ToneConfigurationId configurationId,
            bool speechBananaVisibility, bool picturesVisibility, bool severityVisibility,
            bool speechLettersVisibility, bool unusableAreaVisibility)
            : base(transactionId, configurationId)
        {
            SpeechBananaVisibility = speechBananaVisibility;
            PicturesVisibility = picturesVisibility;
            SeverityVisibility = severityVisibility;
            SpeechLettersVisibility = speechLettersVisibility;
            UnusableAreaVisibility = unusableAreaVisibility;
        }
    }
}
