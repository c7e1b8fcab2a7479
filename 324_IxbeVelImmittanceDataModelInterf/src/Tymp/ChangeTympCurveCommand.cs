/*
 * Command carrying user edits to the tymp curve with the given testId. The edits are an optional
 * TPP value with a flag saying the user updated it, an optional tymp type, and a change-ear flag.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class ChangeTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId> {
        /// <summary>
        /// Given only the ids and testId, the command carries no TPP or type value and both flags
        /// are false.
        /// </summary>
        public ChangeTympCurveCommand(TransactionId transactionId,
            TympId tympId,
            int testId,
            double? tppModifiedByUser = null,
            bool hasTppBeenUpdatedByUser = false,
            TympType? tympType = null,
            bool changeEar = false)
            : base(transactionId, tympId)
        {
            TestId = testId;
            TppModifiedByUser = tppModifiedByUser;
            HasTppBeenUpdatedByUser = hasTppBeenUpdatedByUser;
            ChangeEar = changeEar;
            TympType = tympType;
        }

        public int TestId { get; private set; }
        public TympType? TympType { get; private set; }
        public bool ChangeEar { get; private set; }
        public double? TppModifiedByUser { get; private set; }
        public bool HasTppBeenUpdatedByUser { get; private set; }
    }
}
