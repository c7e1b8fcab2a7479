/*
 * Holds one pair of left and right intensities as a serializable value type.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.AblbModel.Interface
{
    [DataContractAttribute]
    public struct AblbPoint
    {
        /// <summary>
        /// Calling this() first zero-initialises the struct, which lets the auto-property setters
        /// run inside the constructor.
        /// </summary>
        public AblbPoint(double leftIntensity, double rightIntensity) : this()
        {
            LeftIntensity = leftIntensity;
            RightIntensity = rightIntensity;
        }

        [DataMember]
        public double LeftIntensity { get; private set; }

        [DataMember]
        public double RightIntensity { get; private set; }
    }
}
