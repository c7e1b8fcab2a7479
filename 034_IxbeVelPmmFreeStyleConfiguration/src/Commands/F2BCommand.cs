/*
 * Carries a request to set F2B on the free-style configuration aggregate as a serializable data
 * contract.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Commands
{
	using System.Runtime.Serialization;
	using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	[DataContract]
	public class F2BCommand : RemBaseCommand<FreeStyleConfigurationId>
	{
		/// <summary>
		/// Unlike the event's value, this is non-nullable, so each command holds an explicit true
		/// or false.
		/// </summary>
		[DataMember]
		public bool F2B { get; private set; }

		public F2BCommand(TransactionId transactionId, FreeStyleConfigurationId aggregateId, bool f2B) : base(transactionId, aggregateId)
		{
			this.F2B = f2B;
		}
	}
}
