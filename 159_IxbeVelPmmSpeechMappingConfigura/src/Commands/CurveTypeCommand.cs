/*
 * Requests a new CurveType for the speech mapping configuration; the serializable command pairs
 * the value with the transaction and aggregate ids from RemBaseCommand.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]
    public class CurveTypeCommand : RemBaseCommand<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Private setter, so it is fixed at construction; unlike the value in
        /// CurveTypeUpdatedEvent, it cannot be null.
        /// </summary>
        [DataMember] public CurveType CurveType { get; private set; }
        #region Constructor

        public CurveTypeCommand(
            TransactionId transactionId,
            SpeechMappingConfigurationId configurationId,
            CurveType curveType)
            : base(transactionId, configurationId)
        {
            this.CurveType = curveType;
        }

        #endregion
    }
}
