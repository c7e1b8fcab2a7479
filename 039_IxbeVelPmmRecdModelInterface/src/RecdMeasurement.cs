/*
 * Holds one RECD measurement curve as a serializable record. The constructor sets every property
 * once, and the private setters stop callers from changing them later, while the DataMember
 * attributes still let the data contract serializer fill them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    [DataContract]
    public class RecdMeasurement
    {
        [DataMember]
        public int CurveId { get; private set; }
        [DataMember]
        public DateTime? TimeOfMeasurement { get; private set; }
        [DataMember]
        public IEnumerable<RecdMeasurementPoint> Curve { get; private set; }
        [DataMember]
        public double MeasuredSignalLevel { get; private set; }
        [DataMember]
        public string Comment { get; private set; }

        public RecdMeasurement(
            int curveId,
            DateTime? timeOfMeasurement,
            IEnumerable<RecdMeasurementPoint> curve,
            double measuredSignalLevel,
            string comment)
        {
            CurveId = curveId;
            TimeOfMeasurement = timeOfMeasurement;
            // The constructor checks nothing, so Curve and Comment may arrive null.
            Curve = curve;
            MeasuredSignalLevel = measuredSignalLevel;
            Comment = comment;
        }
    }
}
