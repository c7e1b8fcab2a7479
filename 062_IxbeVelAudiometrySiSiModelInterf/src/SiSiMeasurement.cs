/*
 * Pairs one set of measurement conditions with the curve of points recorded under them, and
 * exposes both as serializable data members with protected setters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    [DataContract]
    public class SiSiMeasurement
    {
        public SiSiMeasurement()
        {
        }

        public SiSiMeasurement(MeasurementConditions condition, IEnumerable<SiSiPoint> curve)
        {
            Condition = condition;
            // The curve is kept as the reference passed in, not copied, so a lazy sequence is
            // enumerated again on each read.
            Curve = curve;
        }

        [DataMember]
        public MeasurementConditions Condition { get; protected set; }

        [DataMember]
        public IEnumerable<SiSiPoint> Curve { get; protected set; }
    }
}
