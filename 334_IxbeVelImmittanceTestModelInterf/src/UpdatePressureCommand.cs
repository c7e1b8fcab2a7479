/*
 * Command to the measurement handler carrying a pressure value and an Update flag.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class UpdatePressureCommand : IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        /// <summary>
        /// update defaults to true when omitted, and the pressure is stored as a double without
        /// range checks.
        /// </summary>
        public UpdatePressureCommand(TransactionId transactionId, MeasurementHandlerId aggregateId, double pressure, bool update = true)
            : base(transactionId, aggregateId)
        {
            Pressure = pressure;
            Update = update;
        }

        public double Pressure { get; private set; }
        public bool Update { get; private set; }
    }
}
