/*
 * Abstract class that implements IReflexMeasurementSettings and ISettings with fixed values: zero
 * for all times and the pressure offset, Contra output, a zero step and no signal type.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;

    internal abstract class ReflexMeasurementSettingsContract : IReflexMeasurementSettings, ISettings
    {
        public ReflexSignalType[] GetSignalTypes(bool isSequence)
        {
            // Returns null for both values of isSequence rather than an empty array.
            return null;
        }

        public double PreTime => 0;

        public double StimTime => 0;

        public double PostTime => 0;

        public double PauseTime => 0;

        public StimulusOutput ManualStimulusOutput => StimulusOutput.Contra;

        public DbStepSize StimulusIncrementLevel => DbStepSize.Zero;

        public double PressureOffset => 0;

        public ReflexSignalType ManualSignalType => ReflexSignalType.None;
    }
}
