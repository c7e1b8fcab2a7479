/*
 * Extends the base measurement with data from a rear measurement: the reir curve, three target
 * curves, probe and reference microphone dynamic curves, the fitting settings, the stimulus file,
 * an SII value and a rule name. The object is immutable once built, and every value comes in
 * through the constructor.
 */
using IxbeVel.Pmm.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
    [DataContract]
    public class RearMeasurement : Measurement
    {
        [DataMember]
        public IEnumerable<MeasurementPoint> ReirCurve { get; }
        [DataMember]
        public FittingRuleSetting FittingRuleSetting { get; }
        [DataMember]
        public IEnumerable<TargetCurvePoint> IgTargetCurve { get; }
        [DataMember]
        public IEnumerable<TargetCurvePoint> ArTargetCurve { get; }
        [DataMember]
        public IEnumerable<TargetCurvePoint> AgTargetCurve { get; }
        [DataMember]
        public IEnumerable<DynamicCurvePoint> ProbeMicDynamicCurve { get; }
        [DataMember]
        public IEnumerable<DynamicCurvePoint> RefMicDynamicCurve { get; }
        [DataMember]
        public string StimulusFile { get; }
        [DataMember]
        public double SiiValue { get; }
        [DataMember]
        public string RuleName { get; }

        /// <summary>
        /// The first six arguments go unchanged to the Measurement base constructor, and the rest
        /// fill this class's properties.
        /// </summary>
        public RearMeasurement(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, string comment,
                              IEnumerable<MeasurementPoint> curve, double measuredSignalLevel,
                              IEnumerable<MeasurementPoint> reirCurve, FittingRuleSetting fittingRuleSetting,
                              IEnumerable<TargetCurvePoint> igTargetCurve, IEnumerable<TargetCurvePoint> arTargetCurve,
                              IEnumerable<TargetCurvePoint> agTargetCurve, IEnumerable<DynamicCurvePoint> probeMicDynamicCurve,
                              IEnumerable<DynamicCurvePoint> refMicDynamicCurve, string stimulusFile, double siiValue,
                              string ruleName)
            : base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
            // The sequences are stored as the references passed in, with no copy and no null
            // check. If a caller passes a lazy query, it runs again on each enumeration, and later
            // changes to a passed collection show through these properties.
            this.ReirCurve = reirCurve;
            this.FittingRuleSetting = fittingRuleSetting;
            this.IgTargetCurve = igTargetCurve;
            this.ArTargetCurve = arTargetCurve;
            this.AgTargetCurve = agTargetCurve;
            this.ProbeMicDynamicCurve = probeMicDynamicCurve;
            this.RefMicDynamicCurve = refMicDynamicCurve;
            this.StimulusFile = stimulusFile;
            // SiiValue is stored as given, with no range check.
            this.SiiValue = siiValue;
            this.RuleName = ruleName;
        }
    }
}
