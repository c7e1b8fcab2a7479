/*
 * Command that gives one reflex curve, named by ReflexId, test id and reflex type, a
 * ThresholdStatus; that status is the only field beyond the base.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public sealed class ReflexCurveSetThresholdCommand: ChangeReflexCurveBaseCommand
	{
		public ReflexCurveSetThresholdCommand(
			TransactionId transId,
			ReflexId id,
			int testId,
			ReflexType reflexType,
			ThresholdStatus thresholdStatus):base(transId, id, testId, reflexType)
		{
			ThresholdStatus = thresholdStatus;
		}

        public ThresholdStatus ThresholdStatus
        {
            get;
            private set;
        }
    }
}
