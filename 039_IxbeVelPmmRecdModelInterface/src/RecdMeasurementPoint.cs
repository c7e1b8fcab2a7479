/*
 * Pairs one frequency with its coupler value and real-ear value, and sets all three only in the
 * constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    [DataContract]
    public class RecdMeasurementPoint
    {
        [DataMember]
        public int Frequency { get; private set; }
        [DataMember]
        public double CouplerValue { get; private set; }
        [DataMember]
        public double RealEarValue { get; private set; }

        public RecdMeasurementPoint(int frequency, double couplerValue, double realEarValue)
        {
            Frequency = frequency;
            CouplerValue = couplerValue;
            RealEarValue = realEarValue;
        }
    }
}
