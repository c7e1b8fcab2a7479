/*
 * A command that carries only a transaction id and an ETFP aggregate id, with no data of its own.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class SwapEarETFPCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
    {
        public SwapEarETFPCurveCommand(TransactionId transactionId, ETFPId id)
            : base(transactionId, id)
        { }
    }
}
