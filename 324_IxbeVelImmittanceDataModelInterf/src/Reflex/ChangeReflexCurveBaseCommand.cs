/*
 * Base for reflex-curve commands that name a test id and a reflex type along with the target
 * ReflexId and the transaction.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class ChangeReflexCurveBaseCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        /// <summary>
        /// Internal, so only types in this assembly can construct this command or derive from it.
        /// </summary>
        internal ChangeReflexCurveBaseCommand(TransactionId transactionId, ReflexId reflexId, int testId, ReflexType reflexType)
            : base(transactionId, reflexId)
        {
            this.TestId = testId;
            this.ReflexType = reflexType;
        }

        public int TestId { get; private set; }

        public ReflexType ReflexType { get; private set; }
    }
}
