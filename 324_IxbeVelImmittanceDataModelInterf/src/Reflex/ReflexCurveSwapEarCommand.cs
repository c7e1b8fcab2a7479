/*
 * Command naming one reflex curve by ReflexId, test id and reflex type and carrying nothing more;
 * all of these values go to ChangeReflexCurveBaseCommand.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public sealed class ReflexCurveSwapEarCommand: ChangeReflexCurveBaseCommand
	{
		public ReflexCurveSwapEarCommand(
            TransactionId transId,
            ReflexId id,
            int testId,
            ReflexType reflexType)
			:base(transId, id, testId, reflexType)
		{
		}
	}
}
