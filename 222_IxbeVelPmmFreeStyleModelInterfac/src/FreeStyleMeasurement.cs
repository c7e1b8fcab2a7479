/*
 * Extends the shared Measurement with probe-mic and reference-mic dynamic curves, a stimulus file
 * name and an SII value. The base constructor receives the common fields, and this constructor
 * assigns only the four added ones.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleMeasurement : IxbeVel.Pmm.Interface.Measurement
    {
        /// <summary>
        /// Get-only, so the value is fixed at construction; the constructor keeps the passed
        /// sequence reference as is and does not check it for null.
        /// </summary>
        [DataMember] public IEnumerable<DynamicCurvePoint> ProbeMicDynamicCurve { get;  }
        
        [DataMember] public IEnumerable<DynamicCurvePoint> RefMicDynamicCurve { get;  }
        
        [DataMember] public string StimulusFile  { get;  }
        
        [DataMember] public double SiiValue  { get;  }
        

        public FreeStyleMeasurement(
            int curveId, DateTime? timeOfMeasurement,
            MeasurementConditions conditions,
            string comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel,
            IEnumerable<DynamicCurvePoint> probeMicDynamicCurve, IEnumerable<DynamicCurvePoint> refMicDynamicCurve,
            string stimulusFile,double siiValue)
            : base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
            // Assigned after the base constructor has run, so base fields are already set here.
            ProbeMicDynamicCurve = probeMicDynamicCurve;
            RefMicDynamicCurve = refMicDynamicCurve;
            StimulusFile = stimulusFile;
            SiiValue = siiValue;
        }
    }
}
