/*
 * Command sent to a measurement handler to stop the ETFP pump; it only passes the transaction and
 * handler ids on to the base.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public class ETFPStopPumpCommand: IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        public ETFPStopPumpCommand(TransactionId transactionId, MeasurementHandlerId aggregateId): base (transactionId, aggregateId)
        {

        }
    }
}
