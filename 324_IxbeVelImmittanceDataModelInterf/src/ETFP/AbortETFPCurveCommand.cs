/*
 * Command carrying nothing but a transaction id and the target ETFPId, both handed to its base, so
 * the type itself is the whole message.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public class AbortETFPCurveCommand: IxbeVel.Immittance.Interface.CommandBase<ETFPId>
	{
		public AbortETFPCurveCommand(
			TransactionId transactionId,
		    ETFPId id) : base(transactionId, id)
		{
		}
	}
}
