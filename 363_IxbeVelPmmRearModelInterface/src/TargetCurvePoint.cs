/*
 * One target-curve point that pairs an integer frequency with a double target value, immutable
 * after construction.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
    [DataContract]
    public class TargetCurvePoint
    {
        [DataMember]
        public int TargetFreq { get; }
        [DataMember]
        public double TargetValue { get; }

        /// <summary>
        /// Neither value is checked, so zero or negative numbers are kept as given.
        /// </summary>
        public TargetCurvePoint(int targetFreq, double targetValue)
        {
            TargetFreq = targetFreq;
            TargetValue = targetValue;
        }
    }
}
