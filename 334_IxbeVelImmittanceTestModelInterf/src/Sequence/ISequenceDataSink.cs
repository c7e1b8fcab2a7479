using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.Sequence
{
    /// <summary>
    /// The steps a sequence can run; StepChanged reports which one is active.
    /// </summary>
    public enum SequenceMeasurementEnum
    {
        Tymp,
        Threshold,
        Decay,
        Screening,
        // Members of the version the callers use (imm).
        AcousticReflex,
        DecayIpsi,
        DecayContra,
        // Members of the version the callers use.
        Start,
    }

    public interface ISequenceDataSink
    {
        void StatusChanged(SequenceStateEnum state);
        void StepChanged(SequenceMeasurementEnum type);
    }
}
