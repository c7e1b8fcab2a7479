/*
 * Measurement that also carries ProbeMicDynamicCurve; the constructor passes the base fields on
 * unchanged and keeps the extra curve.
 */
using System;
using IxbeVel.Pmm.Interface;
using System.Collections.Generic;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ReurMeasurement : Measurement
    {
        [System.Runtime.Serialization.DataMember]
        public IEnumerable<DynamicCurvePoint> ProbeMicDynamicCurve { get; }

        public ReurMeasurement(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, string comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel, IEnumerable<DynamicCurvePoint> probeMicDynamicCurve)
            : base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
            // Kept as the same reference, not copied or null-checked, so later changes to a
            // mutable source stay visible.
            ProbeMicDynamicCurve = probeMicDynamicCurve;
        }

    }
}
