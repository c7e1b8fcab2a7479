/*
 * Command carrying a PediatricConfiguration, which holds the nullable 6 kHz flag, for a tone
 * configuration within a transaction.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
    [DataContract]
    public class PediatricConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
    {
        /// <summary>
        /// The public setter lets the payload be replaced after construction. The referenced object
        /// is itself mutable.
        /// </summary>
        [DataMember]
        public PediatricConfiguration PediatricConfiguration { get; set; }

        public PediatricConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId,
            PediatricConfiguration pediatricConfiguration)
            : base(transactionId, configurationId)
        {
            PediatricConfiguration = pediatricConfiguration;
        }
    }
}
