/*
 * Serializable event that mirrors ThresholdVerificationCommand field for field: stimulus output,
 * signal type, stimulus level and ThresholdVerification for one ReflexId. The constructor sets
 * each value once.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using System.Runtime.Serialization;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public class ThresholdVerificationDataEvent : EventBase<ReflexId>
    {
        /// <summary>
        /// Leaves every property at its default, with a stimulus level of zero and the zero value
        /// of each enum.
        /// </summary>
        [Obsolete]
        public ThresholdVerificationDataEvent()
        {
        }

        public ThresholdVerificationDataEvent(
            ReflexId id,
            StimulusOutput stimulusOutput,
            ReflexSignalType reflexSignalType,
            double stimulusLevel,
            ThresholdVerification thresholdVerification)
            : base(id)
        {
            StimulusOutput = stimulusOutput;
            ReflexSignalType = reflexSignalType;
            StimulusLevel = stimulusLevel;
            ThresholdVerification = thresholdVerification;
        }

        [DataMember]
        public StimulusOutput StimulusOutput { get; private set; }

        [DataMember]
        public ReflexSignalType ReflexSignalType { get; private set; }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        [DataMember]
        public double StimulusLevel { get; private set; }

        [DataMember]
        public ThresholdVerification ThresholdVerification { get; private set; }
    }
}
