/*
 * Carries a request to switch broadband correction on or off for the speech mapping configuration.
 * RemBaseCommand supplies the transaction id and the configuration's aggregate id, and the
 * DataContract attributes make the command serializable.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]

    public class BroadbandCorrectionCommand : RemBaseCommand<SpeechMappingConfigurationId>
    {
        [DataMember] public bool BroadbandCorrection { get; set; }
        #region Constructor

        public BroadbandCorrectionCommand(
            TransactionId transactionId,
            SpeechMappingConfigurationId configurationId,
            bool broadbandCorrection)
            : base(transactionId, configurationId)
        {
            BroadbandCorrection = broadbandCorrection;
        }

        #endregion
    }
}
