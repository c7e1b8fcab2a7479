/*
 * Requests a new curve resolution for the speech mapping configuration, with the transaction and
 * aggregate ids kept by RemBaseCommand.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]
    public class CurveResolutionCommand : RemBaseCommand<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Non-nullable, unlike the value in CurveResolutionUpdatedEvent; the private setter means
        /// only the constructor sets it in code.
        /// </summary>
        [DataMember] public CompressionRatioResolution CurveResolution { get; private set; }
        #region Constructor

        public CurveResolutionCommand(
            TransactionId transactionId, 
            SpeechMappingConfigurationId configurationId, 
            CompressionRatioResolution curveResolution)
            : base(transactionId, configurationId)
        {
            CurveResolution = curveResolution;
        }

        #endregion
    }
}
