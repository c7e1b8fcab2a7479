/*
 * Carries a requested frequency weighting for the free-style configuration as a serializable data
 * contract. The value is set once, in the constructor.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Commands
{
	using System.Runtime.Serialization;
	using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	[DataContract]
	public class FrequencyWeightingUpdatedCommand : RemBaseCommand<FreeStyleConfigurationId>
	{
		/// <summary>
		/// Non-nullable, unlike the event's value, so each command names a weighting. Aliases such
		/// as Off and None are the same value.
		/// </summary>
		[DataMember]
		public FrequencyWeighting FrequencyWeighting { get; private set; }

		public FrequencyWeightingUpdatedCommand(TransactionId transactionId, FreeStyleConfigurationId aggregateId, FrequencyWeighting freqWeighting) : base(transactionId, aggregateId)
		{
			this.FrequencyWeighting = freqWeighting;
		}
	}
}
