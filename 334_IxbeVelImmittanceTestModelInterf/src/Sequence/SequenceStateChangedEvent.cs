/*
 * Immutable notification carrying the new SequenceStateEnum value of a measurement sequence, fixed
 * at construction.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.Sequence
{
    public sealed class SequenceStateChangedEvent
    {
        public SequenceStateChangedEvent(SequenceStateEnum sequenceState)
        {
            SequenceState = sequenceState;
        }

        public SequenceStateEnum SequenceState { get; private set; }
    }
}
