/*
 * Serializable amplitude spectrum with a resolution, start frequency, bin count and amplitude
 * array; MaxNoOfBins is not checked against NoOfBins or Amplitudes here.
 */
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class FrequencySpectrum
    {
        public const int MaxNoOfBins = 512;

        [DataMember]
        public double Resolution { get; set; }

        [DataMember]
        public double[] Amplitudes { get; set; }

        [DataMember]
        public int NoOfBins { get; set; }

        [DataMember]
        public double StartFrequency { get; set; } 
    }
}
