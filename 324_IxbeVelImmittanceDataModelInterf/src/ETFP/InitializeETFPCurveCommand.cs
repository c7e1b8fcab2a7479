/*
 * A command that carries, for one ETFP aggregate and transaction, the test's base data together
 * with sweep speed, sweep direction and the positive and negative pressure limits. All of them are
 * set only by the constructor. The four conditions match the arguments of
 * ETFPTest.AddMeasurementConditions, and TestBaseData is what one ETFPTest constructor applies.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class InitializeETFPCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
    {
        public TestBaseData BaseData { get; private set; }
        public int SweepSpeed { get; private set; }
        public SweepDirection SweepDirection { get; private set; }
        public double PositivePressure { get; private set; }
        public double NegativePressure { get; private set; }

        public InitializeETFPCurveCommand(TransactionId transactionId, ETFPId etfpId, TestBaseData basedata, int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure)
            : base(transactionId, etfpId) {
            BaseData = basedata;
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            PositivePressure = positivePressure;
            NegativePressure = negativePressure;
        }
    }
}
