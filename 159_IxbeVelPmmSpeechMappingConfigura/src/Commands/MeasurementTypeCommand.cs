/*
 * Requests a new MeasurementType for the speech mapping configuration, sent as a serializable
 * command holding the transaction and aggregate ids from RemBaseCommand.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]
    public class MeasurementTypeCommand : RemBaseCommand<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Public setter, so callers may change it after construction; non-nullable, unlike the
        /// value in MeasurementTypeUpdatedEvent.
        /// </summary>
        [DataMember] public MeasurementType MeasurementType { get; set; }
        #region Constructor

        public MeasurementTypeCommand(
            TransactionId transactionId,
            SpeechMappingConfigurationId configurationId,
            MeasurementType measurementType)
            : base(transactionId, configurationId)
        {
            this.MeasurementType = measurementType;
        }

        #endregion
    }
}
