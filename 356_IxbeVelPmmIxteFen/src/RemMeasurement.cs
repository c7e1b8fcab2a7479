/*
 * Declares the abstract base that REM measurement types derive from; its constructor hands curve
 * id, time, conditions, comment, curve points and signal level unchanged to Measurement.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.IxteFen
{
    public abstract class RemMeasurement : Measurement
    {
        protected RemMeasurement(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions,
            string comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel)
            : base(curveId, timeOfMeasurement, conditions, comment, curve, measuredSignalLevel)
        {
        }
    }
}
