/*
 * Serializable event recording that a tymp curve was started. It holds the same base data, probe
 * tone frequency, sweep settings and flags as InitializeTympCurveCommand.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public sealed class TympCurveInitializedEvent : EventBase<TympId>
    {
        /// <summary>
        /// isSequence defaults to false. basedata is kept as passed, and TestBaseData's private
        /// setters stop it changing through this event.
        /// </summary>
        public TympCurveInitializedEvent(
            TympId id,
            TestBaseData basedata,
            int probeToneFrequency,
            TympSweepSpeed sweepSpeed,
            SweepDirection sweepDirection,
            bool tympTypeCalculationEnabled,
            bool isSequence = false) : base(id)
        {
            BaseData = basedata;
            ProbeToneFrequency = probeToneFrequency;
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            IsSequence = isSequence;
            TympTypeCalculationEnabled = tympTypeCalculationEnabled;
        }

        /// <summary>
        /// Leaves BaseData null and every other member at its default.
        /// </summary>
        [Obsolete]
        public TympCurveInitializedEvent()
        {
        }

        [DataMember]
        public TestBaseData BaseData { get; private set; }

        [DataMember]
        public int ProbeToneFrequency { get; private set; }

        [DataMember]
        public TympSweepSpeed SweepSpeed { get; private set; }

        [DataMember]
        public SweepDirection SweepDirection { get; private set; }
        [DataMember]
        public bool TympTypeCalculationEnabled { get; private set; }

        [DataMember]
        public bool IsSequence { get; private set; }
    }
}
