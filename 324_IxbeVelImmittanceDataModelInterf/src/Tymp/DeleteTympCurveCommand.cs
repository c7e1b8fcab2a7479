/*
 * Command to delete tymp curve data. It carries the test id, the ear and a flag for deleting all
 * curves, and TympCurveDeletedEvent mirrors these three values.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class DeleteTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public DeleteTympCurveCommand(TransactionId transactionId, 
                                      TympId tympId, 
                                      int testId, 
                                      bool deleteAllCurves,
                                      Ear ear) : base(transactionId, tympId)
        {
            TestId = testId;
            DeleteAllCurves = deleteAllCurves;
            Ear = ear;
        }

        public int TestId { get; private set; }

        public bool DeleteAllCurves { get; private set; }

        public Ear Ear { get; private set; }
    }
}
