/*
 * Command starting a new tymp curve. It carries the base test data, the probe tone frequency,
 * sweep speed and direction, a tymp type calculation flag and a sequence flag.
 * TympCurveInitializedEvent holds the same six values in serializable form.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class InitializeTympCurveCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        /// <summary>
        /// isSequence defaults to false; every other value must be supplied.
        /// </summary>
        public InitializeTympCurveCommand(
            TransactionId transactionId,
            TympId tympId,
            TestBaseData basedata,
            int probeToneFrequency,
            TympSweepSpeed sweepSpeed,
            SweepDirection sweepDirection,
            bool tympTypeCalculationEnabled,
            bool isSequence = false) : base(transactionId, tympId)
        {
            BaseData = basedata;
            ProbeToneFrequency = probeToneFrequency;
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            IsSequence = isSequence;
            TympTypeCalculationEnabled = tympTypeCalculationEnabled;
        }

        public TestBaseData BaseData { get; private set; }
        public int ProbeToneFrequency { get; private set; }
        public TympSweepSpeed SweepSpeed { get; private set; }
        public SweepDirection SweepDirection { get; private set; }
        public bool TympTypeCalculationEnabled { get; private set; }
        public bool IsSequence { get; private set; }
    }
}
