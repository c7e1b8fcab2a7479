/*
 * Holds one DP sub-point: its Dp value, Freq, Bin, Snr, Noise with standard deviation, and a
 * NearBins array.
 */
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DpSubPoint
    {
        public const int NoOfNearBins = 14;

        [DataMember]
        public double Dp { get; set; }

        [DataMember]
        public double Freq { get; set; }

        [DataMember]
        public int Bin { get; set; }

        [DataMember]
        public double Snr { get; set; }

        [DataMember]
        public double Noise { get; set; }

        [DataMember]
        public double NoiseStdDeviation { get; set; }

        /// <summary>
        /// Starts as 14 zeros, but the setter may replace it with an array of any length.
        /// </summary>
        private double[] nearBins = new double[NoOfNearBins];

        [DataMember]
        public double[] NearBins
        {
            get { return nearBins; }
            set { nearBins = value; }
        }

    }
}
