/*
 * Holds one DP point: F1 and F2 with their levels and corrections, six DpSubPoint entries, noise
 * floor, accepted and rejected sweep counts, result, status, point time and a FrequencySpectrum.
 * The DpType indexer is a named view onto the sub-point array.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DpPoint
    {
        /// <summary>
        /// A fresh spectrum has null Amplitudes and zero bins until something assigns them.
        /// </summary>
        private FrequencySpectrum frequencySpectrum = new FrequencySpectrum();

        public const int NoOfSubPoints = 6;

        [DataMember]
        public double F1 { get; set; }

        [DataMember]
        public double F2 { get; set; }

        [DataMember]
        public double F1Level { get; set; }

        [DataMember]
        public double F2Level { get; set; }

        [DataMember]
        public double F1Correction { get; set; }

        [DataMember]
        public double F2Correction { get; set; }

        /// <summary>
        /// CreateDpPoints fills all NoOfSubPoints slots with new objects, so indexing a freshly
        /// built point never yields null.
        /// </summary>
        private DpSubPoint[] dpSubPoints = CreateDpPoints();

        private static DpSubPoint[] CreateDpPoints()
        {
            var dpPoints = new DpSubPoint[NoOfSubPoints];
            for (int ix = 0; ix < dpPoints.Length; ix++)
            {
                dpPoints[ix] = new DpSubPoint();
            }
            return dpPoints;
        }

        [DataMember]
        public DpSubPoint[] DpSubPoints
        {
            get { return dpSubPoints; }
            set { dpSubPoints = value; }
        }

        public DpSubPoint this[DpType dpType]
        {
            get
            {
                // Dp1..Dp6 map to slots 0..5; for example, Dp3 returns dpSubPoints[2]. Any other
                // DpType value throws. If the array has been replaced by one shorter than six, the
                // higher slots throw IndexOutOfRangeException.
                switch (dpType)
                {
                    case DpType.Dp1:
                        return dpSubPoints[0];
                    case DpType.Dp2:
                        return dpSubPoints[1];
                    case DpType.Dp3:
                        return dpSubPoints[2];
                    case DpType.Dp4:
                        return dpSubPoints[3];
                    case DpType.Dp5:
                        return dpSubPoints[4];
                    case DpType.Dp6:
                        return dpSubPoints[5];
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [DataMember]
        public double NoiseFloor { get; set; }

        [DataMember]
        public int AcceptedSweeps { get; set; }

        [DataMember]
        public int RejectedSweeps { get; set; }

        [DataMember]
        public DpPointResult DpPointResult { get; set; }

        [DataMember]
        public FrequencySpectrum FrequencySpectrum
        {
            get { return frequencySpectrum; }
            set { frequencySpectrum = value; }
        }

        [DataMember]
        public double PointTime { get; set; }

        [DataMember]
        public DpPointStatus DpPointStatus { get; set; }
    }
}
