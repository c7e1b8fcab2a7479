/*
 * Requests a new Scale for the speech mapping configuration, carried as a serializable command
 * with the transaction and aggregate ids from RemBaseCommand.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands
{
    [DataContract]
    public class ScaleConfigurationCommand : RemBaseCommand<SpeechMappingConfigurationId>
    {
        /// <summary>
        /// Public setter and non-nullable, while ScaleConfigurationUpdatedEvent holds a nullable
        /// Scale.
        /// </summary>
        [DataMember]
        public Scale Scale { get; set; }

        #region Constructor

        public ScaleConfigurationCommand(
            TransactionId transactionId,
            SpeechMappingConfigurationId configurationId,
            Scale scale)
            : base(transactionId, configurationId)
        {
            Scale = scale;
        }

        #endregion
    }
}
