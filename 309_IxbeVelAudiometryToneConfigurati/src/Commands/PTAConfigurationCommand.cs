/*
 * Command carrying a PtaConfiguration, holding air- and bone-conduction frequency multipliers, for
 * a tone configuration within a transaction.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands
{
	[DataContract]
	public class PTAConfigurationCommand : ToneConfigurationCommand, IDomainCommand<ToneConfigurationId>
	{
        public PTAConfigurationCommand(TransactionId transactionId, ToneConfigurationId configurationId,
	        PtaConfiguration ptaConfiguration) : base(transactionId, configurationId)
		{
            PtaConfiguration = ptaConfiguration;
		}

        /// <summary>
        /// This payload has a public setter, so it can be replaced after construction.
        /// </summary>
        [DataMember]
        public PtaConfiguration PtaConfiguration { get; set; }
	}
}
