/*
 * A measurement type that adds nothing to Measurement. Its single constructor forwards the curve
 * id, optional measurement time, conditions, comment, curve points and measured signal level
 * unchanged to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    [DataContract]
    public class NoiseReductionMeasurement : Measurement
    {
        public NoiseReductionMeasurement(int curveId, System.DateTime? timeOfMeasurement,
            MeasurementConditions conditions, string comment, IEnumerable<MeasurementPoint> curve,
            double measuredSignalLevel) : 
            base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
        }
    }
}
