/*
 * Describes the measurement settings for recording spontaneous emissions. The shared stimulus,
 * calibration, sweep and timeout values go to the TeSeMeasurementSetup base, and this type adds
 * only the measurement mode. The enum below lists the mode values, and its alias codes start at
 * 45056 so they never clash with the annotated ones.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class SeMeasurementSetup : TeSeMeasurementSetup
    {
        /// <summary>
        /// Passes the twelve shared values to the base unchanged and keeps only the last argument
        /// here; no argument is checked.
        /// </summary>
        public SeMeasurementSetup(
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
            SpontaneousMeasurementMode spontaneousMeasurementMode)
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
            MeasurementMode = spontaneousMeasurementMode;
        }

        /// <summary>
        /// The setter is private, so the value is set only by the constructor or by the serializer
        /// when it reads an instance.
        /// </summary>
        [DataMember]
        public SpontaneousMeasurementMode MeasurementMode { get; private set; }
    }

    [DataContract]
    public enum SpontaneousMeasurementMode
    {
        /// <summary>
        /// Unknown is 0, so a field left at its default value reads as Unknown.
        /// </summary>
        [EnumMember] Unknown = 0,
        [EnumMember] Async = 1,
        [EnumMember] Sync = 2,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Analog = 45056, Digital = 45057,
    }
}
