/*
 * Command marking a tymp curve complete, with a high-speed warning flag that defaults to false.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class CompleteTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public CompleteTympCurveCommand(TransactionId transactionId, TympId tympId, bool highSpeedWarning = false) : base(transactionId, tympId)
        {
            HighSpeedWarning = highSpeedWarning;
        }
        public bool HighSpeedWarning { get; private set; }
    }
}
