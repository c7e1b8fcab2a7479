/*
 * Immutable notification naming, as a SequenceMeasurementEnum, the measurement type of the step
 * the sequence changed to.
 */
namespace IxbeVel.Immittance.TestModel.Interface.Sequence
{
    public sealed class StepChangedEvent
    {
        public StepChangedEvent(SequenceMeasurementEnum type)
        {
            SequenceMeasurementType = type;
        }

        public SequenceMeasurementEnum SequenceMeasurementType { get; private set; }
    }
}
