/*
 * Names the measurement type for this model; it adds no members and passes every argument
 * unchanged, in the same order, to the Measurement base constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    [DataContract]
    public class ReorMeasurement : Measurement
    {
        /// <summary>
        /// timeOfMeasurement is nullable, so a measurement can exist without a recorded time.
        /// </summary>
        public ReorMeasurement (int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, String comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel) :
            base (curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
        }
    }
}
