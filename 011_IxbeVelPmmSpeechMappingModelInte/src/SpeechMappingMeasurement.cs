/*
 * Holds one speech-mapping measurement. The shared measurement data goes to the Measurement base
 * constructor, and this class keeps a description, a preferred color and a probe-mic dynamic
 * curve.
 */
namespace IxbeVel.Pmm.SpeechMappingModel.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.Serialization;

    using IxbeVel.Pmm.Interface;

    [DataContract]
    public class SpeechMappingMeasurement : Measurement
    {
        [DataMember]
        public string MeasurementDescription { get; }
        [DataMember]
        public Color PreferredColor { get; }
        [DataMember]
        public IEnumerable<DynamicCurvePoint> ProbeMicDynamicCurve { get; }

        /// <summary>
        /// The three extra values are stored as given, with no null checks. Because the properties
        /// are get-only, they can be set only here. The probe-mic sequence is kept by reference, so
        /// a lazy enumerable is evaluated again each time it is read.
        /// </summary>
        public SpeechMappingMeasurement(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, string comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel, string measurementDescription, Color preferredColor, IEnumerable<DynamicCurvePoint> probeMicDynamicCurve)
            : base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
			MeasurementDescription = measurementDescription;
			PreferredColor = preferredColor;
			ProbeMicDynamicCurve = probeMicDynamicCurve;
        }
    }
}
