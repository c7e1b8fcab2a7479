/*
 * Event raised on the aggregate identified by id when an ETFP curve starts. It records the test
 * base data and the sweep setup: speed, direction, and the positive and negative pressure values.
 */
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public class ETFPCurveInitiatedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// Only id goes to the base event. The other arguments are stored unchanged, with no range
        /// checks on speed or pressures.
        /// </summary>
        public ETFPCurveInitiatedEvent(AggregateId id, TestBaseData basedata, int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure)
            : base(id)
        {
            BaseData = basedata;
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            PositivePressure = positivePressure;
            NegativePressure = negativePressure;
        }

        public TestBaseData BaseData { get; private set; }
        public int SweepSpeed { get; private set; }
        public SweepDirection SweepDirection { get; private set; }
        public double PositivePressure { get; private set; }
        public double NegativePressure { get; private set; }
    }
}
