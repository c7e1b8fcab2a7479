/*
 * Extends the shared measurement settings with stimulus linearity, stimulus type, a frequency and
 * per-band acceptance criteria. The twelve shared values pass straight to TeSeMeasurementSetup and
 * the four extra ones are kept here. Like the base values, they can be set only by the constructor
 * or by the serializer.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeMeasurementSetup : TeSeMeasurementSetup
    {
        /// <summary>
        /// No argument is checked: acceptanceCriteria may be null, and frequency is a plain int
        /// with no link to the TeSeBand values.
        /// </summary>
        public TeMeasurementSetup(
            string title,
            int deviceSerialNo,
            TeSeStimulusCorrection stimulusCorrection,
            double maxLevelCorrection,
            DateTime calibrationDate,
            double artifactRejectLevel,
            double stimulusLevel,
            int noOfAcceptedSweeps,
            bool timeoutEnabled,
            int timeout,
            double sweepRate,
            int stimulusDuration,
            bool nonLinearStimulus,
            StimulusType stimulusType,
            int frequency,
            TeSeAcceptanceCriteria acceptanceCriteria)
            : base(
                  title,
                  deviceSerialNo,
                  stimulusCorrection,
                  maxLevelCorrection,
                  calibrationDate,
                  artifactRejectLevel,
                  stimulusLevel,
                  noOfAcceptedSweeps,
                  timeoutEnabled,
                  timeout,
                  sweepRate,
                  stimulusDuration)
        {
            NonLinearStimulus = nonLinearStimulus;
            StimulusType = stimulusType;
            Frequency = frequency;
            AcceptanceCriteria = acceptanceCriteria;
        }

        [DataMember]
        public bool NonLinearStimulus { get; private set; }
        [DataMember]
        public StimulusType StimulusType { get; private set; }
        [DataMember]
        public int Frequency { get; private set; }
        /// <summary>
        /// Holds five fixed bands, reachable by position 0 to 4 or by TeSeBand through
        /// TeSeAcceptanceCriteria's indexers.
        /// </summary>
        [DataMember]
        public TeSeAcceptanceCriteria AcceptanceCriteria { get; private set; }
    }
}
