/*
 * Event raised on an aggregate when a tympanometry curve starts. It records the test base data and
 * the sweep setup: probe tone frequency, sweep speed and direction, and whether tymp type
 * calculation is enabled.
 */
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public sealed class TympCurveInitiatedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// Only id reaches the base event; all other values are stored unchanged, without
        /// validation.
        /// </summary>
        public TympCurveInitiatedEvent(AggregateId id, TestBaseData basedata, int probeToneFrequency, TympSweepSpeed sweepSpeed, SweepDirection sweepDirection, bool tympTypeCalculationEnabled) : base(id)
        {
            BaseData = basedata;
            ProbeToneFrequency = probeToneFrequency;
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            TympTypeCalculationEnabled = tympTypeCalculationEnabled;
        }

        public TestBaseData BaseData { get; private set; }
        public int ProbeToneFrequency { get; private set; }
        public TympSweepSpeed SweepSpeed { get; private set; }
        public SweepDirection SweepDirection { get; private set; }
        public bool TympTypeCalculationEnabled { get; private set; }
    }
}
