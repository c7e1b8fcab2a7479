/*
 * Command with no payload of its own, only a transaction id and the ReflexId passed to its base.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public class ReflexUpdateGroupIdCommand: IxbeVel.Immittance.Interface.CommandBase<ReflexId>
	{
		public ReflexUpdateGroupIdCommand(
			TransactionId transactionId, 
			ReflexId reflexId):base(transactionId, reflexId)
		{
		}
	}
}
