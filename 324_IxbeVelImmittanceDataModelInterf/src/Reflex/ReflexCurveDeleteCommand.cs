/*
 * Command that names one reflex curve by ReflexId, test id and reflex type, passes all of them to
 * ChangeReflexCurveBaseCommand and adds nothing.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public sealed class ReflexCurveDeleteCommand: ChangeReflexCurveBaseCommand
	{
		public ReflexCurveDeleteCommand(
			TransactionId transId,
			ReflexId id,
			int testId,
			ReflexType reflexType):base(transId, id, testId, reflexType)
		{
		}
	}
}
