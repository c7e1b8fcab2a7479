/*
 * Gathers the settings shared by both measurement types. The title and device serial number go to
 * the MeasurementSetup base, and the ten stimulus, calibration, sweep and timeout values are
 * stored here. TeMeasurementSetup and SeMeasurementSetup pass their shared arguments to this
 * constructor in the same order.
 */
using IxbeVel.Oae.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSeMeasurementSetup : MeasurementSetup
    {
        /// <summary>
        /// Assigns each value as given, with no range or consistency check; for instance, Timeout
        /// is kept even when timeoutEnabled is false.
        /// </summary>
        public TeSeMeasurementSetup(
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
            int stimulusDuration)
            : base(title, deviceSerialNo)
        {
            StimulusCorrection = stimulusCorrection;
            MaxLevelCorrection = maxLevelCorrection;
            CalibrationDate = calibrationDate;
            ArtifactRejectLevel = artifactRejectLevel;
            StimulusLevel = stimulusLevel;
            NoOfAcceptedSweeps = noOfAcceptedSweeps;
            TimeoutEnabled = timeoutEnabled;
            Timeout = timeout;
            SweepRate = sweepRate;
            StimulusDuration = stimulusDuration;
        }

        /// <summary>
        /// All setters are private, so after construction the values change only when
        /// DataContractSerializer fills them, which it does without calling this constructor.
        /// </summary>
        [DataMember]
        public TeSeStimulusCorrection StimulusCorrection { get; private set; }
        [DataMember]
        public double MaxLevelCorrection { get; private set; }
        [DataMember]
        public DateTime CalibrationDate { get; private set; }
        [DataMember]
        public double ArtifactRejectLevel { get; private set; }
        [DataMember]
        public double StimulusLevel { get; private set; }
        [DataMember]
        public int NoOfAcceptedSweeps { get; private set; }
        [DataMember]
        public bool TimeoutEnabled { get; private set; }
        [DataMember]
        public int Timeout { get; private set; }
        [DataMember]
        public double SweepRate { get; private set; }
        [DataMember]
        public int StimulusDuration { get; private set; }
    }
}
