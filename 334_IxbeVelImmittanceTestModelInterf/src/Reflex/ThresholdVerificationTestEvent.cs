/*
 * Immutable event describing a threshold verification test: the stimulus output and reflex signal
 * type used, the stimulus level, and the ThresholdVerification value.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public class ThresholdVerificationTestEvent
    {
        /// <summary>
        /// All values are stored as passed; the stimulus level has no range check.
        /// </summary>
        public ThresholdVerificationTestEvent(StimulusOutput stimulusOutput, ReflexSignalType reflexSignalType,
            double stimulusLevel, ThresholdVerification thresholdVerification)
        {
            StimulusOutput = stimulusOutput;
            ReflexSignalType = reflexSignalType;
            StimulusLevel = stimulusLevel;
            ThresholdVerification = thresholdVerification;
        }

        public StimulusOutput StimulusOutput { get; private set; }
        public ReflexSignalType ReflexSignalType { get; private set; }
        public double StimulusLevel { get; private set; }
        public ThresholdVerification ThresholdVerification { get; private set; }
    }
}
