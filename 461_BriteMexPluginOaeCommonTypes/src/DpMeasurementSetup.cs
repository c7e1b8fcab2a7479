/*
 * Base DP measurement settings shared by DpGramMeasurementSetup and DpIoMeasurementSetup: stimulus
 * correction, F2/F1 ratio, sweep, block and retry counts, noise rejection, auto-stop and response
 * thresholds, plus title, device serial number and calibration date.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DpMeasurementSetup : IMeasurementSetup
    {
        /// <summary>
        /// For objects built with new, the title starts as an empty string rather than null, and
        /// calibrationDate starts at DateTime.MinValue.
        /// </summary>
        private string title = string.Empty;
        private DateTime calibrationDate;

        /// <summary>
        /// DefaultValueAttribute is only metadata for designers and serializers and does not set
        /// the property, so a new object holds the enum's zero value until the property is
        /// assigned.
        /// </summary>
        [DefaultValue(StimulusCorrection.InSitu)]
        [DataMember]
        public StimulusCorrection StimulusCorrection { get; set; }

        /// <summary>
        /// Likewise, 6.0 is not applied by construction, so MaxLevelCorrection starts at 0.0.
        /// </summary>
        [DefaultValue(6.0)]
        [DataMember]
        public double MaxLevelCorrection { get; set; }

        [DataMember]
        public double F2F1Ratio { get; set; }

        [DataMember]
        public SweepDirection SweepDirection { get; set; }

        [DataMember]
        public int SweepsPerBlock { get; set; }

        [DataMember]
        public int Sweeps { get; set; }

        [DataMember]
        public int Blocks { get; set; }

        [DataMember]
        public int Retry { get; set; }

        [DataMember]
        public double NoiseRejectLevel { get; set; }

        [DataMember]
        public bool ResponseAutoStop { get; set; }

        [DataMember]
        public int ResponseDpIndex { get; set; }

        [DataMember]
        public double AbsoluteDpAmplitude { get; set; }

        [DataMember]
        public double SNRatio { get; set; }

        [DataMember]
        public double SNRatioStdDev { get; set; }

        [DataMember]
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        [DataMember]
        public int DeviceSerialNo { get; set; }

        [DataMember]
        public DateTime CalibrationDate
        {
            get
            {
                return calibrationDate;
            }
            set
            {
                calibrationDate = value;
            }
        }
    }
}
