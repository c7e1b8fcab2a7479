/*
 * Holds one point of a curve: its frequency, test and masking intensity, ModSize, and the Hits and
 * Increments counts. The constructor stores all six values as given, without checks, and protected
 * setters keep them fixed for outside callers.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    [DataContract]
    public class SiSiPoint
    {
        public SiSiPoint()
        {
        }

        /// <summary>
        /// Hits and Increments are stored independently, so nothing here ties one count to the
        /// other.
        /// </summary>
        public SiSiPoint(double frequency, Intensity intensity, Intensity maskingIntensity, double modSize, int hits,
            int increments)
        {
            Frequency = frequency;
            Intensity = intensity;
            MaskingIntensity = maskingIntensity;
            ModSize = modSize;
            Hits = hits;
            Increments = increments;
        }

        [DataMember]
        public double Frequency { get; protected set; }

        [DataMember]
        public Intensity Intensity { get; protected set; }

        [DataMember]
        public Intensity MaskingIntensity { get; protected set; }

        [DataMember]
        public double ModSize { get; protected set; }

        [DataMember]
        public int Hits { get; protected set; }

        [DataMember]
        public int Increments { get; protected set; }
    }
}
