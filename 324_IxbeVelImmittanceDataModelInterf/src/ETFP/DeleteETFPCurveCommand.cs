/*
 * Command addressed to one ETFPId that also carries an integer test id; the transaction id and
 * ETFPId go to the base, and TestId stays on this class.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public class DeleteETFPCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
	{
		public DeleteETFPCurveCommand(
			TransactionId transactionId,
			ETFPId id, 
			int testId) : base(transactionId, id)
		{
			TestId = testId;
		}

		public int TestId { get; private set; }
	}
}
